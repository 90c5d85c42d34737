/*
 * Turns minizoom open, pre-close and card-change notifications into game sync messages tagged with
 * the device player and the card's local id. Initialize subscribes the handler and OnGameFinished
 * unsubscribes it, so messages flow only between those two calls.
 */
using UnityEngine;

public class MinizoomEventGenerator : GameComponent
{
    private GameManager game;

    public MinizoomEventGenerator()
    {
    }

    public override void Initialize(GameManager game)
    {
        this.game = game;
        Minizoom.AddEventListener(OnMinizoomEvent);
    }

    public override void OnGameFinished(GameManager game, GameMessage msg, GameResult result)
    {
        Minizoom.RemoveEventListener(OnMinizoomEvent);
    }

    private void OnMinizoomEvent(MinizoomEvent evt)
    {
        // Resolved once for every event; -1 stands for an event without a target card.
        int cardID = GetCardID(evt);

        // Event types other than these three produce no message.
        if (evt.Type == MinizoomEventType.MinizoomOpen)
        {
            game.ProcessMessage(new GameMessage(GameMessageType.SYNC_MINIZOOM_OPEN,
                GameMessageParameter.Player, game.Options.DevicePlayer,
                GameMessageParameter.CardId, cardID), false);
        }

        if (evt.Type == MinizoomEventType.BeforeMinizoomClosed)
        {
            game.ProcessMessage(new GameMessage(GameMessageType.SYNC_MINIZOOM_CLOSED,
                GameMessageParameter.Player, game.Options.DevicePlayer,
                GameMessageParameter.CardId, cardID), false);
        }

        if (evt.Type == MinizoomEventType.CardChanged)
        {
            game.ProcessMessage(new GameMessage(GameMessageType.SYNC_MINIZOOM_CARD_CHANGED,
                GameMessageParameter.Player, game.Options.DevicePlayer,
                GameMessageParameter.CardId, cardID), false);
        }
    }

    /// <summary>
    /// Maps the target card's data to the game's local id through game.Data, so Initialize must
    /// have stored the game first.
    /// </summary>
    private int GetCardID(MinizoomEvent evt)
    {
        if (evt.TargetCard == null) return -1;

        return game.Data.GetLocalIdForCardData(evt.TargetCard.Data);
    }
}
