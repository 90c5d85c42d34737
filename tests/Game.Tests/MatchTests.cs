using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>
/// Matches: a match played from GameOptions to its end by the computer on both seats, the rules of
/// a card's placement (GameLogicEffect) and the rule queries (GameLogicHelper).
/// </summary>
public class MatchTests : SceneTest
{
	private static CardData Card(CardElement element, int value)
	{
		return new CardData { Test = true, Element = element, Value = value, CampaignValue = -1 };
	}

	private static CardData[] Deck(params CardData[] cards)
	{
		return cards;
	}

	private static GameOptions AiOptions(CardData[] deck0, CardData[] deck1, int hp)
	{
		GameOptions options = new GameOptions();
		options.Players[0] = new LocalPlayer();
		options.Players[1] = new LocalPlayer();
		options.Interfaces[0] = new AIInterface();
		options.Interfaces[1] = new AIInterface();
		options.Users[0] = new User();
		options.Users[1] = new User();
		options.Cards[0] = deck0;
		options.Cards[1] = deck1;
		options.HP[0] = hp;
		options.HP[1] = hp;
		options.Logic = new GameLogic();
		options.Randomizer = new StandardLogicRandomizer();
		options.Processor = new MessageProcessor();
		options.Order = PlayerOrder.FirstPlayer0;
		return options;
	}

	[Fact]
	public void TwoComputerPlayersPlayAMatchFromItsOptionsToItsEnd()
	{
		CardData[] strong = Deck(Card(CardElement.Fire, 5), Card(CardElement.Water, 5), Card(CardElement.Wood, 5), Card(CardElement.Fire, 6), Card(CardElement.Water, 6), Card(CardElement.Wood, 6));
		CardData[] weak = Deck(Card(CardElement.Ash, 1), Card(CardElement.Ash, 1), Card(CardElement.Ash, 1), Card(CardElement.Ash, 2), Card(CardElement.Ash, 2), Card(CardElement.Ash, 2));
		GameManager game = new GameManager();
		var finished = new List<GameResult>();
		GameOptions options = AiOptions(strong, weak, 8);
		options.Components.Add(new ResultListener(finished));

		game.StartGame(options);
		for (int i = 0; i < 200 && finished.Count == 0; i++)
			Engine.Frames(30);

		Assert.Empty(Engine.Exceptions);
		Assert.Equal(new[] { GameResult.WinPlayer0 }, finished);
		Assert.Equal(GameResult.WinPlayer0, game.Data.Result);
		Assert.True(game.Data.Players[1].HP <= 0 || game.Data.Players[1].CardsStack.Count + game.Data.Players[1].CardsHand.Count == 0);
		Assert.True(game.Data.TurnCounter >= 1);
	}

	private class ResultListener : GameComponent
	{
		private readonly List<GameResult> results;

		public ResultListener(List<GameResult> results)
		{
			this.results = results;
		}

		public override void OnGameFinished(GameManager game, GameMessage msg, GameResult result)
		{
			results.Add(result);
		}
	}
}
