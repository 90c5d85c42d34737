/*
 * Tests whole matches and the rules they apply. Helpers build GameOptions with the computer on
 * both seats, player 0 first and unshuffled decks. Most tests then either run GameManager on
 * Engine frames until a listener records what they wait for, or deal a table with Table, place
 * cards with GameHelper.MoveCard and PledgeTopCard, and call GameLogicEffect or GameLogicHelper
 * directly to check the messages and numbers they return. Screen tests swap player 0's interface
 * for the GUI one through StartOnTheScreen and play by tapping GameGui slots. Others start the
 * logged-in program against Server to check missions, rewards and menus. Nested GameComponent
 * listeners write into lists owned by the test, and many tests change game.Data in place between
 * calls, so the order of steps inside a test matters.
 */
using System.Linq;
using System.Collections.Generic;
using GameServer;
using UnityEngine;
using Xunit;

/// <summary>
/// Matches: a match played from GameOptions to its end by the computer on both seats, the rules of
/// a card's placement (GameLogicEffect) and the rule queries (GameLogicHelper).
/// </summary>
public class MatchTests : SceneTest
{
	/// <summary>
	/// Builds a new CardData on each call with only Test, Element, Value and a CampaignValue of -1
	/// set, so a test can change one card without touching any other.
	/// </summary>
	private static CardData Card(CardElement element, int value)
	{
		return new CardData { Test = true, Element = element, Value = value, CampaignValue = -1 };
	}

	/// <summary>
	/// Returns the params array as it was passed, keeping the argument order of the cards.
	/// </summary>
	private static CardData[] Deck(params CardData[] cards)
	{
		return cards;
	}

	/// <summary>
	/// Fills both seats the same way: a LocalPlayer, an AIInterface, a new User, the given deck and
	/// the same starting HP. The fixed PlayerOrder.FirstPlayer0 and the two false ShuffleCards
	/// entries are what the tests that read a player's CardsHand[0] or wait for player 0's move
	/// rely on.
	/// </summary>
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
		// One entry per seat, indexed like Players and Cards.
		options.ShuffleCards = new[] { false, false };
		return options;
	}

	[Fact]
	public void TwoComputerPlayersPlayAMatchFromItsOptionsToItsEnd()
	{
		// Values 5 and 6 in three elements against Ash cards of 1 and 2, so player 0 should win
		// every duel.
		CardData[] strong = Deck(Card(CardElement.Fire, 5), Card(CardElement.Water, 5), Card(CardElement.Wood, 5), Card(CardElement.Fire, 6), Card(CardElement.Water, 6), Card(CardElement.Wood, 6));
		CardData[] weak = Deck(Card(CardElement.Ash, 1), Card(CardElement.Ash, 1), Card(CardElement.Ash, 1), Card(CardElement.Ash, 2), Card(CardElement.Ash, 2), Card(CardElement.Ash, 2));
		GameManager game = new GameManager();
		var finished = new List<GameResult>();
		GameOptions options = AiOptions(strong, weak, 8);
		// Components are added before StartGame, so the listener sees the match from its start.
		options.Components.Add(new ResultListener(finished));

		game.StartGame(options);
		// At most 200 × 30 = 6000 frames; the loop stops as soon as ResultListener has recorded a
		// result.
		for (int i = 0; i < 200 && finished.Count == 0; i++)
			Engine.Frames(30);

		Assert.Empty(Engine.Exceptions);
		// Comparing the whole list also checks that OnGameFinished fired exactly once.
		Assert.Equal(new[] { GameResult.WinPlayer0 }, finished);
		Assert.Equal(GameResult.WinPlayer0, game.Data.Result);
		// Either way of losing is accepted: player 1's HP at or below zero, or its stack and hand
		// both empty.
		Assert.True(game.Data.Players[1].HP <= 0 || game.Data.Players[1].CardsStack.Count + game.Data.Players[1].CardsHand.Count == 0);
		Assert.True(game.Data.TurnCounter >= 1);
	}

	/// <summary>A match dealt and waiting for player 0's first move (the computer's choice is not yet due).</summary>
	private static GameManager Table(CardData[] deck0, CardData[] deck1, int hp)
	{
		// No Engine frames run here, which is why callers can still move cards before the computer
		// acts.
		GameManager game = new GameManager();
		game.StartGame(AiOptions(deck0, deck1, hp));
		return game;
	}

	/// <summary>
	/// Four Ash cards of value 1, used as an opponent deck with no skills.
	/// </summary>
	private static CardData[] Ashes()
	{
		return Deck(Card(CardElement.Ash, 1), Card(CardElement.Ash, 1), Card(CardElement.Ash, 1), Card(CardElement.Ash, 1));
	}

	/// <summary>
	/// Reduces the messages to their types for Contains and DoesNotContain checks.
	/// </summary>
	private static List<GameMessageType> Types(List<GameMessage> messages)
	{
		return messages.ConvertAll(m => m.Type);
	}

	[Fact]
	public void ATrapFacingTheSlotHitsThePlacerAshesTheTrapAndEndsTheGameWhenLethal()
	{
		CardData[] deck0 = Deck(Card(CardElement.Fire, 5), Card(CardElement.Fire, 5), Card(CardElement.Fire, 5), Card(CardElement.Fire, 5));
		GameManager game = Table(deck0, Ashes(), 8);
		// The trap goes on one of player 1's own cards and lies in Player2_Slot1, facing the
		// Player1_Slot1 that player 0's card is put into.
		int trapCard = game.Data.Players[1].CardsHand[0];
		TrapSkill trap = new TrapSkill { TurnAsh = ParameterTurnToAsh.True };
		game.Data.GetCardDataForLocalId(trapCard).Skills.Add(trap);
		GameHelper.MoveCard(game, trapCard, SlotID.Player2_Slot1);
		int card = game.Data.Players[0].CardsHand[0];
		GameHelper.MoveCard(game, card, SlotID.Player1_Slot1);

		// ProcessCard is called directly, with no message loop, and returns the messages the
		// placement produced.
		List<GameMessage> messages = GameLogicEffect.ProcessCard(game, 0, SlotID.Player1_Slot1, card);

		GameMessage hit = messages.Find(m => m.Type == GameMessageType.HIT_FROM_SKILL);
		// User 0 is the placer, so the trap hits the player who put the card, with the placed Fire
		// card's value of 5 as its power.
		Assert.Equal(0, hit.IntParameters[GameMessageParameter.User]);
		Assert.Equal(5, hit.IntParameters[GameMessageParameter.Power]);
		// Because TurnAsh is True, the CHANGE_ELEMENT message lists only the trap's card.
		Assert.Equal(new[] { trapCard }, messages.Find(m => m.Type == GameMessageType.CHANGE_ELEMENT).IntTableParameters[GameMessageParameter.Cards]);
		// Without a lethal hit, the placement ends with CARD_PUT_DONE.
		Assert.Equal(GameMessageType.CARD_PUT_DONE, messages[messages.Count - 1].Type);

		// With the placer's HP lowered to 4, the same card is processed again in the same slot.
		// The test expects the hit's power to drop from 5 to 4, the HP left, and the messages to
		// end with GAME_OVER instead of CARD_PUT_DONE.
		game.Data.Players[0].HP = 4;
		messages = GameLogicEffect.ProcessCard(game, 0, SlotID.Player1_Slot1, card);

		Assert.Equal(4, messages.Find(m => m.Type == GameMessageType.HIT_FROM_SKILL).IntParameters[GameMessageParameter.Power]);
		Assert.Equal(GameMessageType.GAME_OVER, messages[messages.Count - 1].Type);
		Assert.Equal(1, messages[messages.Count - 1].IntParameters[GameMessageParameter.User]);
	}

	[Fact]
	public void ASkillsLethalSelfDamageEndsTheMatchWithTheOpponentsVictory()
	{
		CardData injurer = Card(CardElement.Fire, 5);
		// The skill targets the enemy, and the self damage of 3 is enough to kill its own player,
		// who starts with 2 HP.
		InjureSkill injure = new InjureSkill { Owner = ParameterOwner.Enemy, SelfDamage = 3 };
		injure.SetParameters(ParameterActivation.Instant, ParameterChoose.False);
		injurer.Skills.Add(injure);
		// The first deck entry is the configured card itself and the rest are clones, so each deck
		// position is its own CardData with the skill.
		GameManager game = Table(Deck(injurer, injurer.Clone(), injurer.Clone(), injurer.Clone()), Ashes(), 2);
		int card = game.Data.Players[0].CardsHand[0];

		// Going through ProcessMessage with ON_CARD_PUT, rather than ProcessCard, runs the instant
		// skill as part of the put.
		game.ProcessMessage(new GameMessage(GameMessageType.ON_CARD_PUT, GameMessageParameter.Player, 0, GameMessageParameter.CardId, card, GameMessageParameter.SlotId, (int)SlotID.Player1_Slot1));

		Assert.Empty(Engine.Exceptions);
		// 2 HP minus 3 self damage is expected to stop at 0, not -1.
		Assert.Equal(0, game.Data.Players[0].HP);
		Assert.Equal(GameResult.WinPlayer1, game.Data.Result);
	}

	[Fact]
	public void ExchangingAChosenCardWithTheOpponentsEmptyHandShowsTheSkillsAlert()
	{
		// Each test that reads cards by id through CardsInterface first creates StartScene and
		// runs some frames.
		StartScene.Create();
		Engine.Frames(2);
		CardData exchanger = CardsInterface.GetCardById(9);
		GameManager game = Table(Deck(exchanger.Clone(), exchanger.Clone(), exchanger.Clone(), exchanger.Clone()), Ashes(), 8);
		// The hand is copied with ToArray because moving cards out of it changes the list being
		// iterated. Afterwards player 1 has no hand cards to exchange with.
		foreach (int theirs in game.Data.Players[1].CardsHand.ToArray())
			GameHelper.MoveCard(game, theirs, SlotID.Player2_Stack);
		int card = game.Data.Players[0].CardsHand[0];
		GameHelper.MoveCard(game, card, SlotID.Player1_Slot1);
		// One more of player 0's cards goes to the stack; the card then at the front of the hand
		// is the one saved on the skill as its choice.
		GameHelper.MoveCard(game, game.Data.Players[0].CardsHand[0], SlotID.Player1_Stack);
		Skill exchange = game.Data.GetCardDataForLocalId(card).Skills.Find(skill => skill is ExchangeHandSkill);
		((ParameterSkill)exchange).SetParameters(exchange.Activation, ParameterChoose.True);
		exchange.SaveParameter(game.Data.Players[0].CardsHand[0]);

		List<GameMessage> messages = GameLogicEffect.ProcessSkill(game, card, exchange.Id);

		// With the opponent's hand empty there is nothing to exchange, so instead of
		// EXCHANGE_CARDS the skill shows the alert that its GetAlertId gives for this card.
		Assert.DoesNotContain(GameMessageType.EXCHANGE_CARDS, Types(messages));
		Assert.Equal(exchange.GetAlertId(game, card), messages.Find(m => m.Type == GameMessageType.ANIM_SHOW_ALLERT).IntParameters[GameMessageParameter.TextId]);
	}

	[Fact]
	public void AccumulationOverAllSlotsHitsForEverySlotsPledgeAndARandomDisableSparesACardWithoutSkills()
	{
		StartScene.Create();
		Engine.Frames(2);
		CardData accumulator = CardsInterface.GetCardById(14), disabler = CardsInterface.GetCardById(7);
		// The two Ash cards have no skills and become the pledges; the other two cards are found
		// by their skill type.
		GameManager game = Table(Deck(accumulator.Clone(), disabler.Clone(), Card(CardElement.Ash, 2), Card(CardElement.Ash, 3)), Ashes(), 8);
		List<int> hand = game.Data.Players[0].CardsHand;
		int card = hand.Find(id => game.Data.GetCardDataForLocalId(id).Skills.Exists(skill => skill is AccumulationSkill));
		int other = hand.Find(id => game.Data.GetCardDataForLocalId(id).Skills.Exists(skill => skill is DisableSkill));
		GameHelper.MoveCard(game, card, SlotID.Player1_Slot1);
		foreach (SlotID slot in new[] { SlotID.Player1_Slot2, SlotID.Player1_Slot3 })
		{
			// The first skill-less card still in hand is taken: Ash 2 for Slot2, then Ash 3 once
			// Ash 2 has left the hand.
			int pledge = hand.Find(id => game.Data.GetCardDataForLocalId(id).Skills.Count == 0);
			GameHelper.MoveCard(game, pledge, slot);
			GameHelper.PledgeTopCard(game, pledge);
		}
		AccumulationSkill accumulation = (AccumulationSkill)game.Data.GetCardDataForLocalId(card).Skills.Find(skill => skill is AccumulationSkill);
		// Widens the skill to all slots, so it counts the pledges under Slot2 and Slot3 and not
		// only its own slot's.
		accumulation.Scope = ParameterScope.All;

		GameMessage hit = GameLogicEffect.ProcessSkill(game, card, accumulation.Id).Find(m => m.Type == GameMessageType.HIT_FROM_SKILL);
		// Power 5 is the two pledged values added: 2 under Slot2 plus 3 under Slot3.
		Assert.Equal(5, hit.IntParameters[GameMessageParameter.Power]);

		GameHelper.MoveCard(game, other, SlotID.Player1_Slot2);
		// An Ash card of player 1 is placed so the random disable has an opposing card that has no
		// skills.
		GameHelper.MoveCard(game, game.Data.Players[1].CardsHand[0], SlotID.Player2_Slot1);
		DisableSkill disable = (DisableSkill)game.Data.GetCardDataForLocalId(other).Skills.Find(skill => skill is DisableSkill);
		// With no choice and Random True, the skill picks its target itself.
		disable.SetParameters(disable.Activation, ParameterChoose.False);
		disable.Random = ParameterRandom.True;

		List<GameMessage> messages = GameLogicEffect.ProcessSkill(game, other, disable.Id);
		// The only opposing card has no skills, so no CHANGE_SKILLS_STATE message is sent.
		Assert.DoesNotContain(GameMessageType.CHANGE_SKILLS_STATE, Types(messages));
	}

	[Fact]
	public void ACardsInstantSkillActsWhenItIsPutAndThePutPlaysItOnTheTable()
	{
		StartScene.Create();
		Engine.Frames(2);
		CardData hider = CardsInterface.GetCardById(1);
		Assert.IsType<HideSkill>(hider.GetInstantSkill());
		// Player 1's Wood 9 cards give a value that the hide must change.
		GameManager game = Table(Deck(hider.Clone(), hider.Clone(), hider.Clone(), hider.Clone()), Deck(Card(CardElement.Wood, 9), Card(CardElement.Wood, 9), Card(CardElement.Wood, 9), Card(CardElement.Wood, 9)), 8);
		int opposite = game.Data.Players[1].CardsHand[0];
		// Player 1's card lies in Player2_Slot3, facing the Player1_Slot3 that player 0's card is
		// put into.
		GameHelper.MoveCard(game, opposite, SlotID.Player2_Slot3);
		int card = game.Data.Players[0].CardsHand[0];

		game.ProcessMessage(new GameMessage(GameMessageType.ON_CARD_PUT, GameMessageParameter.Player, 0, GameMessageParameter.CardId, card, GameMessageParameter.SlotId, (int)SlotID.Player1_Slot3));

		Assert.Empty(Engine.Exceptions);
		// The put still lands the card in the chosen slot after the instant skill has acted.
		Assert.Equal(SlotID.Player1_Slot3, game.Data.GetCardPosition(card));
		CardData hidden = game.Data.GetCardDataForLocalId(opposite);
		// The hidden card takes the element of the card with id 0 and no longer has its value of
		// 9.
		Assert.Equal(CardsInterface.GetCardById(0).Element, hidden.Element);
		Assert.NotEqual(9, hidden.Value);
		// The put counts as this round's put.
		Assert.True(game.Data.WasCardPutInThisRound);
	}

	[Fact]
	public void SlotSkillsActOnSlotsJumpToTheFreeSlotOfItsSideSlotValueOnItsOwnPurgeOnTheFacingPledge()
	{
		StartScene.Create();
		Engine.Frames(2);
		CardData jumper = CardsInterface.GetCardById(21), purger = CardsInterface.GetCardById(22);
		GameManager game = Table(Deck(jumper.Clone(), purger.Clone(), jumper.Clone(), jumper.Clone()), Ashes(), 8);
		// With unshuffled decks, the first hand card is a jumper and the second is the purger.
		int card = game.Data.Players[0].CardsHand[0], other = game.Data.Players[0].CardsHand[1], pledge = game.Data.Players[1].CardsHand[0];
		// Slot2 is filled first, so after the put in Slot1 only Slot3 is free on player 0's side.
		GameHelper.MoveCard(game, other, SlotID.Player1_Slot2);
		// The pledge lies in Player2_Slot2, facing the purger's Player1_Slot2.
		GameHelper.MoveCard(game, pledge, SlotID.Player2_Slot2);
		GameHelper.PledgeTopCard(game, pledge);

		// Jump's one choice, the only free slot of its side, is made without asking.
		game.ProcessMessage(new GameMessage(GameMessageType.ON_CARD_PUT, GameMessageParameter.Player, 0, GameMessageParameter.CardId, card, GameMessageParameter.SlotId, (int)SlotID.Player1_Slot1));
		Assert.Empty(Engine.Exceptions);
		Assert.Equal(SlotID.Player1_Slot3, game.Data.GetCardPosition(card));

		Skill slotValue = game.Data.GetCardDataForLocalId(card).Skills.Find(skill => skill is SlotValueSkill);
		GameMessage raised = GameLogicEffect.ProcessSkill(game, card, slotValue.Id).Find(m => m.Type == GameMessageType.CHANGE_SLOT_VALUE);
		// SlotValue acts only on the slot its card is in (Slot3 after the jump) and raises it by
		// 1.
		Assert.Equal(new[] { (int)SlotID.Player1_Slot3 }, raised.IntTableParameters[GameMessageParameter.SlotId]);
		Assert.Equal(new[] { 1 }, raised.IntTableParameters[GameMessageParameter.Value]);

		Skill purge = game.Data.GetCardDataForLocalId(other).Skills.Find(skill => skill is PurgeSkill);
		GameMessage cleared = GameLogicEffect.ProcessSkill(game, other, purge.Id).Find(m => m.Type == GameMessageType.CLEAR_PLEDGE);
		// Purge clears the pledge in the slot facing its card, Player2_Slot2.
		Assert.Equal(new[] { (int)SlotID.Player2_Slot2 }, cleared.IntTableParameters[GameMessageParameter.SlotId]);
	}

	[Fact]
	public void TheMultiplierGlowsOnlyWhenAPutCompletesAPairOnItWithAValueOtherThanOne()
	{
		GameManager game = Table(Ashes(), Ashes(), 8);
		int card = game.Data.Players[0].CardsHand[0];
		// The card is alone in Player1_Slot2, and the multiplier is moved onto that slot.
		GameHelper.MoveCard(game, card, SlotID.Player1_Slot2);
		game.Data.Multiplier.Position = SlotID.Player1_Slot2;

		// With no card facing it, the put completes no pair, so there is no glow.
		Assert.DoesNotContain(GameMessageType.ANIM_MULTIPLIER_GLOW, Types(GameLogicEffect.ProcessCard(game, 0, SlotID.Player1_Slot2, card)));

		GameHelper.MoveCard(game, game.Data.Players[1].CardsHand[0], SlotID.Player2_Slot2);
		// Once a card of player 1 faces it in Player2_Slot2, reprocessing the same put completes a
		// pair and the multiplier glows.
		Assert.Contains(GameMessageType.ANIM_MULTIPLIER_GLOW, Types(GameLogicEffect.ProcessCard(game, 0, SlotID.Player1_Slot2, card)));

		// A multiplier value of 1 would not change a hit, so no glow is shown even with the pair
		// complete.
		game.Data.Multiplier.Value = 1;
		Assert.DoesNotContain(GameMessageType.ANIM_MULTIPLIER_GLOW, Types(GameLogicEffect.ProcessCard(game, 0, SlotID.Player1_Slot2, card)));
	}

	[Fact]
	public void HitPowerAddsSlotAndPledgeClampsAtZeroAndTheMultiplierCountsOnlyOnItsSlot()
	{
		GameManager game = Table(Ashes(), Ashes(), 8);
		// loser and pledge are player 1's cards; winner is player 0's card facing them.
		int loser = game.Data.Players[1].CardsHand[0], pledge = game.Data.Players[1].CardsHand[1], winner = game.Data.Players[0].CardsHand[0];
		game.Data.GetCardDataForLocalId(loser).Value = 3;
		game.Data.GetCardDataForLocalId(pledge).Value = 2;
		GameHelper.MoveCard(game, pledge, SlotID.Player2_Slot1);
		GameHelper.PledgeTopCard(game, pledge);
		// The loser is moved on top of its pledge in Player2_Slot1.
		GameHelper.MoveCard(game, loser, SlotID.Player2_Slot1);
		GameHelper.MoveCard(game, winner, SlotID.Player1_Slot1);
		CardData loserData = game.Data.GetCardDataForLocalId(loser);

		// With true, the power is the card's 3 plus the pledge's 2 plus the slot value (0 here) =
		// 5; with false, only the card's 3 counts.
		Assert.Equal(5, GameLogicHelper.GetHitPower(game, loserData, true));
		Assert.Equal(3, GameLogicHelper.GetHitPower(game, loserData, false));
		game.Data.Players[1].GameSlots[0].Value = -6;
		// 3 + 2 - 6 = -1, which is clamped to 0.
		Assert.Equal(0, GameLogicHelper.GetHitPower(game, loserData, true));

		game.Data.Multiplier.Position = SlotID.Player1_Slot2;
		// The multiplier only counts on the winner's own slot: on Slot2 the winner in Slot1 gets
		// 1, and moved onto Slot1 it gives 2.
		Assert.Equal(1, GameLogicHelper.GetHitMultiplier(game, game.Data.GetCardDataForLocalId(winner)));
		game.Data.Multiplier.Position = SlotID.Player1_Slot1;
		Assert.Equal(2, GameLogicHelper.GetHitMultiplier(game, game.Data.GetCardDataForLocalId(winner)));
	}

	[Fact]
	public void ScopeQueriesFollowSideAndPositionAndLeaveOutUntargetableCardsWhenChosen()
	{
		GameManager game = Table(Ashes(), Ashes(), 8);
		int[] mine = game.Data.Players[0].CardsHand.ToArray(), theirs = game.Data.Players[1].CardsHand.ToArray();
		// Player 0 fills Slot1 and Slot2; player 1 fills Slot1 and Slot3, and its Slot3 card is
		// made untargetable.
		GameHelper.MoveCard(game, mine[0], SlotID.Player1_Slot1);
		GameHelper.MoveCard(game, mine[1], SlotID.Player1_Slot2);
		GameHelper.MoveCard(game, theirs[0], SlotID.Player2_Slot1);
		GameHelper.MoveCard(game, theirs[1], SlotID.Player2_Slot3);
		Skill untargetable = new Skill { MechanicsId = MechanicsId.UNTARGETABLE, Activation = ParameterActivation.Passive };
		game.Data.GetCardDataForLocalId(theirs[1]).Skills.Add(untargetable);

		// Neighbour from Slot2 on its own side finds only Slot1, since Slot3 is empty.
		Assert.Equal(new List<int> { mine[0] }, GameLogicHelper.GetCardsInScope(game, mine[1], ParameterScope.Neighbour, ParameterOwner.Player, ParameterElement.Off, ParameterChoose.False));
		// Without a choice the untargetable card is still in scope, and both of player 1's Ash
		// cards match the Ash filter.
		Assert.Equal(new List<int> { theirs[0], theirs[1] }, GameLogicHelper.GetCardsInScope(game, mine[0], ParameterScope.All, ParameterOwner.Enemy, ParameterElement.Ash, ParameterChoose.False));
		// With Choose True the untargetable card is left out.
		Assert.Equal(new List<int> { theirs[0] }, GameLogicHelper.GetCardsInScope(game, mine[0], ParameterScope.All, ParameterOwner.Enemy, ParameterElement.Off, ParameterChoose.True));
		// Every card on the table is Ash, so a Fire filter finds none.
		Assert.Empty(GameLogicHelper.GetCardsInScope(game, mine[0], ParameterScope.All, ParameterOwner.Enemy, ParameterElement.Fire, ParameterChoose.False));
		Assert.Equal(534, GameLogicHelper.GetAlertId(game, mine[0], ParameterScope.All, ParameterOwner.Enemy, ParameterElement.Fire));
		// All four table cards are Ash. Turning player 1's two cards to Fire leaves two Ash and
		// two Fire; for this tie the test expects Off.
		Assert.Equal(ParameterElement.Ash, GameLogicHelper.GetMostCommonElement(game));
		game.Data.GetCardDataForLocalId(theirs[0]).Element = CardElement.Fire;
		game.Data.GetCardDataForLocalId(theirs[1]).Element = CardElement.Fire;
		Assert.Equal(ParameterElement.Off, GameLogicHelper.GetMostCommonElement(game));
	}

	[Fact]
	public void TheBattleHitsEachDuelsLoserTimesTheMultiplierOnTheWinnersSlotAndDestroysIt()
	{
		// Slot1 pairs Water 2 with Fire 4, and Slot2 pairs Fire 2 with Wood 3; HP 20 keeps anyone
		// from dying.
		GameManager game = Table(Deck(Card(CardElement.Water, 2), Card(CardElement.Fire, 2), Card(CardElement.Ash, 1), Card(CardElement.Ash, 1)),
			Deck(Card(CardElement.Fire, 4), Card(CardElement.Wood, 3), Card(CardElement.Ash, 1), Card(CardElement.Ash, 1)), 20);
		int[] mine = game.Data.Players[0].CardsHand.ToArray(), theirs = game.Data.Players[1].CardsHand.ToArray();
		GameHelper.MoveCard(game, mine[0], SlotID.Player1_Slot1);
		GameHelper.MoveCard(game, theirs[0], SlotID.Player2_Slot1);
		GameHelper.MoveCard(game, mine[1], SlotID.Player1_Slot2);
		GameHelper.MoveCard(game, theirs[1], SlotID.Player2_Slot2);
		// The multiplier is on the Slot1 of player 0, who wins both duels.
		game.Data.Multiplier.Position = SlotID.Player1_Slot1;

		// Ending player 0's put phase with ON_PUT_PHASE_END starts the battle.
		game.ProcessMessage(new GameMessage(GameMessageType.ON_PUT_PHASE_END, GameMessageParameter.Player, 0));

		Assert.Empty(Engine.Exceptions);
		// Player 1 loses each duel and is hit with its own losing card's value times the
		// multiplier on the winner's slot: 4 × 2 on Slot1 plus 3 × 1 on Slot2 = 11, leaving 9.
		Assert.Equal(20 - 4 * 2 - 3, game.Data.Players[1].HP);
		Assert.Equal(20, game.Data.Players[0].HP);
		// The losing card is destroyed, while the winning card goes back to its owner's hand.
		Assert.Equal(SlotID.None, game.Data.GetCardPosition(theirs[0]));
		Assert.Equal(SlotID.Player1_Hand, game.Data.GetCardPosition(mine[0]));
		Assert.Equal(1, game.Data.TurnCounter);
	}

	[Fact]
	public void TheInMatchScreenPutsATappedHandCardIntoATappedSlotAndEndsTheRoundByItsButton()
	{
		StartScene.Create();
		Engine.Frames(10);
		// The tutorial book is left so the match screen gets the taps.
		LeaveTutorialBook();
		GameOptions options = AiOptions(Ashes(), Ashes(), 8);
		GameManager game = StartOnTheScreen(options);
		GameGui gui = GameGui.Instance;
		// With player 0 first, the screen opens on its turn.
		Assert.Equal("Your turn", gui.YourTurnMessage.Text.text);
		// Each hand card's label lies in its card's box (at a character size of 1 it ran over the next card).
		foreach (GameGuiSlot slot in gui.Players[0].HandSlots)
			Assert.True(slot.CardText.GetComponent<Renderer>().bounds.size.x <= slot.TouchBoxWidth);
		int card = gui.Players[0].HandSlots[1].CardId;

		// This first tap on the table slot comes before any hand card is selected; the put happens
		// through the next two taps.
		Tap(gui.Players[0].TableSlots[2].gameObject);
		Tap(gui.Players[0].HandSlots[1].gameObject);
		Tap(gui.Players[0].TableSlots[2].gameObject);
		Engine.Frames(30);

		Assert.Empty(Engine.Exceptions);
		Assert.Equal(SlotID.Player1_Slot3, game.Data.GetCardPosition(card));
		Assert.Equal(card, gui.Players[0].TableSlots[2].CardId);
		// A put does not end the round; RoundCounter only moves with the end-turn button.
		Assert.Equal(0, game.Data.RoundCounter);

		Tap(gui.EndTurnButton.gameObject);
		Engine.Frames(30);

		Assert.Equal(1, game.Data.RoundCounter);
		// After the round ends, player 1 is the active player.
		Assert.Equal(1, game.Data.ActivePlayer);
	}

	[Fact]
	public void AfterTheEndTurnButtonCancelsASkillsRequestTheScreenShowsYourTurnAndItsNextTapEndsTheRound()
	{
		StartScene.Create();
		Engine.Frames(10);
		LeaveTutorialBook();
		CardData discolor = CardsInterface.GetCardById(7);
		GameOptions options = AiOptions(Deck(discolor.Clone(), discolor.Clone(), discolor.Clone(), discolor.Clone()), Ashes(), 8);
		GameManager game = StartOnTheScreen(options);
		// Two of player 1's cards lie on the table, so the put card's skill has targets to ask
		// for.
		GameHelper.MoveCard(game, game.Data.Players[1].CardsHand[0], SlotID.Player2_Slot1);
		GameHelper.MoveCard(game, game.Data.Players[1].CardsHand[0], SlotID.Player2_Slot2);
		GameGui gui = GameGui.Instance;

		// The put card's skill asks for a card; the end-turn button cancels it.
		Tap(gui.Players[0].HandSlots[0].gameObject);
		// The second argument to Tap runs more frames after the tap, letting the skill's request
		// appear.
		Tap(gui.Players[0].TableSlots[2].gameObject, 30);
		Tap(gui.EndTurnButton.gameObject, 30);

		// Cancelling the request did not end the round.
		Assert.Equal(0, game.Data.RoundCounter);
		Assert.Equal("Your turn", gui.YourTurnMessage.Text.text);
		// The next tap on the same button ends the round.
		Tap(gui.EndTurnButton.gameObject, 30);
		Assert.Equal(1, game.Data.RoundCounter);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void AMissionsTriggerRunsItsActionsOnlyForItsSlotAndWhileItsConditionsHold()
	{
		GameOptions options = AiOptions(Ashes(), Ashes(), 8);
		// The trigger fires after a card put and only for Player1_Slot2.
		GameTrigger trigger = new GameTrigger(GameTriggerType.AfterCardPut, new Dictionary<string, object> { { "SLOT_ID", (int)SlotID.Player1_Slot2 } });
		// The condition holds only while TurnCounter is 0.
		GameCondition firstTurn = new GameCondition { Type = GameConditionType.TurnCounter };
		firstTurn.Parameters["VALUE"] = 0;
		// $TRIGGERED_CARD$ is replaced with the card's name; USE_GAME_MESSAGE makes the action
		// send the ANIM_DEBUG_TEXT message that TextListener records.
		GameAction text = new GameAction(GameActionType.DebugText, new Dictionary<string, object> { { "TEXT", "put $TRIGGERED_CARD$" }, { "USE_GAME_MESSAGE", 1 } });
		options.AddAction(trigger, GameActionData.Parse(firstTurn, text));
		// Actions are added before InitializeTriggersAndActions, and both run before StartGame.
		options.InitializeTriggersAndActions();
		var texts = new List<string>();
		options.Components.Add(new TextListener(texts));
		GameManager game = new GameManager();
		game.StartGame(options);
		int[] hand = game.Data.Players[0].CardsHand.ToArray();
		// Renaming the card makes the substituted text checkable.
		game.Data.GetCardDataForLocalId(hand[1]).Name = "Ember";

		// A put into Slot1 does not match the trigger's slot.
		game.ProcessMessage(new GameMessage(GameMessageType.ON_CARD_PUT, GameMessageParameter.Player, 0, GameMessageParameter.CardId, hand[0], GameMessageParameter.SlotId, (int)SlotID.Player1_Slot1));
		// This put matches both the slot and TurnCounter 0, which gives "put Ember".
		game.ProcessMessage(new GameMessage(GameMessageType.ON_CARD_PUT, GameMessageParameter.Player, 0, GameMessageParameter.CardId, hand[1], GameMessageParameter.SlotId, (int)SlotID.Player1_Slot2));
		game.Data.TurnCounter = 1;
		// With TurnCounter 1 the condition fails, so the same put again adds no text.
		game.ProcessMessage(new GameMessage(GameMessageType.ON_CARD_PUT, GameMessageParameter.Player, 0, GameMessageParameter.CardId, hand[1], GameMessageParameter.SlotId, (int)SlotID.Player1_Slot2));

		Assert.Empty(Engine.Exceptions);
		Assert.Equal(new[] { "put Ember" }, texts);
	}

	/// <summary>
	/// Keeps the text of each ANIM_DEBUG_TEXT message in the list owned by the test.
	/// </summary>
	private class TextListener : GameComponent
	{
		private readonly List<string> texts;

		public TextListener(List<string> texts)
		{
			this.texts = texts;
		}

		public override void OnGameMessage(GameManager game, GameMessage msg)
		{
			if (msg.Type == GameMessageType.ANIM_DEBUG_TEXT)
				texts.Add(msg.StringParameters[GameMessageParameter.Text]);
		}
	}

	[Fact]
	public void APassiveKillerAshesASmallerFacingCardBeforeTheDuelSoItLosesAndSparesALargerOne()
	{
		StartScene.Create();
		Engine.Frames(2);
		CardData killer = CardsInterface.GetCardById(0);
		Assert.IsType<KillerSkill>(killer.GetPassiveSkill());
		// Each pass builds a fresh game, first facing Water 2 and then Water 5.
		foreach (int value in new[] { 2, 5 })
		{
			GameManager game = Table(Deck(killer.Clone(), killer.Clone(), killer.Clone(), killer.Clone()),
				Deck(Card(CardElement.Water, value), Card(CardElement.Water, value), Card(CardElement.Water, value), Card(CardElement.Water, value)), 8);
			int mine = game.Data.Players[0].CardsHand[0], theirs = game.Data.Players[1].CardsHand[0];
			GameHelper.MoveCard(game, mine, SlotID.Player1_Slot1);
			GameHelper.MoveCard(game, theirs, SlotID.Player2_Slot1);

			game.ProcessMessage(new GameMessage(GameMessageType.ON_PUT_PHASE_END, GameMessageParameter.Player, 0));

			Assert.Empty(Engine.Exceptions);
			// The smaller card is ashed before the duel and loses: player 1 takes 2 and player 0
			// nothing. The larger card keeps its element and wins, so player 0 takes damage.
			if (value == 2)
			{
				Assert.Equal(CardElement.Ash, game.Data.GetCardDataForLocalId(theirs).Element);
				Assert.Equal(8 - 2, game.Data.Players[1].HP);
				Assert.Equal(8, game.Data.Players[0].HP);
			}
			else
			{
				Assert.Equal(CardElement.Water, game.Data.GetCardDataForLocalId(theirs).Element);
				Assert.Equal(8, game.Data.Players[1].HP);
				Assert.True(game.Data.Players[0].HP < 8);
			}
		}
	}

	[Fact]
	public void ADuelsPassiveSkillsActInTurnSoACardHiddenByTheFirstNoLongerUsesItsOwn()
	{
		StartScene.Create();
		Engine.Frames(2);
		CardData hider = Card(CardElement.Fire, 2);
		// The passive hide targets only the facing enemy card (Scope This).
		HideSkill hide = new HideSkill { Owner = ParameterOwner.Enemy, Scope = ParameterScope.This, Value = 2 };
		hide.SetParameters(ParameterActivation.Passive, ParameterChoose.False);
		hider.Skills.Add(hide);
		CardData killer = CardsInterface.GetCardById(0);
		// The first deck entry is the configured hider and the rest are clones; player 1 plays
		// killer cards.
		GameManager game = Table(Deck(hider, hider.Clone(), hider.Clone(), hider.Clone()), Deck(killer.Clone(), killer.Clone(), killer.Clone(), killer.Clone()), 8);
		int mine = game.Data.Players[0].CardsHand[0], theirs = game.Data.Players[1].CardsHand[0];
		GameHelper.MoveCard(game, mine, SlotID.Player1_Slot1);
		GameHelper.MoveCard(game, theirs, SlotID.Player2_Slot1);

		game.ProcessMessage(new GameMessage(GameMessageType.ON_PUT_PHASE_END, GameMessageParameter.Player, 0));

		// The facing killer became card 3 before its own passive skill's turn, so it ashes nothing.
		Assert.Empty(Engine.Exceptions);
		// After the hide, the facing card no longer has a KillerSkill, so the killer never acts.
		Assert.DoesNotContain(game.Data.GetCardDataForLocalId(theirs).Skills, skill => skill is KillerSkill);
		Assert.Equal(CardElement.Fire, game.Data.GetCardDataForLocalId(mine).Element);
		// Player 0's card stays Fire and player 0 is not hit.
		Assert.Equal(8, game.Data.Players[0].HP);
	}

	/// <summary>Player 0's deck of cards with a passive Peace against the computer's ashes; played keeps the messages played.</summary>
	private static GameOptions PassivePeaceOptions(List<GameMessage> played)
	{
		// Five Fire 5 cards with a passive PeaceSkill, each a separate CardData, against four Ash
		// cards.
		CardData peace = Card(CardElement.Fire, 5);
		PeaceSkill skill = new PeaceSkill();
		skill.SetParameters(ParameterActivation.Passive, ParameterChoose.False);
		peace.Skills.Add(skill);
		GameOptions options = AiOptions(Deck(peace, peace.Clone(), peace.Clone(), peace.Clone(), peace.Clone()), Ashes(), 8);
		options.Components.Add(new MessageListener(played));
		return options;
	}

	[Fact]
	public void APassivePeacePledgesTheTableFightsNoDuelAndTheOtherPlayerPutsInANewRound()
	{
		var played = new List<GameMessage>();
		GameOptions options = PassivePeaceOptions(played);
		GameManager game = new GameManager();
		game.StartGame(options);
		// At most 100 × 10 frames, until the put phase restarts.
		for (int i = 0; i < 100 && !played.Exists(m => m.Type == GameMessageType.RESTART_PUT_PHASE_DONE); i++)
			Engine.Frames(10);
		int restart = played.FindIndex(m => m.Type == GameMessageType.RESTART_PUT_PHASE_DONE);
		// Player 0's table holds no top card, yet its slots still have cards: the peace turned
		// them into pledges.
		Assert.DoesNotContain(game.Data.Players[0].GameSlots, slot => slot.TopCard >= 0);
		Assert.Contains(game.Data.Players[0].GameSlots, slot => slot.Cards.Count > 0);
		// More frames let the new put phase go on.
		Engine.Frames(120);

		Assert.Empty(Engine.Exceptions);
		// Neither a duel nor a hit on a player is played.
		Assert.DoesNotContain(played, m => m.Type == GameMessageType.ANIM_DUEL || m.Type == GameMessageType.HIT_PLAYER);
		// The message right after the restart belongs to player 1.
		Assert.Equal(1, played[restart + 1].Player);
		// The other player puts a card, then ends that round.
		int put = played.FindIndex(restart, m => m.Type == GameMessageType.ON_CARD_PUT && m.Player == 1);
		Assert.True(put > restart);
		Assert.Contains(played.Skip(put), m => m.Type == GameMessageType.ON_END_ROUND && m.Player == 1);
	}

	[Fact]
	public void AfterAPassivePeaceRestartsThePutPhaseTheScreenShowsYourTurnTheHandAndEachPut()
	{
		StartScene.Create();
		Engine.Frames(10);
		LeaveTutorialBook();
		var played = new List<GameMessage>();
		GameOptions options = PassivePeaceOptions(played);
		GameManager game = StartOnTheScreen(options);
		for (int i = 0; i < 100 && !played.Exists(m => m.Type == GameMessageType.RESTART_PUT_PHASE_DONE); i++)
		{
			// The device player keeps playing by taps until the put phase restarts.
			PlayByTaps(game);
			Engine.Frames(30);
		}
		int restart = played.FindIndex(m => m.Type == GameMessageType.RESTART_PUT_PHASE_DONE);
		Assert.True(restart >= 0);
		// The computer puts first in the new put phase, then the device player's round begins.
		for (int i = 0; i < 100 && played.FindIndex(restart, m => m.Type == GameMessageType.ON_BEGIN_ROUND && m.Player == 0) < 0; i++)
			Engine.Frames(10);
		Engine.Frames(30);
		GameGui gui = GameGui.Instance;

		Assert.Equal("Your turn", gui.YourTurnMessage.Text.text);
		// The hand slots that show a card list the same ids, in the same order, as the player's
		// CardsHand.
		Assert.Equal(game.Data.Players[0].CardsHand, gui.Players[0].HandSlots.Select(slot => slot.CardId).Where(id => id >= 0));
		// Player 1's table slots show each game slot's TopCard, compared slot by slot, empty ones
		// included.
		Assert.Equal(game.Data.Players[1].GameSlots.Select(slot => slot.TopCard), gui.Players[1].TableSlots.Select(slot => slot.CardId));
		GameGuiSlot card = System.Array.Find(gui.Players[0].HandSlots, slot => slot.CardId >= 0);
		int put = card.CardId;
		Tap(card.gameObject);
		Tap(gui.Players[0].TableSlots[0].gameObject);
		// The tapped card shows in the first table slot.
		Assert.Equal(put, gui.Players[0].TableSlots[0].CardId);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void AMessageThatArrivesWhileTheBattlesAnimationsPlayIsPlayedAfterThem()
	{
		StartScene.Create();
		Engine.Frames(10);
		LeaveTutorialBook();
		var played = new List<GameMessage>();
		// Strong cards against weak ones and 50 HP, so the match outlasts a battle.
		GameOptions options = AiOptions(Deck(Card(CardElement.Fire, 5), Card(CardElement.Water, 5), Card(CardElement.Wood, 5), Card(CardElement.Fire, 6), Card(CardElement.Water, 6)),
			Deck(Card(CardElement.Ash, 1), Card(CardElement.Ash, 1), Card(CardElement.Ash, 1), Card(CardElement.Ash, 2), Card(CardElement.Ash, 2)), 50);
		options.Components.Add(new MessageListener(played));
		GameManager game = StartOnTheScreen(options);
		// The battle is played up to its end, whose animations play before the rest.
		for (int i = 0; i < 100 && !played.Exists(m => m.Type == GameMessageType.ON_BATTLE_PHASE_END); i++)
		{
			PlayByTaps(game);
			Engine.Frames(10);
		}
		// The battle's end animations are still running, so BATTLE_PHASE_END_DONE has not come
		// yet.
		Assert.DoesNotContain(played, m => m.Type == GameMessageType.BATTLE_PHASE_END_DONE);
		// A message from the server, as ServerPlayer hands on what arrives.
		game.ProcessMessage(new GameMessage(GameMessageType.NONE, GameMessageParameter.Player, 1), false);
		int end = played.FindIndex(m => m.Type == GameMessageType.ON_BATTLE_PHASE_END);
		for (int i = 0; i < 100 && played.FindIndex(end, m => m.Type == GameMessageType.ON_BEGIN_ROUND) < 0; i++)
			Engine.Frames(10);

		Assert.Empty(Engine.Exceptions);
		// The next turn's hands and round come after the battle's end.
		int done = played.FindIndex(m => m.Type == GameMessageType.BATTLE_PHASE_END_DONE);
		// The battle's end finished (done > 0), and the next turn's ON_CARDS_RANDOM came only
		// after it.
		Assert.True(done > 0 && played.FindIndex(end, m => m.Type == GameMessageType.ON_CARDS_RANDOM) > done);
	}

	/// <summary>
	/// Records every message the game plays, in order, into the list owned by the test.
	/// </summary>
	private class MessageListener : GameComponent
	{
		private readonly List<GameMessage> played;

		public MessageListener(List<GameMessage> played)
		{
			this.played = played;
		}

		public override void OnGameMessage(GameManager game, GameMessage msg)
		{
			played.Add(msg);
		}
	}

	/// <summary>Starts the game against the server stand-in, logged in, with the configuration loaded.</summary>
	/// <summary>Starts the match with the device player on the in-match screen (GameGui), as the program joins them.</summary>
	private static GameManager StartOnTheScreen(GameOptions options)
	{
		// Player 0's interface and the message processor's interface are replaced by the GUI ones,
		// and graphics are created. The 30 frames after StartGame let the screen build before the
		// caller taps.
		options.Interfaces[0] = new GuiPlayerInterface();
		options.ProcessorInterface = new GuiMessageProcessorInterface();
		options.CreateGraphic = true;
		GameManager game = new GameManager();
		game.StartGame(options);
		Engine.Frames(30);
		return game;
	}

	/// <summary>Logs in and starts the book's first mission through GameScene.</summary>
	private static GameManager StartFirstBookMission()
	{
		// Logs in and starts the first mission through GameScene, which owns the game.
		StartLoggedIn();
		GameScene.Instance.StartGame(FUF.CreateFUFMission(0), false, true);
		return GameScene.Instance.Game;
	}

	private static void StartLoggedIn()
	{
		// Starts the Server, reads the build configuration, creates the scene and leaves the
		// tutorial book.
		Server.Start();
		BuildConfig.ReadFromFile();
		StartScene.Create();
		Engine.Frames(10);
		LeaveTutorialBook();
	}

	/// <summary>The device player's move by taps: the first hand card into the first free table slot, else the end of the round.</summary>
	private static void PlayByTaps(GameManager game)
	{
		GameGui gui = GameGui.Instance;
		GameGuiPlayerSlots me = gui.Players[0];
		// The first hand slot with a card and the first empty table slot; an empty slot shows a
		// CardId below 0.
		GameGuiSlot card = System.Array.Find(me.HandSlots, slot => slot.CardId >= 0);
		GameGuiSlot free = System.Array.Find(me.TableSlots, slot => slot.CardId < 0);
		// Only one put per round: once a card has been put this round, or if there is no card or
		// no free slot, the round is ended instead.
		if (card != null && free != null && !game.Data.WasCardPutInThisRound)
		{
			Tap(card.gameObject);
			Tap(free.gameObject);
		}
		else
		{
			Tap(gui.EndTurnButton.gameObject);
		}
	}

	[Fact]
	public void ANewPlayerPlaysTheBookToTheCityWhoseBuildingsOpenAndLeadBack()
	{
		Server.Start();
		BuildConfig.ReadFromFile();
		StartScene.Create();
		// The starting frames, the drag and the later frames bring the new player into the book.
		Engine.Frames(230);
		Input.Drag(new Vector2(512, 5), new Vector2(512, 575), 10);
		Engine.Frames(300);
		// As a player would: the first two hand cards onto the first two table slots, then the end of the round.
		float[] taps = { 166, 138, 282, 307, 358, 138, 512, 307, 934, 138 };
		// Up to 300 passes of the tap pattern, stopping once the city's MainMenu is on top.
		for (int i = 0; i < 300 && MainMenuManager.Instance.TopMenuName != "MainMenu"; i++)
		{
			for (int t = 0; t < taps.Length; t += 2)
			{
				Input.Tap(taps[t], taps[t + 1]);
				Engine.Frames(10);
			}
		}

		Assert.Equal("MainMenu", MainMenuManager.Instance.TopMenuName);
		Assert.True(UserInterface.CurrentUser.FUF_Status.IsFinished);
		// The city's buttons lead to the marketplace and back and to the campaign menu.
		CityMenu city = Object.FindObjectOfType<CityMenu>();
		Assert.Same(city.Avatar, AvatarPart.MainAvatar);
		Tap(city.ArmoryButton.gameObject);
		Assert.Equal("MarketplaceMenu", MainMenuManager.Instance.TopMenuName);
		Assert.Equal("Armory", Object.FindObjectOfType<MarketplaceMenu>().Header.HeaderText.Text);
		Tap(Object.FindObjectOfType<MarketplaceMenu>().Header.BackButton.gameObject);
		Assert.Equal("MainMenu", MainMenuManager.Instance.TopMenuName);
		Tap(city.CampaignButton.gameObject);
		Assert.Equal("SingleplayerMenu", MainMenuManager.Instance.TopMenuName);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void AWonCampaignMissionGrantsItsRewardSavesAndOpensTheNextInTheCampaignMenu()
	{
		Server server = Server.Start();
		BuildConfig.ReadFromFile();
		StartScene.Create();
		Engine.Frames(10);
		LeaveTutorialBook();
		CardMenuHelper.SingleplayerMenu.Enter();
		// Tapping the mission's object starts its match against the computer.
		Tap(GameObject.Find("Mission1_1"));
		GameManager game = GameScene.Instance.Game;
		Assert.IsType<AIInterface>(game.Options.Interfaces[1]);
		Assert.False(CampaignMenu.IsOpen(1, 1));
		int gold = UserInterface.CurrentUser.Gold;
		// The computer is left one HP and the player many, so the mission is won with every reward step reached.
		game.Data.Players[1].HP = 1;
		game.Data.Players[0].HP = 100;

		// At most 3000 frames, tapping a move whenever the screen shows "Your turn".
		for (int i = 0; i < 3000 && !game.IsFinished; i++)
		{
			Engine.Frame();
			if (GameGui.Instance.YourTurnMessage.Text.text == "Your turn")
				PlayByTaps(game);
		}
		// The device player's index, cast to GameResult, is the result the test expects.
		Assert.Equal((GameResult)game.Options.DevicePlayer, game.Data.Result);
		Engine.Frames(100);

		Assert.Empty(Engine.Exceptions);
		Assert.True(CampaignHelper.GetProgress(1, 0) > 0);
		// The mission's third reward (award 3, 250 gold) and the balance's campaign gold.
		Assert.True(UserInterface.CurrentUser.Gold > gold + 250);
		Assert.Equal(UserInterface.CurrentUser.Gold, gold + 250 + UserInterface.CurrentUser.goldCap.GoldEarned); // the win's gold counts against the gold cap
		Assert.Equal("SingleplayerMenu", MainMenuManager.Instance.TopMenuName);
		Assert.True(CampaignMenu.IsOpen(1, 1));
		// The gold saved on the server account equals the gold shown on the device.
		Assert.Equal(UserInterface.CurrentUser.Gold, server.Accounts[0].Profile.GetInt("u_g"));
		// The win's experience (at least 100) raises the player past level 1, whose experience is 0.
		Assert.True(server.Accounts[0].Profile.GetInt("u_l") > 1);
		// The win's gold counts for the quest of earned gold.
		Assert.True(QuestInterface.GetCurrentQuests().Find(q => q.Type == QuestType.EarnXGold).IsCompleted());
	}

	[Fact]
	public void TheFirstTutorialMissionIsPlayedByTapsAgainstTheComputerToItsResult()
	{
		// Starts the first book mission and counts player 0's puts with PutCounter.
		StartLoggedIn();
		GameOptions options = FUF.CreateFUFMission(0);
		int puts = 0;
		options.Components.Add(new PutCounter(() => puts++));
		GameScene.Instance.StartGame(options, false, true);
		GameManager game = GameScene.Instance.Game;

		for (int i = 0; i < 3000 && !game.IsFinished; i++)
		{
			Engine.Frame();
			if (GameGui.Instance.YourTurnMessage.Text.text == "Your turn")
				PlayByTaps(game);
		}
		Engine.Frames(5);
		// The screen shows one of the three result texts once the match ends.
		Assert.Contains(GameGui.Instance.YourTurnMessage.Text.text, new[] { "Victory", "Draw", "Defeat" });

		Assert.Empty(Engine.Exceptions);
		Assert.True(game.IsFinished);
		Assert.NotEqual(GameResult.NotSpecified, game.Data.Result);
		Assert.True(puts > 0);
		// The result stays until a tap; then the book's next mission (or the lost one again) starts, and after the last
		// one the city follows.
		Tap(GameGui.Instance.EndTurnButton.gameObject);
		// Depending on the book's progress, the tap leads either to the city with the book
		// finished or to a new game.
		if (UserInterface.CurrentUser.FUF_Status.NextMission >= BalanceInterface.GetCurrentBalance().FUFMissionCount)
			Assert.True(MainMenuManager.Instance.TopMenuName == "MainMenu" && UserInterface.CurrentUser.FUF_Status.IsFinished);
		else
			Assert.NotSame(game, GameScene.Instance.Game);
	}

	/// <summary>Each trigger kind of the book's missions, played by the computer on both seats, runs its DebugText action: the talking head's text with its cards named.</summary>
	[Theory]
	[InlineData(0, 1)] // CardRandomTriggerInvoker (AfterCardsRandom)
	[InlineData(0, 2)] // CardPutTriggerInvoker (AfterCardPut)
	[InlineData(0, 3)] // BeforeDuelTriggerInvoker
	[InlineData(1, 5)] // BeforeSkillTriggerInvoker (the device player's instant skill)
	public void EachTriggerKindOfTheBooksMissionsShowsItsTalkingHead(int mission, int textId)
	{
		// The computer plays both seats, and TextListener records the mission's texts.
		StartLoggedIn();
		GameOptions options = FUF.CreateFUFMission(mission);
		options.Interfaces[0] = new AIInterface();
		var texts = new List<string>();
		options.Components.Add(new TextListener(texts));
		GameScene.Instance.StartGame(options, false, true);
		// Only the part after the last '$' is waited for, since that part does not change when the
		// card names are filled in.
		string text = LanguageManager.Instance.Text[Sheet.TalkingHeads, textId];
		string end = text.Substring(text.LastIndexOf('$') + 1);
		for (int i = 0; i < 3000 && !texts.Exists(t => t.EndsWith(end)); i++)
			Engine.Frame();
		Engine.Frames(2);

		Assert.Empty(Engine.Exceptions);
		// Every placeholder has been replaced.
		Assert.DoesNotContain("$", texts.Find(t => t.EndsWith(end)));
		// The screen shows the same text, with its line breaks turned into spaces.
		Assert.Equal(texts.Find(t => t.EndsWith(end)), GameGui.Instance.TalkingHead.text.Replace('\n', ' '));
	}

	[Fact]
	public void TheTalkingHeadsTextLiesInsideTheScreen()
	{
		StartFirstBookMission();
		GameGui gui = GameGui.Instance;
		// The opponent's card put shows the mission's longest text, which asks for the player's move.
		for (int i = 0; i < 600 && gui.YourTurnMessage.Text.text != "Your turn"; i++)
			Engine.Frame();
		Bounds bounds = gui.TalkingHead.GetComponent<Renderer>().bounds;

		Assert.NotEqual(string.Empty, gui.TalkingHead.text);
		// The text's bounds, in screen coordinates, lie between 0 and Screen.width.
		Assert.True(gui.MenuCamera.WorldToScreenPoint(bounds.min).x >= 0f && gui.MenuCamera.WorldToScreenPoint(bounds.max).x <= Screen.width);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void TheFirstMissionsBlockInputTakesTheTapsUntilItsCardIsPut()
	{
		GameManager game = StartFirstBookMission();
		Engine.Frames(30);
		GameGui gui = GameGui.Instance;
		// Input is blocked right after the start.
		Assert.True(Loading.Instance.IsEnabled);
		// The opponent plays first: its card put lifts the block, and the player's taps put a card.
		for (int i = 0; i < 600 && gui.YourTurnMessage.Text.text != "Your turn"; i++)
			Engine.Frame();
		// The opponent's first put has lifted the block.
		Assert.False(Loading.Instance.IsEnabled);
		Assert.True(game.Data.Players[1].GameSlots[0].TopCard >= 0);
		Tap(gui.Players[0].HandSlots[0].gameObject);
		Tap(gui.Players[0].TableSlots[0].gameObject);
		Assert.True(game.Data.Players[0].GameSlots[0].TopCard >= 0);

		// With the player first, the block from the deal holds while the player could put: the taps do nothing.
		game.LeaveGame();
		GameOptions options = FUF.CreateFUFMission(0);
		options.Order = PlayerOrder.FirstPlayer0;
		GameScene.Instance.StartGame(options, false, true);
		game = GameScene.Instance.Game;
		// With player 0 first, the block from the deal holds, so the taps that follow put no card
		// and end no round.
		Engine.Frames(90);
		Tap(gui.Players[0].HandSlots[0].gameObject);
		Tap(gui.Players[0].TableSlots[0].gameObject);
		Tap(gui.EndTurnButton.gameObject);

		Assert.True(Loading.Instance.IsEnabled);
		Assert.Equal(string.Empty, gui.YourTurnMessage.Text.text);
		Assert.Equal(-1, game.Data.Players[0].GameSlots[0].TopCard);
		Assert.Equal(0, game.Data.RoundCounter);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void InTheFirstMissionWhichDisablesSkillActivationsATapOnATableCardUsesNoSkill()
	{
		GameManager game = StartFirstBookMission();
		GameGui gui = GameGui.Instance;
		for (int i = 0; i < 600 && gui.YourTurnMessage.Text.text != "Your turn"; i++)
			Engine.Frame();
		// A hand card that has a skill that can be activated, so the later tap on it could try to
		// use the skill.
		GameGuiSlot hand = System.Array.Find(gui.Players[0].HandSlots, slot => slot.CardId >= 0 && game.Data.GetCardDataForLocalId(slot.CardId).GetSkillsCanBeActivated().Count > 0);
		int card = hand.CardId;
		Tap(hand.gameObject);
		Tap(gui.Players[0].TableSlots[1].gameObject, 10);
		Assert.Equal(card, gui.Players[0].TableSlots[1].CardId);

		// A tap on the placed table card uses no skill in this mission.
		Tap(gui.Players[0].TableSlots[1].gameObject, 30);

		// Player 1 stays at 6 HP, and no skill counts as used this round.
		Assert.Equal(6, game.Data.Players[1].HP);
		Assert.False(game.Data.WasSkillUsedInThisRound);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void ADuelTextNamesNoMissingCardWhenASlotFacesAnEmptyOne()
	{
		GameManager game = StartFirstBookMission();
		GameGui gui = GameGui.Instance;
		var shown = new List<string>();
		// The player only ends its rounds: the opponent's cards face empty slots in the battle.
		for (int i = 0; i < 3000 && game.Data.TurnCounter == 0; i++)
		{
			Engine.Frame();
			shown.Add(gui.TalkingHead.text);
			if (gui.YourTurnMessage.Text.text == "Your turn")
				Tap(gui.EndTurnButton.gameObject);
		}
		// The battle's animations.
		for (int i = 0; i < 150; i++)
		{
			Engine.Frame();
			shown.Add(gui.TalkingHead.text);
		}

		Assert.Equal(1, game.Data.TurnCounter);
		// No text shown during the battle keeps a '$' placeholder.
		Assert.DoesNotContain(shown, text => text.Contains('$'));
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void TheSecondMissionsInitialStateAndInitActionLetTheComputerPutFirst()
	{
		StartLoggedIn();
		GameScene.Instance.StartGame(FUF.CreateFUFMission(1), false, true);
		GameManager game = GameScene.Instance.Game;
		// The mission's initial state sets HP 10 and 8 and puts the multiplier on Player2_Slot2.
		Assert.Equal(new[] { 10, 8 }, new[] { game.Data.Players[0].HP, game.Data.Players[1].HP });
		Assert.Equal(SlotID.Player2_Slot2, game.Data.Multiplier.Position);
		// Player 1's first slot is empty before any frame runs.
		Assert.Equal(-1, game.Data.Players[1].GameSlots[0].TopCard);

		Engine.Frames(60);

		Assert.Empty(Engine.Exceptions);
		// After 60 frames the computer has put and the player has not.
		Assert.Contains(game.Data.Players[1].GameSlots, slot => slot.TopCard >= 0);
		Assert.DoesNotContain(game.Data.Players[0].GameSlots, slot => slot.TopCard >= 0);
	}

	/// <summary>
	/// Calls onPut for each of player 0's CARD_PUT_DONE messages.
	/// </summary>
	private class PutCounter : GameComponent
	{
		private readonly ActionDelegate onPut;

		public PutCounter(ActionDelegate onPut)
		{
			this.onPut = onPut;
		}

		public override void OnGameMessage(GameManager game, GameMessage msg)
		{
			if (msg.Type == GameMessageType.CARD_PUT_DONE && msg.Player == 0)
				onPut();
		}
	}

	/// <summary>
	/// Adds each OnGameFinished result to the list owned by the test.
	/// </summary>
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
