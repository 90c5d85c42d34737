using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The rules of a match: for each message played, the messages that follow from it. A turn deals
/// the hands (ON_CARDS_RANDOM), then the players take rounds in turn, starting with the active
/// player; in a round a player may put one card and use skills, and ends it (ON_END_ROUND). After
/// RoundsInTurn rounds the put phase ends and the battle fights the three pairs of facing slots
/// one by one: before a duel (BEFORE_DUEL) the two cards' passive skills act, then the duel is
/// fought (ON_END_DUEL): the loser is destroyed and its player hit by
/// the loser's value with its slot's value and pledge, times the multiplier when the winner lies on
/// it; winners go back under their stacks. The next turn starts with the other player. A player
/// whose HP falls to zero, or who has no cards left when the hands are dealt, loses.
/// </summary>
public class GameLogic
{
	/// <summary>
	/// The winner once a hit is lethal (0 or 1), 2 when both players fall, negative while the game
	/// goes on; GameLogicEffect and GameLogicHelper write it.
	/// </summary>
	public static int IsGameOver = -1;

	public const int HandSize = 4;
	public const int RoundsInTurn = 7;

	/// <summary>Adds the animation message to the list as a block of its own.</summary>
	public static void AddAnimations(GameMessage msg, ref List<GameMessage> messages)
	{
		messages.Add(new GameMessage(GameMessageType.ANIM_BLOCK_BEGIN));
		messages.Add(msg);
		messages.Add(new GameMessage(GameMessageType.ANIM_BLOCK_END));
	}

	/// <summary>The messages that follow from msg, which the processor has just applied to game.Data.</summary>
	public virtual List<GameMessage> OnGameMessage(GameManager game, GameMessage msg)
	{
		List<GameMessage> messages = new List<GameMessage>();
		switch (msg.Type)
		{
			case GameMessageType.ON_GAME_STARTED:
				AddAnimations(new GameMessage(GameMessageType.ANIM_GAME_STARTED, GameMessageParameter.User, msg.Player), ref messages);
				messages.Add(new GameMessage(GameMessageType.GAME_STARTED_DONE));
				messages.Add(CreateCardsRandom(game));
				break;
			case GameMessageType.ON_CARDS_RANDOM:
				AddAnimations(new GameMessage(GameMessageType.ANIM_RANDOM_CARDS,
					GameMessageParameter.CardId0, msg.IntTableParameters[GameMessageParameter.CardId0],
					GameMessageParameter.CardId1, msg.IntTableParameters[GameMessageParameter.CardId1]), ref messages);
				messages.Add(new GameMessage(GameMessageType.CARDS_RANDOM_DONE));
				messages.Add(CheckCardsLeft(game) ?? new GameMessage(GameMessageType.ON_BEGIN_ROUND, GameMessageParameter.Player, game.Data.ActivePlayer));
				break;
			case GameMessageType.ON_BEGIN_ROUND:
				AddAnimations(new GameMessage(GameMessageType.ANIM_BEGIN_ROUND, GameMessageParameter.User, msg.Player, GameMessageParameter.Round, game.Data.RoundCounter), ref messages);
				messages.Add(new GameMessage(GameMessageType.BEGIN_ROUND_DONE));
				break;
			case GameMessageType.ON_CARD_PUT:
				messages.AddRange(GameLogicEffect.ProcessCard(game, msg.Player, (SlotID)msg.IntParameters[GameMessageParameter.SlotId], msg.IntParameters[GameMessageParameter.CardId]));
				break;
			case GameMessageType.ON_SKILL:
				List<GameMessage> skill = GameLogicEffect.ProcessSkill(game, msg.IntParameters[GameMessageParameter.CardId], msg.IntParameters[GameMessageParameter.SkillId]);
				messages.AddRange(skill);
				if (skill.Find(m => m.IsRequest) == null)
				{
					GameMessage done = new GameMessage(GameMessageType.SKILL_DONE, GameMessageParameter.CardId, msg.IntParameters[GameMessageParameter.CardId], GameMessageParameter.SkillId, msg.IntParameters[GameMessageParameter.SkillId]);
					// A passive skill before a duel: once its messages are played, the next one acts (SKILL_DONE below).
					if (msg.IntParameters.ContainsKey(GameMessageParameter.Duel) && IsGameOver < 0 && !skill.Exists(m => m.Type == GameMessageType.RESTART_PUT_PHASE))
					{
						done.IntParameters[GameMessageParameter.Duel] = msg.IntParameters[GameMessageParameter.Duel];
						done.IntParameters[GameMessageParameter.Round] = msg.IntParameters[GameMessageParameter.Round];
					}
					messages.Add(done);
					if (IsGameOver >= 0)
						messages.Add(new GameMessage(GameMessageType.GAME_OVER, GameMessageParameter.User, IsGameOver));
				}
				break;
			case GameMessageType.SKILL_DONE:
				if (msg.IntParameters.ContainsKey(GameMessageParameter.Duel))
					messages.Add(NextPassiveSkill(game, msg.IntParameters[GameMessageParameter.Duel], msg.IntParameters[GameMessageParameter.Round] + 1));
				break;
			case GameMessageType.RESTART_PUT_PHASE_DONE:
				messages.Add(new GameMessage(GameMessageType.ON_BEGIN_ROUND, GameMessageParameter.Player, game.Data.ActivePlayer));
				break;
			case GameMessageType.ON_END_ROUND:
				AddAnimations(new GameMessage(GameMessageType.ANIM_END_ROUND, GameMessageParameter.User, msg.Player), ref messages);
				messages.Add(new GameMessage(GameMessageType.END_ROUND_DONE));
				if (game.Data.RoundCounter >= RoundsInTurn)
					messages.Add(new GameMessage(GameMessageType.ON_PUT_PHASE_END));
				else
					messages.Add(new GameMessage(GameMessageType.ON_BEGIN_ROUND, GameMessageParameter.Player, game.Data.ActivePlayer));
				break;
			case GameMessageType.ON_PUT_PHASE_END:
				messages.Add(new GameMessage(GameMessageType.PUT_PHASE_END_DONE));
				messages.Add(new GameMessage(GameMessageType.START_BATTLE));
				break;
			case GameMessageType.START_BATTLE:
			case GameMessageType.ON_END_DUEL:
				if (msg.Type == GameMessageType.ON_END_DUEL)
				{
					int fought = msg.IntParameters[GameMessageParameter.Duel];
					messages.AddRange(CreateDuel(game, fought, game.Data.Players[game.Data.LastTurnStarter].GameSlots[fought].TopCard,
						game.Data.Players[(game.Data.LastTurnStarter + 1) % 2].GameSlots[fought].TopCard));
					if (messages.Exists(m => m.IsGameOver))
						break;
					messages.Add(new GameMessage(GameMessageType.END_DUEL_DONE, GameMessageParameter.Duel, msg.IntParameters[GameMessageParameter.Duel]));
				}
				messages.Add(new GameMessage(GameMessageType.CHANGE_PHASE));
				int duel = msg.Type == GameMessageType.START_BATTLE ? 0 : msg.IntParameters[GameMessageParameter.Duel] + 1;
				if (duel < 3)
					messages.Add(new GameMessage(GameMessageType.BEFORE_DUEL, GameMessageParameter.Duel, duel,
						GameMessageParameter.CardId0, game.Data.Players[game.Data.LastTurnStarter].GameSlots[duel].TopCard,
						GameMessageParameter.CardId1, game.Data.Players[(game.Data.LastTurnStarter + 1) % 2].GameSlots[duel].TopCard));
				else
					messages.AddRange(CreateBattleEnd(game));
				break;
			case GameMessageType.BEFORE_DUEL:
				messages.Add(NextPassiveSkill(game, msg.IntParameters[GameMessageParameter.Duel], 0));
				break;
			case GameMessageType.ON_BATTLE_PHASE_END:
				messages.Add(new GameMessage(GameMessageType.BATTLE_PHASE_END_DONE));
				messages.Add(CreateCardsRandom(game));
				break;
		}
		return messages;
	}

	/// <summary>Deals each player's hand up to HandSize from the top of the stack.</summary>
	private GameMessage CreateCardsRandom(GameManager game)
	{
		int[][] dealt = new int[2][];
		for (int p = 0; p < 2; p++)
		{
			GameData.PlayerData player = game.Data.Players[p];
			int count = Mathf.Min(Mathf.Max(HandSize - player.CardsHand.Count, 0), player.CardsStack.Count);
			dealt[p] = player.CardsStack.GetRange(0, count).ToArray();
		}
		return new GameMessage(GameMessageType.ON_CARDS_RANDOM, GameMessageParameter.CardId0, dealt[0], GameMessageParameter.CardId1, dealt[1]);
	}

	/// <summary>GAME_OVER when a player has no card left to play: the one with more HP wins, equal HP is a draw.</summary>
	private GameMessage CheckCardsLeft(GameManager game)
	{
		bool[] out_ = new bool[2];
		for (int p = 0; p < 2; p++)
			out_[p] = game.Data.Players[p].CardsHand.Count == 0 && game.Data.Players[p].CardsStack.Count == 0;
		if (!out_[0] && !out_[1])
			return null;
		int hp0 = game.Data.Players[0].HP, hp1 = game.Data.Players[1].HP;
		return new GameMessage(GameMessageType.GAME_OVER, GameMessageParameter.User, hp0 > hp1 ? 0 : hp1 > hp0 ? 1 : 2);
	}

	/// <summary>
	/// Before two cards fight, their passive skills act one after another, the attacker's first: the skill at index
	/// (Round) among the pair's passive skills as the skills before it left the cards, then the duel (ON_END_DUEL).
	/// A skill that restarts the put phase ends the battle's duels.
	/// </summary>
	private GameMessage NextPassiveSkill(GameManager game, int duel, int index)
	{
		int attacker = game.Data.Players[game.Data.LastTurnStarter].GameSlots[duel].TopCard;
		int defender = game.Data.Players[(game.Data.LastTurnStarter + 1) % 2].GameSlots[duel].TopCard;
		int passive = 0;
		if (attacker >= 0 && defender >= 0)
		{
			foreach (int card in new[] { attacker, defender })
			{
				foreach (Skill skill in game.Data.GetCardDataForLocalId(card).Skills)
				{
					if (skill.Activation == ParameterActivation.Passive && passive++ == index)
						return new GameMessage(GameMessageType.ON_SKILL, GameMessageParameter.CardId, card, GameMessageParameter.SkillId, skill.Id,
							GameMessageParameter.Duel, duel, GameMessageParameter.Round, index);
				}
			}
		}
		return new GameMessage(GameMessageType.ON_END_DUEL, GameMessageParameter.Duel, duel);
	}

	/// <summary>The fight of one pair of facing slots; a pair missing a card fights none.</summary>
	private List<GameMessage> CreateDuel(GameManager game, int duel, int attacker, int defender)
	{
		List<GameMessage> messages = new List<GameMessage>();
		if (attacker >= 0 && defender >= 0)
		{
			CardData attackerData = game.Data.GetCardDataForLocalId(attacker);
			CardData defenderData = game.Data.GetCardDataForLocalId(defender);
			GameLogicDuel.DuelResult result = GameLogicDuel.SimulateDuel(attackerData, defenderData);
			AddAnimations(new GameMessage(GameMessageType.ANIM_DUEL, GameMessageParameter.CardId0, attacker, GameMessageParameter.CardId1, defender,
				GameMessageParameter.Duel, duel, GameMessageParameter.Win, (int)result), ref messages);
			if (result != GameLogicDuel.DuelResult.Draw)
			{
				int winner = result == GameLogicDuel.DuelResult.Attack ? attacker : defender;
				int loser = result == GameLogicDuel.DuelResult.Attack ? defender : attacker;
				CardData loserData = game.Data.GetCardDataForLocalId(loser);
				int loserPlayer = GameLogicHelper.GetPlayer(game, loserData);
				int power = game.Data.Players[loserPlayer].CanTakeDamage ? GameLogicHelper.GetHitPower(game, loserData, true) * GameLogicHelper.GetHitMultiplier(game, game.Data.GetCardDataForLocalId(winner)) : 0;
				if (power > 0)
				{
					GameLogicHelper.CheckGameOver(game, loserPlayer, (loserPlayer + 1) % 2, power, 0);
					messages.Add(new GameMessage(GameMessageType.HIT_PLAYER, GameMessageParameter.CardId, loser, GameMessageParameter.Power, Mathf.Min(power, game.Data.Players[loserPlayer].HP)));
					AddAnimations(new GameMessage(GameMessageType.ANIM_DAMAGE, GameMessageParameter.User, loserPlayer, GameMessageParameter.Power, power, GameMessageParameter.CardId, loser), ref messages);
				}
				messages.Add(new GameMessage(GameMessageType.DESTROY_CARDS, GameMessageParameter.Cards, new int[] { loser }));
				AddAnimations(new GameMessage(GameMessageType.ANIM_DESTROY_CARDS, GameMessageParameter.Cards, new int[] { loser }), ref messages);
				if (IsGameOver >= 0)
					messages.Add(new GameMessage(GameMessageType.GAME_OVER, GameMessageParameter.User, IsGameOver));
			}
		}
		return messages;
	}

	/// <summary>After the duels the cards left on the table and the scrolls go back under their stacks.</summary>
	private List<GameMessage> CreateBattleEnd(GameManager game)
	{
		List<GameMessage> messages = new List<GameMessage>();
		List<int> cards = GameLogicHelper.GetCardsTable(game);
		for (int p = 0; p < 2; p++)
		{
			if (game.Data.Players[p].ScrollCard >= 0)
				cards.Add(game.Data.Players[p].ScrollCard);
		}
		messages.Add(new GameMessage(GameMessageType.AFTER_BATTLE, GameMessageParameter.User, game.Data.LastTurnStarter));
		if (cards.Count > 0)
		{
			messages.Add(new GameMessage(GameMessageType.RETURN_CARDS_TO_STACK, GameMessageParameter.Cards, cards.ToArray()));
			AddAnimations(new GameMessage(GameMessageType.ANIM_RETURN_CARDS_TO_STACK, GameMessageParameter.Cards, cards.ToArray()), ref messages);
		}
		messages.Add(new GameMessage(GameMessageType.ON_BATTLE_PHASE_END));
		return messages;
	}
}

/// <summary>
/// Who wins a duel: the element that beats the other (CardData.WeakerElement: Fire beats Wood,
/// Water beats Fire, Wood beats Water; any element beats a card turned to ash); otherwise the
/// higher value; else a draw.
/// </summary>
public static class GameLogicDuel
{
	public enum DuelResult
	{
		Attack,
		Defense,
		Draw
	}

	public static DuelResult SimulateDuel(CardData attack, CardData defense)
	{
		if (Beats(attack, defense))
			return DuelResult.Attack;
		if (Beats(defense, attack))
			return DuelResult.Defense;
		if (attack.Value != defense.Value)
			return attack.Value > defense.Value ? DuelResult.Attack : DuelResult.Defense;
		return DuelResult.Draw;
	}

	/// <summary>An element beats its weaker element, and a card turned to ash loses to every element.</summary>
	private static bool Beats(CardData card, CardData other)
	{
		if (card.Element == CardElement.Ash)
			return false;
		return other.Element == CardElement.Ash || card.WeakerElement == other.Element;
	}
}

/// <summary>Where the cards of a player lie.</summary>
public static class GameLogicLayout
{
	public static int[] GetCardsHand(GameManager game, int player)
	{
		return game.Data.Players[player].CardsHand.ToArray();
	}
}

/// <summary>The match's chance: the first player and the order of shuffled stacks.</summary>
public class StandardLogicRandomizer
{
	/// <summary>A whole number from min up to, not including, max.</summary>
	public virtual int Range(int min, int max)
	{
		return Random.Range(min, max);
	}
}
