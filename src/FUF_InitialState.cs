/*
 * Starts a FUF mission from a preset position. SetInitialState copies HP, counters, active player,
 * multiplier and both stacks from the mission data, then moves the listed cards to their slots.
 * GetInitialMessages returns no messages and instead schedules the opening ON_BEGIN_ROUND after a
 * delay.
 */
using System.Collections.Generic;
using UnityEngine;

public class FUF_InitialState : GameInitialState
{
    private FUF_Data data;
    
    public FUF_InitialState(FUF_Data data)
    {
        this.data = data;
    }
    
    // Before game started

    public override void SetInitialState(GameManager game)
    {
		game.Data.Players[0].HP = data.PlayerHP;
		game.Data.Players[1].HP = data.OpponentHP;
		game.Data.TurnCounter = data.TurnNumber;
        game.Data.RoundCounter = data.RoundNumber;
        game.Data.ActivePlayer = data.ActivePlayer;
        
        game.Data.Multiplier.Value = data.MultiplierValue;
		game.Data.Multiplier.Position = data.MultiplierPosition;
        
        if (data.PlayerStack != null)
        {
            game.Data.Players[0].CardsStack = new List<int>(data.PlayerStack);
        }
        else
        {
            // No preset stack means the whole deck in order: indices 0 to PlayerCards.Length - 1.
            game.Data.Players[0].CardsStack.Clear();
            for (int n = 0; n < data.PlayerCards.Length; n++)
                game.Data.Players[0].CardsStack.Add(n);
        }
        
        if (data.OpponentStack != null)
        {
            game.Data.Players[1].CardsStack = new List<int>(data.OpponentStack);
            // Opponent entries are deck-local, so they are shifted past the player's cards. For
            // example, with 5 player cards, opponent index 2 becomes 7.
            for (int n = 0; n < data.OpponentStack.Length; n++)
                game.Data.Players[1].CardsStack[n] += game.Options.Cards[0].Length;
        }
        else
        {
            game.Data.Players[1].CardsStack.Clear();
            // The default opponent stack continues after the player's cards: 3 opponent cards
            // after 5 player cards give 5, 6, 7.
            for (int n = 0; n < data.OpponentCards.Length; n++)
                game.Data.Players[1].CardsStack.Add(data.PlayerCards.Length + n);
        }
        
        // Card positions are applied after both stacks are set.
        for (int n = 0; n < data.InitialCardPositions.Count; n++)
            SetCardPosition(game, data.InitialCardPositions[n]);
    }
    
    public override List<GameMessage> GetInitialMessages(GameManager game)
    {
        List<GameMessage> ret = new List<GameMessage>();
        
        // The action runs later on the scheduler and the method returns null. An InitAction other
        // than the two cases below does nothing.
        Scheduler.Instance.AddTask(data.InitActionDelay, delegate()
        {
            switch (data.InitAction)
            {
                case FUF_InitAction.PLAYER_PUT_CARD:
                    // Player 0 begins the round for PLAYER_PUT_CARD, player 1 for AI_PUT_CARD.
                    game.ProcessMessage(new GameMessage(GameMessageType.ON_BEGIN_ROUND, GameMessageParameter.Player, 0));
                    break;
                    
                case FUF_InitAction.AI_PUT_CARD:
                    game.ProcessMessage(new GameMessage(GameMessageType.ON_BEGIN_ROUND, GameMessageParameter.Player, 1));
                    break;
            }
        });
        
        return null;
    }
    
    private void SetCardPosition(GameManager game, FUF_CardPosition position)
    {
		int cardID = GetCardID(game, position.PlayerNumber, position.CardNumber);
		GameHelper.MoveCard(game, cardID, position.Slot);
    }
    
    private int GetCardID(GameManager game, int player, int cardNumber)
    {
		// Looks the card up by the CardData object in the options' deck, so cardNumber indexes
		// that player's deck.
		return game.Data.GetLocalIdForCardData(game.Options.Cards[player][cardNumber]);
    }
}
