/*
 * Turns a card placement or a skill activation into an ordered list of GameMessage objects that
 * describe state changes and the animations that show them; the code here only builds messages and
 * reads game.Data, apart from saving auto-chosen skill parameters and setting the shared
 * GameLogic.IsGameOver field. ProcessCard handles a placement: it runs trap checks, fires the
 * card's instant skill and adds the closing put and game-over messages. ProcessSkill wraps
 * ProcessSkillLogic, which either returns a choice request or error from CheckNeedParameters or
 * runs SkillLogic. SkillLogic picks one branch by the skill's runtime type, builds state messages
 * plus a parallel list of their done forms, then lets GenerateSkillAnimations reorder the list and
 * derive animation blocks before the done forms are appended last. Players are indexed 0 and 1, so
 * (p + 1) % 2 always gives the other player.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;

/// <summary>
/// Stateless static rules helper; every method takes the GameManager and returns or extends a
/// message list, and the only shared mutable value it writes is GameLogic.IsGameOver, which holds
/// the winning player index once a hit is lethal, or 2 when a second lethal hit lands after a
/// result was already recorded.
/// </summary>
public class GameLogicEffect
{
	/// <summary>
	/// Builds the full message sequence for one card put by player into slot; the caller plays the
	/// list back in order, and CARD_PUT_DONE marks where the put itself ends.
	/// </summary>
	public static List<GameMessage> ProcessCard(GameManager game, int player, SlotID slot, int cardId)
	{
		List<GameMessage> messages = new List<GameMessage>();
		// The put animation goes first so every trap hit, skill effect and glow below plays after
		// the card is seen landing.
		GameLogic.AddAnimations(new GameMessage(GameMessageType.ANIM_CARD_PUT,
			new object[] { GameMessageParameter.CardId, cardId, GameMessageParameter.User, player, GameMessageParameter.SlotId, (int)slot }), ref messages);

		// Runs before the scroll test, so a trap facing the slot fires for every placement, and
		// any lethal trap hit is already in GameLogic.IsGameOver by the time the game-over check
		// at the end reads it.
		CheckTrap(game, player, slot, cardId, ref messages);

		// Scroll placements stop here: no instant skill, no multiplier glow and no GAME_OVER
		// message are produced for them in this method.
		if (GameHelper.IsScrollSlot(slot))
		{
			messages.Add(new GameMessage(GameMessageType.CARD_PUT_DONE));
			return messages;
		}

		// Only the instant skill fires automatically on placement; ProcessSkill also prepends
		// BEFORE_SKILL and adds a no-target alert when needed, and its result is appended after
		// the trap messages.
		Skill instantSkill = game.Data.GetCardDataForLocalId(cardId).GetInstantSkill();
		if (instantSkill != null)
			messages.AddRange(ProcessSkill(game, cardId, instantSkill.Id));

		// The glow needs a card already lying in the opposite slot, meaning this placement
		// completes a facing pair, and the multiplier sitting on either slot of that pair with a
		// value other than 1.
		SlotID targetSlot = GameHelper.GetOppositeSlot(slot);
		int p, s;
		// GetTableSlotInfo splits the opposite SlotID into a player index p and a slot index s so
		// the opposite slot's TopCard can be read; -1 there means the slot is empty.
		GameHelper.GetTableSlotInfo(targetSlot, out p, out s);
		if (game.Data.Players[p].GameSlots[s].TopCard != -1)
			if (game.Data.Multiplier.Position == slot || game.Data.Multiplier.Position == targetSlot)
				if (game.Data.Multiplier.Value != 1)
				{
					// Animation messages are bracketed by ANIM_BLOCK_BEGIN and ANIM_BLOCK_END
					// throughout this class so the player treats the enclosed animations as one
					// group.
					messages.Add(new GameMessage(GameMessageType.ANIM_BLOCK_BEGIN));
					messages.Add(new GameMessage(GameMessageType.ANIM_MULTIPLIER_GLOW));
					messages.Add(new GameMessage(GameMessageType.ANIM_BLOCK_END));
				}

		messages.Add(new GameMessage(GameMessageType.CARD_PUT_DONE));

		// Any negative value means no result yet; 0, 1 or 2 was set by a trap or skill above and
		// is passed on unchanged as the User of GAME_OVER.
		if (GameLogic.IsGameOver >= 0)
			messages.Add(new GameMessage(GameMessageType.GAME_OVER, new object[] { GameMessageParameter.User, GameLogic.IsGameOver }));

		return messages;
	}

	/// <summary>
	/// Public entry for firing one skill of a card; it adds the user-facing framing around the raw
	/// result of ProcessSkillLogic. alertId starts at a default text id that any branch may
	/// overwrite with a more specific one.
	/// </summary>
	public static List<GameMessage> ProcessSkill(GameManager game, int cardId, int skillId)
	{
		int alertId = 537;
		List<GameMessage> messages = ProcessSkillLogic(game, cardId, skillId, ref alertId);

		// Two failure shapes share one alert path: an empty result from a skill that is not
		// Instant, or a result whose first message is the ERROR_INFO_MESSAGE produced by
		// CheckNeedParameters when the skill range is empty. Either way the text id in alertId is
		// shown to the device player.
		if ((messages.Count == 0 && SkillsInterface.GetSkillById(skillId).Activation != ParameterActivation.Instant) || (messages.Count > 0 && messages[0].Type == GameMessageType.ERROR_INFO_MESSAGE))
		{
			// Failure messages are appended after the existing list, so an ERROR_INFO_MESSAGE
			// stays at index 0 and is followed by the no-target notice and the alert animation.
			messages.Add(new GameMessage(GameMessageType.SKILL_ACTIVATION_NO_VALID_TARGETS,
				new object[] { GameMessageParameter.CardId, cardId, GameMessageParameter.SkillId, skillId }));
			messages.Add(new GameMessage(GameMessageType.ANIM_BLOCK_BEGIN));
			messages.Add(new GameMessage(GameMessageType.ANIM_SHOW_ALLERT, new object[] { GameMessageParameter.TextId, alertId , GameMessageParameter.User, game.Options.DevicePlayer }));
			messages.Add(new GameMessage(GameMessageType.ANIM_BLOCK_END));
		}
		else if (messages.Find(msg => msg.IsRequest) == null)
			messages.Insert(0, new GameMessage(GameMessageType.BEFORE_SKILL, new object[] { GameMessageParameter.CardId, cardId, GameMessageParameter.SkillId, skillId }));

		return messages;
	}

	/// <summary>
	/// Gatekeeper between parameter collection and execution: while the skill still needs a choice,
	/// the list holds exactly one request or error message and SkillLogic is not called at all.
	/// </summary>
	public static List<GameMessage> ProcessSkillLogic(GameManager game, int cardId, int skillId, ref int alertId)
	{
		List<GameMessage> messages = new List<GameMessage>();

		GameMessage msg = CheckNeedParameters(game, cardId, skillId, ref alertId);

		if (msg != null)
		{
			messages.Add(msg);
			return messages;
		}

		return SkillLogic(game, cardId, skillId, ref alertId);
	}

	private static List<GameMessage> SkillLogic(GameManager game, int cardId, int skillId, ref int alertId)
	{
		List<GameMessage> messages = new List<GameMessage>();
		List<GameMessage> doneMessages = new List<GameMessage>();
		// self is the CardData of the acting card; several branches read its Element, Value and
		// Skills as they are before any message here is applied.
		CardData self = game.Data.GetCardDataForLocalId(cardId);
		Skill skill = self.GetSkill(skillId);

		#region Chameleon
		if (skill is ChameleonSkill)
		{
			ChameleonSkill sSkill = (ChameleonSkill)skill;
			CardElement newColor;
			// Without a player choice the card copies the element of the single card in the
			// skill's range; zero or several candidates count as failure and return with the
			// skill's own alert.
			if (sSkill.Choose == ParameterChoose.False)
			{
				List<int> targets = sSkill.GetSkillRange(game, cardId);
				if (targets.Count == 1)
					newColor = game.Data.GetCardDataForLocalId(targets[0]).Element;
				else
				{
					alertId = sSkill.GetAlertId(game, cardId);
					return messages;
				}
			}
			else
				newColor = game.Data.GetCardDataForLocalId(sSkill.Choices[0]).Element;

			// CHANGE_ELEMENT always carries parallel arrays: Cards[i] receives Element[i]. Here
			// both arrays have one entry, the acting card and the copied color.
			GameMessage m = new GameMessage(GameMessageType.CHANGE_ELEMENT,
				new object[] { GameMessageParameter.Cards, new int[] { cardId }, GameMessageParameter.Element, new int[] { (int)newColor } });
			messages.Add(m);
			doneMessages.Add(m.ToDoneMessage());
		}
		#endregion

		#region Discolor
		if (skill is DiscolorSkill)
		{
			DiscolorSkill sSkill = (DiscolorSkill)skill;

			List<int> targets = new List<int>(), colors = new List<int>();
			// The chosen card is set to element 0, and the acting card joins it with 0 as well
			// when TurnAsh is on; element 0 is the value every turn-to-ash step in this class
			// writes.
			targets.Add(sSkill.Choices[0]);
			colors.Add(0);

			if (targets.Count == 0)
			{
				alertId = sSkill.GetAlertId(game, skillId);
				return messages;
			}

			if (sSkill.TurnAsh == ParameterTurnToAsh.True)
			{
				targets.Add(cardId);
				colors.Add(0);
			}

			GameMessage m = new GameMessage(GameMessageType.CHANGE_ELEMENT,
				new object[] { GameMessageParameter.Cards, targets.ToArray(), GameMessageParameter.Element, colors.ToArray() });
			messages.Add(m);
			doneMessages.Add(m.ToDoneMessage());
		}
		#endregion

		#region Hide
		if (skill is HideSkill)
		{
			HideSkill sSkill = (HideSkill)skill;

			List<int> targets = new List<int>(), values = new List<int>();
			// Without a choice every card in the skill range is hidden; with one only Choices[0].
			// Each target gets the same sSkill.Value, giving a Value array as long as Cards.
			if (sSkill.Choose == ParameterChoose.False)
			{
				List<int> targetList = sSkill.GetSkillRange(game, cardId);
				for (int i = 0; i < targetList.Count; i++)
					targets.Add(targetList[i]);
			}
			else
				targets.Add(sSkill.Choices[0]);

			for (int i = 0; i < targets.Count; i++)
				values.Add(sSkill.Value);

			if (targets.Count > 0)
			{
				GameMessage m = new GameMessage(GameMessageType.HIDE_CARDS,
					new object[] { GameMessageParameter.Cards, targets.ToArray(), GameMessageParameter.Value, values.ToArray() });
				messages.Add(m);
				doneMessages.Add(m.ToDoneMessage());
			}
			else
				alertId = sSkill.GetAlertId(game, cardId);
		}
		#endregion

		#region Enchant
		if (skill is EnchantSkill)
		{
			EnchantSkill sSkill = (EnchantSkill)skill;

			List<int> targets = new List<int>(), colors = new List<int>(), skills = new List<int>();
			// Every target is given the skill's Element, with a matching entry in colors at the
			// same index.
			if (sSkill.Choose == ParameterChoose.False)
			{
				List<int> targetList = sSkill.GetSkillRange(game, cardId);
				for (int i = 0; i < targetList.Count; i++)
				{
					targets.Add(targetList[i]);
					colors.Add((int)sSkill.Element);
					skills.Add(skillId);
				}
			}
			else
			{
				targets.Add(sSkill.Choices[0]);
				colors.Add((int)sSkill.Element);
				skills.Add(skillId);
			}

            if (targets.Count <= 0)
			{
				alertId = sSkill.GetAlertId(game, cardId);
				return messages;
			}

			// With TurnAsh the acting card is appended last with element 0, so the same
			// CHANGE_ELEMENT both enchants the targets and ashes the caster.
			if (sSkill.TurnAsh == ParameterTurnToAsh.True)
			{
				targets.Add(cardId);
				colors.Add(0);
				skills.Add(-1);
			}

			messages.Add(new GameMessage(GameMessageType.ANIM_BLOCK_BEGIN, new object[] { }));
			// The special-step animation gets the same card and color arrays as the CHANGE_ELEMENT
			// below, so the effect plays on exactly the cards that change.
			messages.Add(new GameMessage(GameMessageType.ANIM_SPECIAL_STEP,
				new object[] { GameMessageParameter.Cards, targets.ToArray(), GameMessageParameter.SkillId, skillId, GameMessageParameter.Element, colors.ToArray() }));
			messages.Add(new GameMessage(GameMessageType.ANIM_BLOCK_END, new object[] { }));

			GameMessage m = new GameMessage(GameMessageType.CHANGE_ELEMENT,
				new object[] { GameMessageParameter.Cards, targets.ToArray(), GameMessageParameter.Element, colors.ToArray() });
			messages.Add(m);
			doneMessages.Add(m.ToDoneMessage());
        }
		#endregion

		#region ChangeValue
		if (skill is ChangeValueSkill)
		{
			ChangeValueSkill sSkill = (ChangeValueSkill)skill;

			List<int> targets = new List<int>(), values = new List<int>(), valuesOld = new List<int>();
			// New value is the card's current Value plus sSkill.Value, floored at 0: a card of 3
			// hit by -5 gives max(-2, 0) = 0, and OldValue records the 3 for the animation.
			if (sSkill.Choose == ParameterChoose.False)
			{
				List<int> targetList = sSkill.GetSkillRange(game, cardId);
				for (int i = 0; i < targetList.Count; i++)
				{
					targets.Add(targetList[i]);
					values.Add(Mathf.Max(game.Data.GetCardDataForLocalId(targetList[i]).Value + sSkill.Value, 0));
					valuesOld.Add(game.Data.GetCardDataForLocalId(targetList[i]).Value);
				}
			}
			else
			{
				targets.Add(sSkill.Choices[0]);
				values.Add(Mathf.Max(game.Data.GetCardDataForLocalId(sSkill.Choices[0]).Value + sSkill.Value, 0));
				valuesOld.Add(game.Data.GetCardDataForLocalId(sSkill.Choices[0]).Value);
			}

			if (targets.Count > 0)
			{
				GameMessage m = new GameMessage(GameMessageType.CHANGE_VALUE,
				new object[] { GameMessageParameter.Cards, targets.ToArray(), GameMessageParameter.Value, values.ToArray(), GameMessageParameter.OldValue, valuesOld.ToArray() });
				messages.Add(m);
				doneMessages.Add(m.ToDoneMessage());
			}
			else
				alertId = sSkill.GetAlertId(game, cardId);
		}
		#endregion

		#region Winner
		if (skill is WinnerSkill)
		{
			WinnerSkill sSkill = (WinnerSkill)skill;
			// GetOppositeCard returns -1 when the facing slot is empty; the code relies on
			// GetCardDataForLocalId giving null for that id, which sends the branch to the
			// empty-slot alert.
			CardData opposedCard = game.Data.GetCardDataForLocalId(GameHelper.GetOppositeCard(game, cardId));

			if (opposedCard != null)
			{
				// Wins only with the same element and a strictly higher value; equal values fail.
				// On a win the opposite card is set to element 0 after a comparison animation
				// marking this card as the winner.
				if (self.Element == opposedCard.Element && self.Value > opposedCard.Value)
				{
					messages.Add(new GameMessage(GameMessageType.ANIM_BLOCK_BEGIN, new object[] { }));
					messages.Add(new GameMessage(GameMessageType.ANIM_RISK_COMPARISON,
						new object[] { GameMessageParameter.Cards, new int[] { cardId, GameHelper.GetOppositeCard(game, cardId) }, GameMessageParameter.Win, new int[] { 1, 0 } }));
					messages.Add(new GameMessage(GameMessageType.ANIM_BLOCK_END, new object[] { }));

					GameMessage m = new GameMessage(GameMessageType.CHANGE_ELEMENT,
						new object[] { GameMessageParameter.Cards, new int[] { GameHelper.GetOppositeCard(game, cardId) }, GameMessageParameter.Element, new int[] { 0 } });
					messages.Add(m);
					doneMessages.Add(m.ToDoneMessage());
				}
				else
				{
					// Two failure texts: one when the elements differ, another when they match but
					// this card's value is not higher.
					if (self.Element != opposedCard.Element)
						alertId = 551;
                    else
						alertId = 525;
				}
            }
			else
				alertId = 524;
		}
		#endregion

		#region Killer
		if (skill is KillerSkill)
		{
			KillerSkill sSkill = (KillerSkill)skill;
			CardData opposedCard = game.Data.GetCardDataForLocalId(GameHelper.GetOppositeCard(game, cardId));

			if (opposedCard != null)
			{
				// Reads as (Off or (Bigger and opposed > Value)) or (Smaller and opposed < Value).
				// With Bigger and Value 5, an opposed card of 7 is hit and one of 5 is not, since
				// the test is strict.
				if ((sSkill.Comparison == ParameterComparison.Off || sSkill.Comparison == ParameterComparison.Bigger && opposedCard.Value > sSkill.Value) || sSkill.Comparison == ParameterComparison.Smaller && opposedCard.Value < sSkill.Value)
				{
					// The comparison animation is shown only when a threshold was actually tested;
					// an unconditional kill goes straight to the special step.
					if (sSkill.Comparison != ParameterComparison.Off)
					{
						messages.Add(new GameMessage(GameMessageType.ANIM_BLOCK_BEGIN, new object[] { }));
						messages.Add(new GameMessage(GameMessageType.ANIM_RISK_COMPARISON,
							new object[] { GameMessageParameter.Cards, new int[] { GameHelper.GetOppositeCard(game, cardId) }, GameMessageParameter.Win, new int[] { 1 } }));
						messages.Add(new GameMessage(GameMessageType.ANIM_BLOCK_END, new object[] { }));
					}

					messages.Add(new GameMessage(GameMessageType.ANIM_BLOCK_BEGIN, new object[] { }));
					messages.Add(new GameMessage(GameMessageType.ANIM_SPECIAL_STEP,
						new object[] { GameMessageParameter.Cards, new int[] { GameHelper.GetOppositeCard(game, cardId) }, GameMessageParameter.SkillId, skillId }));
					messages.Add(new GameMessage(GameMessageType.ANIM_BLOCK_END, new object[] { }));

					GameMessage m = new GameMessage(GameMessageType.CHANGE_ELEMENT,
						new object[] { GameMessageParameter.Cards, new int[] { GameHelper.GetOppositeCard(game, cardId) }, GameMessageParameter.Element, new int[] { 0 } });
					messages.Add(m);
					doneMessages.Add(m.ToDoneMessage());
				}
				else
				{
                    // Two separate ifs rather than else-if; with Off the success branch always
                    // runs, so only Bigger or Smaller can reach here.
                    if (sSkill.Comparison == ParameterComparison.Bigger)
						alertId = 546;
					if (sSkill.Comparison == ParameterComparison.Smaller)
						alertId = 545;
				}
			}
			else
				alertId = 524;
		}
		#endregion

		#region Collaborate
		if (skill is CollaborateSkill)
		{
			CollaborateSkill sSkill = (CollaborateSkill)skill;
			// Damage scales with the size of the skill range: 3 cards in range with Value 2 gives
			// 6. opp is the other player from the one whose table position holds this card.
			List<int> cards = sSkill.GetSkillRange(game, cardId);
			int value = cards.Count * sSkill.Value;
			int opp = (GameHelper.GetPlayer(game.Data.GetCardPosition(cardId)) + 1) % 2;

			if (value > 0)
			{
				// Lethal when the opponent's HP is at or below the damage; Power is capped at
				// remaining HP, so 6 damage against 5 HP sends 5, and the card owner is recorded
				// as winner.
				if (game.Data.Players[opp].HP <= value)
				{
					GameMessage m = new GameMessage(GameMessageType.HIT_FROM_SKILL,
						new object[] { GameMessageParameter.User, opp, GameMessageParameter.Power, Mathf.Min(value, game.Data.Players[opp].HP) });
					messages.Add(m);
					doneMessages.Add(m.ToDoneMessage());
					GameLogic.IsGameOver = GameHelper.GetPlayer(game.Data.GetCardPosition(cardId));
				}
				else
				{
					GameMessage m = new GameMessage(GameMessageType.HIT_FROM_SKILL,
						new object[] { GameMessageParameter.User, opp, GameMessageParameter.Power, value });
					messages.Add(m);
					doneMessages.Add(m.ToDoneMessage());
				}

				messages.Add(new GameMessage(GameMessageType.ANIM_BLOCK_BEGIN, new object[] { }));
				messages.Add(new GameMessage(GameMessageType.ANIM_SPECIAL_STEP,
					new object[] { GameMessageParameter.User, opp, GameMessageParameter.Cards, cards.ToArray(), GameMessageParameter.SkillId, skillId }));
				messages.Add(new GameMessage(GameMessageType.ANIM_BLOCK_END, new object[] { }));

				messages.Add(new GameMessage(GameMessageType.ANIM_BLOCK_BEGIN, new object[] { }));
				messages.Add(new GameMessage(GameMessageType.ANIM_HIT_FROM_SKILL,
					new object[] { GameMessageParameter.User, opp, GameMessageParameter.Power, value, GameMessageParameter.CardId, cardId, GameMessageParameter.SkillId, skillId,
						GameMessageParameter.Time, game.Data.Players[opp].HP <= value ? 13 : 1 }));
				messages.Add(new GameMessage(GameMessageType.ANIM_BLOCK_END, new object[] { }));
			}
			else if (value < 0)
			{
				GameMessage m = new GameMessage(GameMessageType.HEAL_PLAYER,
					new object[] { GameMessageParameter.User, (opp + 1) % 2, GameMessageParameter.Power, -value, GameMessageParameter.CardId, cardId, GameMessageParameter.SkillId, skillId});
				messages.Add(m);
				doneMessages.Add(m.ToDoneMessage());
			}
			else
				alertId = sSkill.GetAlertId(game, cardId);
		}
		#endregion

		#region Jump
		if (skill is JumpSkill)
		{
			JumpSkill sSkill = (JumpSkill)skill;

			int card = -1;
			int target = -1;
			// Without a choice the acting card itself moves to the slot in Choices[0]; with a
			// choice Choices[0] is the card and Choices[1] the destination slot. A negative entry
			// means a choice is missing.
			if (sSkill.Choose == ParameterChoose.False)
			{
				card = cardId;
				target = sSkill.Choices[0];
			}
			else
			{
				card = sSkill.Choices[0];
				target = sSkill.Choices[1];
			}

			if (card >= 0 && target >= 0)
			{
				GameMessage m = new GameMessage(GameMessageType.MOVE_CARD, new object[] { GameMessageParameter.CardId, card, GameMessageParameter.SlotId, target });
				messages.Add(m);
				doneMessages.Add(m.ToDoneMessage());
			}
			else
				alertId = sSkill.GetAlertId(game, cardId);
		}
		#endregion

		#region Switch
		if (skill is SwitchSkill)
		{
			SwitchSkill sSkill = (SwitchSkill)skill;

			int target;
			if (sSkill.Choose == ParameterChoose.False)
			{
				List<int> targetList = sSkill.GetSkillRange(game, cardId);
				// Auto mode needs exactly one candidate; with several it does not guess and
				// reports the alert instead.
				if (targetList.Count == 1)
					target = targetList[0];
				else
				{
					alertId = sSkill.GetAlertId(game, cardId);
					return messages;
				}
			}
			else
				target = sSkill.Choices[0];

			// SWITCH_CARDS uses one-element arrays for both sides, the same shape
			// GenerateSkillAnimations reads back for ANIM_SWITCH_CARDS.
			GameMessage m = new GameMessage(GameMessageType.SWITCH_CARDS,
				new object[] { GameMessageParameter.CardId0, new int[] { cardId }, GameMessageParameter.CardId1, new int[] { target } });
			messages.Add(m);
			doneMessages.Add(m.ToDoneMessage());

			// Switching with an enemy card also sets this card's value to 2; the Offset parameter
			// makes GenerateSkillAnimations defer its ANIM_CHANGE_VALUE into the last animation
			// block.
			if (sSkill.Owner == ParameterOwner.Enemy)
			{
				GameMessage m1 = new GameMessage(GameMessageType.CHANGE_VALUE,
					new object[] { GameMessageParameter.Cards, new int[] { cardId }, GameMessageParameter.Value, new int[] { 2 }, GameMessageParameter.OldValue, new int[] { self.Value }, GameMessageParameter.Offset, 1 });
				messages.Add(m1);
				doneMessages.Add(m1.ToDoneMessage());
            }
		}
		#endregion

		#region Exchange
		if (skill is ExchangeSkill)
		{
			ExchangeSkill sSkill = (ExchangeSkill)skill;
			int target = -1;

			// The swapped card is this card for Player and otherwise the opposite card; the
			// replacement comes from the stack of whoever owns that card, chosen by the game's
			// random source over indices 0 to Count - 1.
			if (sSkill.Owner == ParameterOwner.Player)
				target = cardId;
			else
				target = GameHelper.GetOppositeCard(game, cardId);

			if (target < 0)
			{
				// The alert is computed as if the skill targeted the enemy card in the facing
				// position, matching the missing opposite card.
				alertId = GameLogicHelper.GetAlertId(game, cardId, ParameterScope.This, ParameterOwner.Enemy, ParameterElement.Off, ParameterChoose.False);
				return messages;
			}

			int opp = GameHelper.GetPlayer(game.Data.GetCardPosition(target));

			if (game.Data.Players[opp].CardsStack.Count > 0)
			{
				int exchangeTarget = game.Data.Players[opp].CardsStack[TequilaRandom.Main.Range<int>(0, game.Data.Players[opp].CardsStack.Count - 1)];
				GameMessage m = new GameMessage(GameMessageType.EXCHANGE_CARDS,
					new object[] { GameMessageParameter.CardId0, new int[] { target }, GameMessageParameter.CardId1, new int[] { exchangeTarget } });
				messages.Add(m);
				doneMessages.Add(m.ToDoneMessage());
			}
			else
			{
				// Separate texts for an empty stack on this card's own side and on the opponent's
				// side.
				if (sSkill.Owner == ParameterOwner.Player)
					alertId = 557;
				else
					alertId = 558;
				return messages;
			}
		}
		#endregion

		#region SlotValue
		if (skill is SlotValueSkill)
		{
			SlotValueSkill sSkill = (SlotValueSkill)skill;

			// Here GetSkillRange yields slot ids, not card ids; each slot gets sSkill.Value. An
			// empty range produces no message and no alert change.
			List<int> targets = sSkill.GetSkillRange(game, cardId);
			List<int> values = new List<int>();

			for (int i = 0; i < targets.Count; i++)
				values.Add(sSkill.Value);

			if (targets.Count > 0)
			{
				GameMessage m = new GameMessage(GameMessageType.CHANGE_SLOT_VALUE,
				new object[] { GameMessageParameter.SlotId, targets.ToArray(), GameMessageParameter.Value, values.ToArray() });
				messages.Add(m);
				doneMessages.Add(m.ToDoneMessage());
			}
		}
		#endregion

		#region Purge
		if (skill is PurgeSkill)
		{
			PurgeSkill sSkill = (PurgeSkill)skill;
			List<int> targets = sSkill.GetSkillRange(game, cardId);

			// A manual choice replaces the computed range: Owner Player keeps only the chosen
			// slot, Owner Enemy only its opposite, and any other owner keeps both.
			if (sSkill.Choose == ParameterChoose.True)
			{
				targets.Clear();
				int target = sSkill.Choices[0];
				if (sSkill.Owner != ParameterOwner.Enemy) targets.Add(target);
				if (sSkill.Owner != ParameterOwner.Player) targets.Add((int)GameHelper.GetOppositeSlot((SlotID)target));
			}

			// Empty slots are collected first and removed afterwards so the list is not changed
			// while being indexed; a slot counts as empty when its Cards list has nothing in it.
			List<int> empty = new List<int>();
            for (int i = 0; i < targets.Count; i++)
			{
				int opp = GameHelper.GetPlayer((SlotID)targets[i]);
                if (game.Data.Players[opp].GetGameSlot((SlotID)targets[i]).Cards.Count <= 0) empty.Add(targets[i]);
            }

            for (int i = 0; i < empty.Count; i++)
                targets.Remove(empty[i]);

            if (targets.Count > 0)
			{
				GameMessage m = new GameMessage(GameMessageType.CLEAR_PLEDGE,
				new object[] { GameMessageParameter.SlotId, targets.ToArray() });
				messages.Add(m);
				doneMessages.Add(m.ToDoneMessage());
			}
			else
				alertId = sSkill.GetAlertId(game, cardId);
        }
		#endregion

		#region ChangeHpSkill
		if (skill is ChangeHpSkill)
		{
			ChangeHpSkill sSkill = (ChangeHpSkill)skill;
			// Only Result All does anything; positive Value damages the opponent, negative heals
			// the owner by the absolute value, and 0 emits nothing and leaves alertId unchanged.
			int value = sSkill.Value;
			int opp = (GameHelper.GetPlayer(game.Data.GetCardPosition(cardId)) + 1) % 2;
			if (sSkill.Result == ParameterResult.All)
			{
				if (value > 0)
				{
					// Same lethal rule as elsewhere: HP at or below the damage caps Power at the
					// HP and records the card owner as winner.
					if (game.Data.Players[opp].HP <= value)
					{
						GameMessage m = new GameMessage(GameMessageType.HIT_FROM_SKILL,
							new object[] { GameMessageParameter.User, opp, GameMessageParameter.Power, Mathf.Min(value, game.Data.Players[opp].HP) });
						messages.Add(m);
						doneMessages.Add(m.ToDoneMessage());
						GameLogic.IsGameOver = GameHelper.GetPlayer(game.Data.GetCardPosition(cardId));
					}
					else
					{
						GameMessage m = new GameMessage(GameMessageType.HIT_FROM_SKILL,
							new object[] { GameMessageParameter.User, opp, GameMessageParameter.Power, value });
						messages.Add(m);
						doneMessages.Add(m.ToDoneMessage());
					}
					messages.Add(new GameMessage(GameMessageType.ANIM_BLOCK_BEGIN, new object[] { }));
					messages.Add(new GameMessage(GameMessageType.ANIM_HIT_FROM_SKILL,
						new object[] { GameMessageParameter.User, opp, GameMessageParameter.Power, value, GameMessageParameter.CardId, cardId, GameMessageParameter.SkillId, skillId,
						 GameMessageParameter.Time, game.Data.Players[opp].HP <= value ? 15 : 1}));
					messages.Add(new GameMessage(GameMessageType.ANIM_BLOCK_END, new object[] { }));
				}
				else if (value < 0)
				{
					GameMessage m = new GameMessage(GameMessageType.HEAL_PLAYER,
						new object[] { GameMessageParameter.User, (opp + 1) % 2, GameMessageParameter.Power, -value, GameMessageParameter.CardId, cardId, GameMessageParameter.SkillId, skillId});
					messages.Add(m);
					doneMessages.Add(m.ToDoneMessage());
				}
            }
		}
		#endregion

		#region ExchangeHand
		if (skill is ExchangeHandSkill)
		{
			ExchangeHandSkill sSkill = (ExchangeHandSkill)skill;
			List<int> targets = new List<int>(), targets1 = new List<int>();
			int p = GameHelper.GetPlayer(game.Data.GetCardPosition(cardId));
			if (sSkill.Choose == ParameterChoose.False)
			{
				// In auto mode Owner Enemy requires both hands to have equal size and then takes
				// the whole own hand; Owner Player requires the own stack to hold at least as many
				// cards as the hand. A failed test sets the matching alert on every pass of the
				// loop.
				if (sSkill.Owner != ParameterOwner.All)
				{
					for (int i = 0; i < game.Data.Players[p].CardsHand.Count; i++)
					{
						if (sSkill.Owner == ParameterOwner.Enemy && game.Data.Players[(p + 1) % 2].CardsHand.Count == game.Data.Players[p].CardsHand.Count)
							targets.Add(game.Data.Players[p].CardsHand[i]);
						else if (sSkill.Owner == ParameterOwner.Enemy)
							alertId = 543;

						if (sSkill.Owner == ParameterOwner.Player && game.Data.Players[p].CardsStack.Count >= game.Data.Players[p].CardsHand.Count)
							targets.Add(game.Data.Players[p].CardsHand[i]);
						else if (sSkill.Owner == ParameterOwner.Player)
							alertId = 557;
					}
                    
					// An empty hand skips the loop entirely and falls back to the skill's own
					// alert.
					if (game.Data.Players[p].CardsHand.Count == 0)
						alertId = sSkill.GetAlertId(game, cardId);
                }
			}
			else if ((sSkill.Owner == ParameterOwner.Enemy ? game.Data.Players[(p + 1) % 2].CardsHand.Count : game.Data.Players[p].CardsStack.Count) > 0)
                targets.Add(sSkill.Choices[0]);
			else
				alertId = sSkill.GetAlertId(game, cardId);

			// targets1 pairs by index with targets: for Enemy it takes the opponent's hand cards,
			// otherwise the first cards of the own stack. With 3 hand cards, stack entries 0, 1
			// and 2 are the partners.
			if (sSkill.Owner == ParameterOwner.Enemy)
			{
				for (int i = 0; i < targets.Count; i++)
				{
					targets1.Add(game.Data.Players[(p + 1) % 2].CardsHand[i]);
				}
			}
			else
			{
				for (int i = 0; i < targets.Count; i++)
				{
					targets1.Add(game.Data.Players[p].CardsStack[i]);
				}
			}

			// Nothing selected ends the branch with an empty list, which includes Owner All in
			// auto mode since that case never fills targets.
			if (targets.Count <= 0) return messages;
			// Only an automatic enemy swap uses the enemy-exchange message; a manual choice or an
			// own-stack swap uses EXCHANGE_CARDS, which GenerateSkillAnimations animates in the
			// deferred block.
			if (sSkill.Owner == ParameterOwner.Enemy && sSkill.Choose == ParameterChoose.False)
			{
				GameMessage m = new GameMessage(GameMessageType.EXCHANGE_CARDS_WITH_ENEMY,
					new object[] { GameMessageParameter.CardId0, targets.ToArray(), GameMessageParameter.CardId1, targets1.ToArray() });
				messages.Add(m);
				doneMessages.Add(m.ToDoneMessage());
			}
			else
			{
				GameMessage m = new GameMessage(GameMessageType.EXCHANGE_CARDS,
				new object[] { GameMessageParameter.CardId0, targets.ToArray(), GameMessageParameter.CardId1, targets1.ToArray() });
				messages.Add(m);
				doneMessages.Add(m.ToDoneMessage());
			}
		}
		#endregion

		#region DisableSkill
		if (skill is DisableSkill)
		{
			DisableSkill sSkill = (DisableSkill)skill;
			List<int> targets = new List<int>();
			// A single saved choice targets that card alone; otherwise the whole skill range is
			// used.
			if (sSkill.Choices.Length == 1)
				targets.Add(sSkill.Choices[0]);
			else
				targets.AddRange(sSkill.GetSkillRange(game, cardId));

			if (targets.Count <= 0)
			{
				alertId = sSkill.GetAlertId(game, cardId);
				return messages;
			}

			List<int> removedCards = new List<int>(), removedSkill = new List<int>(),
				states = new List<int>(), statesOld = new List<int>();

			for (int i = 0; i < targets.Count; i++)
			{
				CardData tar = game.Data.GetCardDataForLocalId(targets[i]);
				// Random mode picks one eligible skill per target using UnityEngine.Random.Range
				// with an exclusive upper bound, so any index from 0 to destiny.Count - 1; the
				// non-random mode turns off every eligible skill on each target.
				if (sSkill.Random == ParameterRandom.True)
				{
					List<int> destiny = new List<int>();

					// because some skills may be turn offed and we would not choose them...
					for (int j = 0; j < tar.Skills.Count; j++)
					{
						Skill sk = tar.Skills[j];
						// A skill is eligible only when both its Activation and SkillState equal
						// their enum defaults, which leaves skills with other activation kinds or
						// already in another state alone.
						if (sk.Activation == default(ParameterActivation) && sk.SkillState == default(Skill.State))
                            destiny.Add(j);
					}
					// A target with no eligible skill keeps its skills.
					if (destiny.Count == 0)
						continue;
                    int dest = UnityEngine.Random.Range(0, destiny.Count);
					removedSkill.Add(tar.Skills[destiny[dest]].Id);
					removedCards.Add(targets[i]);
					states.Add((int)Skill.State.TurnOff);
					statesOld.Add((int)tar.Skills[destiny[dest]].SkillState);
				}
				else
				{
					for (int j = 0; j < tar.Skills.Count; j++)
					{
						Skill sk = tar.Skills[j];

						// Because some skills may be turn offed and we would not choose them...
						if (sk.Activation == default(ParameterActivation) && sk.SkillState == default(Skill.State))
						{
							removedSkill.Add(sk.Id);
							removedCards.Add(targets[i]);
							states.Add((int)Skill.State.TurnOff);
							statesOld.Add((int)sk.SkillState);
						}
					}
				}
			}
            
			if (removedSkill.Count <= 0)
			{
				alertId = sSkill.GetAlertId(game, cardId);
				return messages;
			}

			// Four arrays run in parallel, one entry per disabled skill; F1 = 0 selects
			// ANIM_DISABLE_SKILLS in GenerateSkillAnimations, and the same message type with F1 =
			// 1 is used by EnableSkill.
			GameMessage m = new GameMessage(GameMessageType.CHANGE_SKILLS_STATE,
				new object[] { GameMessageParameter.CardId, removedCards.ToArray(), GameMessageParameter.SkillId, removedSkill.ToArray(),
						GameMessageParameter.State, states.ToArray(), GameMessageParameter.OldValue, statesOld.ToArray(), GameMessageParameter.F1, 0});
			messages.Add(m);
			doneMessages.Add(m.ToDoneMessage());

			// Self damage hits the owner of the acting card after the skills are disabled; if it
			// is lethal, IsGameOver is set to the other player's index.
			if (sSkill.SelfDamage > 0)
			{
				int selfDmg = GameHelper.GetPlayer(game.Data.GetCardPosition(cardId));
				if (game.Data.Players[selfDmg].HP <= sSkill.SelfDamage)
				{
					GameMessage m1 = new GameMessage(GameMessageType.HIT_FROM_SKILL,
						new object[] { GameMessageParameter.User, selfDmg, GameMessageParameter.Power, Mathf.Min(sSkill.SelfDamage, game.Data.Players[selfDmg].HP) });
					messages.Add(m1);
					doneMessages.Add(m1.ToDoneMessage());
					GameLogic.IsGameOver = (selfDmg + 1) % 2;
				}
				else
				{
					GameMessage m1 = new GameMessage(GameMessageType.HIT_FROM_SKILL,
						new object[] { GameMessageParameter.User, selfDmg, GameMessageParameter.Power, sSkill.SelfDamage });
					messages.Add(m1);
					doneMessages.Add(m1.ToDoneMessage());
				}

				messages.Add(new GameMessage(GameMessageType.ANIM_BLOCK_BEGIN, new object[] { }));
				messages.Add(new GameMessage(GameMessageType.ANIM_HIT_FROM_SKILL,
					new object[] { GameMessageParameter.User, selfDmg, GameMessageParameter.Power, sSkill.SelfDamage, GameMessageParameter.CardId, cardId, GameMessageParameter.SkillId, skillId,
						GameMessageParameter.Time, game.Data.Players[selfDmg].HP <= sSkill.SelfDamage ? 13 : 1}));
				messages.Add(new GameMessage(GameMessageType.ANIM_BLOCK_END, new object[] { }));
			}
        }
		#endregion

		#region SimulateSkill
		if (skill is SimulateSkill)
		{
			SimulateSkill sSkill = (SimulateSkill)skill;

			// Copying needs a facing card that is not a Support card and has exactly one skill;
			// more than one skill or Support share one alert, while a card with no skills gets
			// another.
			int opposedCard = GameHelper.GetOppositeCard(game, cardId);

			if (opposedCard < 0)
			{
				alertId = 524;
				return messages;
			}

			CardData opposedCardData = game.Data.GetCardDataForLocalId(opposedCard);

			if (opposedCardData.Type == ParameterType.Support || opposedCardData.Skills.Count == 0 || opposedCardData.Skills.Count > 1)
			{
				if (opposedCardData.Type == ParameterType.Support || opposedCardData.Skills.Count > 1)
					alertId = 549;
				else
					alertId = 550;
				return messages;
			}

			Skill skillToCopy = opposedCardData.Skills[0];

			// If this card already has that skill id, the alert animation is built right here and
			// returned, so the list is non-empty and the caller treats it as a normal result.
			if (self.Skills.Find(s => s.Id == skillToCopy.Id) != null)
			{
				alertId = 549;

				messages.Add(new GameMessage(GameMessageType.ANIM_BLOCK_BEGIN, new object[] { }));
				messages.Add(new GameMessage(GameMessageType.ANIM_SHOW_ALLERT, new object[] { GameMessageParameter.TextId, alertId, GameMessageParameter.User, game.Options.DevicePlayer }));
				messages.Add(new GameMessage(GameMessageType.ANIM_BLOCK_END, new object[] { }));

				return messages;
			}

			// position ends as the index of the last skill with SIMULATE mechanics, because later
			// matches overwrite earlier ones; with skills [A, SIMULATE, B] it is 1, and 0 when
			// none match.
			int position = 0;
			for (int i = 0; i < self.Skills.Count; i++)
			{
				if (self.Skills[i].MechanicsId == MechanicsId.SIMULATE) position = i;
			}
			GameMessage m = new GameMessage(GameMessageType.COPY_SKILL,
				new object[] { GameMessageParameter.CardId0, cardId, GameMessageParameter.Position, position, GameMessageParameter.CardId1, opposedCard, GameMessageParameter.SkillId, skillToCopy.Id });
			messages.Add(m);
			doneMessages.Add(m.ToDoneMessage());
		}
		#endregion

		#region Injure
		if (skill is InjureSkill)
		{
			InjureSkill sSkill = (InjureSkill)skill;

			// Blocked after round 5. TURN_OFF_ACTIVATION carries the round to block: the
			// opponent's next round, and for the own side the round after that.
			if (game.Data.RoundCounter > 5)
			{
				alertId = 541;
				return messages;
			}

			int opp = (GameHelper.GetPlayer(game.Data.GetCardPosition(cardId)) + 1) % 2;
			int p = GameHelper.GetPlayer(game.Data.GetCardPosition(cardId));

			if (sSkill.Owner != ParameterOwner.Player)
			{
				GameMessage m = new GameMessage(GameMessageType.TURN_OFF_ACTIVATION,
					new object[] { GameMessageParameter.User, opp, GameMessageParameter.Value, game.Data.RoundCounter + 1 });
				messages.Add(m);
				doneMessages.Add(m.ToDoneMessage());
			}
			// The own-side block is only issued while RoundCounter + 2 stays within 6: at round 3
			// the player loses round 5, at round 5 that would be 7 so it is skipped.
			if (sSkill.Owner != ParameterOwner.Enemy && game.Data.RoundCounter + 2 <= 6)
			{
				GameMessage m = new GameMessage(GameMessageType.TURN_OFF_ACTIVATION,
					new object[] { GameMessageParameter.User, p, GameMessageParameter.Value, game.Data.RoundCounter + 2 });
				messages.Add(m);
				doneMessages.Add(m.ToDoneMessage());
			}
			// Reached with no messages only when Owner is Player and the own block was skipped,
			// for example at round 5.
			if (messages.Count == 0)
			{
				alertId = 541;
				return messages;
			}
			if (sSkill.TurnAsh == ParameterTurnToAsh.True)
			{
				GameMessage m = new GameMessage(GameMessageType.CHANGE_ELEMENT,
				new object[] { GameMessageParameter.Cards, new int[] { cardId }, GameMessageParameter.Element, new int[] { 0 } });
				messages.Add(m);
				doneMessages.Add(m.ToDoneMessage());
			}
			if (sSkill.SelfDamage > 0)
			{
				int selfDmg = GameHelper.GetPlayer(game.Data.GetCardPosition(cardId));
				if (game.Data.Players[selfDmg].HP <= sSkill.SelfDamage)
				{
					GameMessage m1 = new GameMessage(GameMessageType.HIT_FROM_SKILL,
						new object[] { GameMessageParameter.User, selfDmg, GameMessageParameter.Power, Mathf.Min(sSkill.SelfDamage, game.Data.Players[selfDmg].HP) });
					messages.Add(m1);
					doneMessages.Add(m1.ToDoneMessage());

					GameLogic.IsGameOver = (selfDmg + 1) % 2;
				}
				else
				{
					GameMessage m1 = new GameMessage(GameMessageType.HIT_FROM_SKILL,
						new object[] { GameMessageParameter.User, selfDmg, GameMessageParameter.Power, sSkill.SelfDamage });
					messages.Add(m1);
					doneMessages.Add(m1.ToDoneMessage());
				}

				messages.Add(new GameMessage(GameMessageType.ANIM_BLOCK_BEGIN, new object[] { }));
				messages.Add(new GameMessage(GameMessageType.ANIM_HIT_FROM_SKILL,
					new object[] { GameMessageParameter.User, selfDmg, GameMessageParameter.Power, sSkill.SelfDamage, GameMessageParameter.CardId, cardId, GameMessageParameter.SkillId, skillId,
						GameMessageParameter.Time, game.Data.Players[selfDmg].HP <= sSkill.SelfDamage ? 13 : 1}));
				messages.Add(new GameMessage(GameMessageType.ANIM_BLOCK_END, new object[] { }));
			}
		}
		#endregion

		#region Advisor
		if (skill is AdvisorSkill)
		{
			AdvisorSkill sSkill = (AdvisorSkill)skill;
			int p = GameHelper.GetPlayer(game.Data.GetCardPosition(cardId));

			// A player may hold at most four additional activations; at four the branch alerts and
			// returns.
			if (game.Data.Players[p].AdditionalActivations.Count < 4)
			{
				GameMessage m = new GameMessage(GameMessageType.ADD_ACTIVATION,
					new object[] { GameMessageParameter.User, p, GameMessageParameter.Element, (int)sSkill.Element, GameMessageParameter.CardId, cardId, GameMessageParameter.SkillId, sSkill.Id });
				messages.Add(m);
				doneMessages.Add(m.ToDoneMessage());
			}
			else
			{
				alertId = 538;
				return messages;
			}
        }
		#endregion

		#region Remove
		if (skill is RemoveSkill)
		{
			RemoveSkill sSkill = (RemoveSkill)skill;
			int opp = (GameHelper.GetPlayer(game.Data.GetCardPosition(cardId)) + 1) % 2;

			// ScrollCard is negative when the opponent has no scroll in play; otherwise that
			// scroll id and this card's id both go into REMOVE_SCROLL.
			if (game.Data.Players[opp].ScrollCard >= 0)
			{
				GameMessage m = new GameMessage(GameMessageType.REMOVE_SCROLL,
					new object[] { GameMessageParameter.User, opp, GameMessageParameter.CardId0, game.Data.Players[opp].ScrollCard, GameMessageParameter.CardId1, cardId, GameMessageParameter.SkillId, skillId });
				messages.Add(m);
				doneMessages.Add(m.ToDoneMessage());
			}
			else
			{
				alertId = 548;
				return messages;
			}
        }
		#endregion

		#region Disguise
		if (skill is DisguiseSkill)
		{
			DisguiseSkill sSkill = (DisguiseSkill)skill;

			// Both picks are required; the acting card is ashed first, then COPY_CARDS copies from
			// Choices[0] to Choices[1].
			if (sSkill.Choices[0] < 0 || sSkill.Choices[1] < 0)
			{
				alertId = sSkill.GetAlertId(game, cardId);
                return messages;
			}

			GameMessage m = new GameMessage(GameMessageType.CHANGE_ELEMENT,
				new object[] { GameMessageParameter.Cards, new int[] { cardId }, GameMessageParameter.Element, new int[] { 0 } });
			messages.Add(m);
			doneMessages.Add(m.ToDoneMessage());

			GameMessage m1 = new GameMessage(GameMessageType.COPY_CARDS, new object[] { GameMessageParameter.CardId0, new int[] { sSkill.Choices[0] }, GameMessageParameter.CardId1, new int[] { sSkill.Choices[1] } });
			messages.Add(m1);
			doneMessages.Add(m1.ToDoneMessage());
		}
		#endregion

		#region Copy
		if (skill is CopySkill)
		{
			CopySkill sSkill = (CopySkill)skill;

			if (sSkill.Choices[0] < 0)
			{
				alertId = sSkill.GetAlertId(game, cardId);
                return messages;
			}

			// Puts this card in CardId0 and the chosen card in CardId1, the reverse of the order
			// Replicate uses below.
			GameMessage m = new GameMessage(GameMessageType.COPY_CARDS, new object[] { GameMessageParameter.CardId0, new int[] { cardId }, GameMessageParameter.CardId1, new int[] { sSkill.Choices[0] } });
			messages.Add(m);
			doneMessages.Add(m.ToDoneMessage());
		}
		#endregion

		#region Scout
		if (skill is ScoutSkill)
		{
			ScoutSkill sSkill = (ScoutSkill)skill;
			int opp = (GameHelper.GetPlayer(game.Data.GetCardPosition(cardId)) + 1) % 2;
			// The hand is only shown through an animation; no state message is produced, so
			// GenerateSkillAnimations derives nothing from this branch beyond skill-state
			// handling.
			int[] tgs = GameLogicLayout.GetCardsHand(game, opp);
            
			if (tgs.Length > 0)
			{
				messages.Add(new GameMessage(GameMessageType.ANIM_BLOCK_BEGIN, new object[] { }));
				messages.Add(new GameMessage(GameMessageType.ANIM_SHOW_ENEMY_CARDS,
					new object[] { GameMessageParameter.Cards, tgs, GameMessageParameter.CardId, cardId, GameMessageParameter.SkillId, sSkill.Id }));
				messages.Add(new GameMessage(GameMessageType.ANIM_BLOCK_END, new object[] { }));
			}
			else
				alertId = 559;
		}
		#endregion

		#region Scare
		if (skill is ScareSkill)
		{
			ScareSkill sSkill = (ScareSkill)skill;

			int n = GameHelper.GetOppositeCard(game, cardId);

			if (n < 0)
			{
				alertId = 524;
				return messages;
			}

			CardData selfData = game.Data.GetCardDataForLocalId(cardId);
			CardData enemyData = game.Data.GetCardDataForLocalId(n);
            // The duel is simulated on current data: any result other than Attack ashes this card,
            // any result other than Defense ashes the enemy, so a result that is neither ashes
            // both.
            GameLogicDuel.DuelResult result = GameLogicDuel.SimulateDuel(selfData, enemyData);

            List<int> targets = new List<int>(), values = new List<int>();			
            if (result != GameLogicDuel.DuelResult.Attack)
			{
				targets.Add(cardId);
				values.Add(0);
			}
			if (result != GameLogicDuel.DuelResult.Defense)
            {
                targets.Add(n);
				values.Add(0);
			}

			messages.Add(new GameMessage(GameMessageType.ANIM_BLOCK_BEGIN, new object[] { }));
			messages.Add(new GameMessage(GameMessageType.ANIM_SHOW_ELEMENTS_DIAGRAM,
				new object[] { GameMessageParameter.Cards, targets.ToArray() }));
			messages.Add(new GameMessage(GameMessageType.ANIM_BLOCK_END, new object[] { }));
			GameMessage m0 = new GameMessage(GameMessageType.CHANGE_ELEMENT,
				new object[] { GameMessageParameter.Cards, targets.ToArray(), GameMessageParameter.Element, values.ToArray() });
			messages.Add(m0);
			doneMessages.Add(m0.ToDoneMessage());
        }
		#endregion

		#region EnableSkill
		if (skill is EnableSkill)
		{
			EnableSkill sSkill = (EnableSkill)skill;
			List<int> targets = sSkill.GetSkillRange(game, cardId);

			if (targets.Count == 0)
			{
				alertId = sSkill.GetAlertId(game, cardId);
				return messages;
			}

			List<int> activeCard = new List<int>(), activeSkill = new List<int>(),
				states = new List<int>(), statesOld = new List<int>();

			for (int i = 0; i < targets.Count; i++)
			{
				CardData tar = game.Data.GetCardDataForLocalId(targets[i]);
				for (int j = 0; j < tar.Skills.Count; j++)
				{
					Skill sk = tar.Skills[j];
					// Only skills whose Activation is the default and that are currently TurnOff
					// are re-enabled; each is set to state 0, and F1 = 1 makes the animation
					// ANIM_ENABLE_SKILLS.
					if (sk.Activation == default(ParameterActivation) && sk.SkillState == Skill.State.TurnOff)
					{
						activeSkill.Add(sk.Id);
						activeCard.Add(targets[i]);
						states.Add(0);
						statesOld.Add((int)sk.SkillState);
					}
				}
			}

			if (activeSkill.Count <= 0)
			{
				alertId = sSkill.GetAlertId(game, cardId);
				return messages;
			}

			GameMessage m = new GameMessage(GameMessageType.CHANGE_SKILLS_STATE,
				new object[] { GameMessageParameter.CardId, activeCard.ToArray(), GameMessageParameter.SkillId, activeSkill.ToArray(),
						GameMessageParameter.State, states.ToArray(), GameMessageParameter.OldValue, statesOld.ToArray(), GameMessageParameter.F1, 1});
			messages.Add(m);
			doneMessages.Add(m.ToDoneMessage());
        }
		#endregion

		#region Peace
		if (skill is PeaceSkill)
		{
			PeaceSkill sSkill = (PeaceSkill)skill;
			// Every card on the table, this one included, is pledged, and the put phase restarts;
			// AFTER_BATTLE names LastTurnStarter as the user.
			List<int> targets = GameLogicHelper.GetCardsTable(game);

			// battle will be restarted
			GameMessage m = new GameMessage(GameMessageType.PLEDGE_CARDS,
				new object[] { GameMessageParameter.Cards, targets.ToArray(), GameMessageParameter.SkillId, sSkill.Id });
			messages.Add(m);
			doneMessages.Add(m.ToDoneMessage());

			messages.Add(new GameMessage(GameMessageType.RESTART_PUT_PHASE, new object[] { }));
			messages.Add(new GameMessage(GameMessageType.RESTART_PUT_PHASE_DONE, new object[] { }));
			messages.Add(new GameMessage(GameMessageType.AFTER_BATTLE, new object[] { GameMessageParameter.User, game.Data.LastTurnStarter }));
            }
        #endregion
                
		#region ColorTransfer
		if (skill is ColorTransferSkill)
		{
			ColorTransferSkill sSkill = (ColorTransferSkill)skill;

			int target = GameHelper.GetOppositeCard(game, cardId);
			if (target < 0)
			{
				alertId = GameLogicHelper.GetAlertId(game, cardId, ParameterScope.This, ParameterOwner.Enemy, ParameterElement.Off, ParameterChoose.False);
				return messages;
			}
			// Needs an own neighbour card of the skill's element; the first such neighbour is the
			// source shown in the transfer animation.
			List<int> targets = GameLogicHelper.GetCardsInScope(game, cardId, ParameterScope.Neighbour, ParameterOwner.Player, sSkill.Element, ParameterChoose.False);
			if (targets.Count > 0)
			{
				GameMessage m = new GameMessage(GameMessageType.CHANGE_ELEMENT,
					new object[] { GameMessageParameter.Cards, new int[] { target }, GameMessageParameter.Element, new int[] { (int)sSkill.Element }, GameMessageParameter.F1, 1 });
				messages.Add(m);
				doneMessages.Add(m.ToDoneMessage());

				messages.Add(new GameMessage(GameMessageType.ANIM_BLOCK_BEGIN, new object[] { }));
				messages.Add(new GameMessage(GameMessageType.ANIM_COLOR_TRANSFER,
					new object[] { GameMessageParameter.Cards, new int[3] { targets[0], cardId, target }, GameMessageParameter.Element, new int[] { (int)sSkill.Element } }));
				messages.Add(new GameMessage(GameMessageType.ANIM_BLOCK_END, new object[] { }));
			}
			else
				alertId = GameLogicHelper.GetAlertId(game, cardId, ParameterScope.Neighbour, ParameterOwner.Player, sSkill.Element, ParameterChoose.False);
		}
		#endregion

		#region Desperation
		if (skill is DesperationSkill)
		{
			DesperationSkill sSkill = (DesperationSkill)skill;

			int p = GameHelper.GetPlayer(game.Data.GetCardPosition(cardId));
			// Strictly below the threshold: with Value 5 the skill works at 4 HP and fails at 5.
			if (game.Data.Players[p].HP < sSkill.Value)
			{
				if (sSkill.Choices[0] < 0)
				{
					alertId = sSkill.GetAlertId(game, cardId);
					return messages;
				}

				GameMessage m = new GameMessage(GameMessageType.CHANGE_ELEMENT,
				new object[] { GameMessageParameter.Cards, new int[] { sSkill.Choices[0] }, GameMessageParameter.Element, new int[] { 0 } });
				messages.Add(m);
				doneMessages.Add(m.ToDoneMessage());
			}
			else
				alertId = 539;
		}
		#endregion

		#region Justice
		if (skill is JusticeSkill)
		{
			JusticeSkill sSkill = (JusticeSkill)skill;

			int value = sSkill.Value;
			int p = GameHelper.GetPlayer(game.Data.GetCardPosition(cardId));
			int opp = (p + 1) % 2;

			// Both players take the same Value, each capped at their own HP for the state message,
			// while the animations show the uncapped Value; CheckGameOver receives both amounts
			// after the messages are built.
			GameMessage m = new GameMessage(GameMessageType.HIT_FROM_SKILL,
						new object[] { GameMessageParameter.User, p, GameMessageParameter.Power, Mathf.Min(value, game.Data.Players[p].HP) });
			messages.Add(m);
			doneMessages.Add(m.ToDoneMessage());

			GameMessage m1 = new GameMessage(GameMessageType.HIT_FROM_SKILL,
						new object[] { GameMessageParameter.User, opp, GameMessageParameter.Power, Mathf.Min(value, game.Data.Players[opp].HP) });
			messages.Add(m1);
			doneMessages.Add(m1.ToDoneMessage());

			messages.Add(new GameMessage(GameMessageType.ANIM_BLOCK_BEGIN, new object[] { }));
			messages.Add(new GameMessage(GameMessageType.ANIM_HIT_FROM_SKILL,
				new object[] { GameMessageParameter.User, p, GameMessageParameter.Power, value, GameMessageParameter.CardId, cardId, GameMessageParameter.SkillId, sSkill.Id,
					GameMessageParameter.Time, game.Data.Players[p].HP <= value ? 13 : 1 }));
			messages.Add(new GameMessage(GameMessageType.ANIM_HIT_FROM_SKILL,
				new object[] { GameMessageParameter.User, opp, GameMessageParameter.Power, value, GameMessageParameter.CardId, cardId, GameMessageParameter.SkillId, sSkill.Id,
					GameMessageParameter.Time, game.Data.Players[opp].HP <= value ? 13 : 1 }));

			messages.Add(new GameMessage(GameMessageType.ANIM_BLOCK_END, new object[] { }));

			GameLogicHelper.CheckGameOver(game, p, opp, value, value);
		}
		#endregion

		#region    MassEnchantSkill
		if (skill is MassEnchantSkill)
		{
			MassEnchantSkill sSkill = (MassEnchantSkill)skill;
			if (sSkill.Choices[0] < 0)
			{
				alertId = sSkill.GetAlertId(game, cardId);
				return messages;
			}

			// The chosen card only supplies an element; every card on the table of that element,
			// on both sides, turns to the skill's Element.
			List<int> targets = GameLogicHelper.GetCardsInScope(game, cardId, ParameterScope.All, ParameterOwner.All, (ParameterElement)game.Data.GetCardDataForLocalId(sSkill.Choices[0]).Element, ParameterChoose.False);
			List<int> colors = new List<int>();

			for (int i = 0; i < targets.Count; i++)
				colors.Add((int)sSkill.Element);
            if (targets.Count > 0)
			{
				GameMessage m = new GameMessage(GameMessageType.CHANGE_ELEMENT,
						new object[] { GameMessageParameter.Cards, targets.ToArray(), GameMessageParameter.Element, colors.ToArray(), GameMessageParameter.F1, 0 });

				messages.Add(m);
				doneMessages.Add(m.ToDoneMessage());

				messages.Add(new GameMessage(GameMessageType.ANIM_BLOCK_BEGIN, new object[] { }));
				messages.Add(new GameMessage(GameMessageType.ANIM_MASS_ENCHANT,
					new object[] { GameMessageParameter.CardId, cardId, GameMessageParameter.Cards, targets.ToArray(), GameMessageParameter.Element, colors.ToArray() }));
				messages.Add(new GameMessage(GameMessageType.ANIM_BLOCK_END, new object[] { }));
			}
			else
				alertId = GameLogicHelper.GetAlertId(game, cardId, ParameterScope.All, ParameterOwner.All, (ParameterElement)game.Data.GetCardDataForLocalId(sSkill.Choices[0]).Element, ParameterChoose.False);
        }
		#endregion

		#region Replicate
		if (skill is ReplicateSkill)
		{
			ReplicateSkill sSkill = (ReplicateSkill)skill;

			List<int> fromCards = new List<int>(), toCards = new List<int>();

			if (sSkill.Choose == ParameterChoose.True)
			{
				// A missing manual choice returns silently without setting an alert.
				if (sSkill.Choices[0] < 0) return messages;
				fromCards.Add(sSkill.Choices[0]);
			}
			else
				fromCards.AddRange(sSkill.GetSkillRange(game, cardId));
			if (fromCards.Count == 0)
			{
				alertId = sSkill.GetAlertId(game, cardId);
				return messages;
			}

			// toCards repeats this card once per source, keeping CardId0 and CardId1 the same
			// length: sources [4, 9] pair with [self, self].
			for (int i = 0; i < fromCards.Count; i++)
			{
				toCards.Add(cardId);
			}

			GameMessage m = new GameMessage(GameMessageType.COPY_CARDS,
				new object[] { GameMessageParameter.CardId0, fromCards.ToArray(), GameMessageParameter.CardId1, toCards.ToArray() });
			messages.Add(m);
			doneMessages.Add(m.ToDoneMessage());

			if (sSkill.TurnAsh == ParameterTurnToAsh.True)
			{
				GameMessage m1 = new GameMessage(GameMessageType.CHANGE_ELEMENT,
					new object[] { GameMessageParameter.Cards, new int[] { cardId }, GameMessageParameter.Element, new int[] { 0 } });
				messages.Add(m1);
				doneMessages.Add(m1.ToDoneMessage());
			}

			if (sSkill.SelfDamage > 0)
			{
				int selfDmg = GameHelper.GetPlayer(game.Data.GetCardPosition(cardId));
				if (game.Data.Players[selfDmg].HP <= sSkill.SelfDamage)
				{
					GameMessage m1 = new GameMessage(GameMessageType.HIT_FROM_SKILL,
						new object[] { GameMessageParameter.User, selfDmg, GameMessageParameter.Power, Mathf.Min(sSkill.SelfDamage, game.Data.Players[selfDmg].HP) });
					messages.Add(m1);
					doneMessages.Add(m1.ToDoneMessage());
					GameLogic.IsGameOver = (selfDmg + 1) % 2;
				}
				else
				{
					GameMessage m1 = new GameMessage(GameMessageType.HIT_FROM_SKILL,
						new object[] { GameMessageParameter.User, selfDmg, GameMessageParameter.Power, sSkill.SelfDamage });
					messages.Add(m1);
					doneMessages.Add(m1.ToDoneMessage());
				}

				messages.Add(new GameMessage(GameMessageType.ANIM_BLOCK_BEGIN, new object[] { }));
				messages.Add(new GameMessage(GameMessageType.ANIM_HIT_FROM_SKILL,
					new object[] { GameMessageParameter.User, selfDmg, GameMessageParameter.Power, sSkill.SelfDamage, GameMessageParameter.CardId, cardId, GameMessageParameter.SkillId, skillId,
						GameMessageParameter.Time, game.Data.Players[selfDmg].HP <= sSkill.SelfDamage ? 13 : 1}));
				messages.Add(new GameMessage(GameMessageType.ANIM_BLOCK_END, new object[] { }));
			}
		}
		#endregion

		#region Armageddon
		if (skill is ArmageddonSkill)
		{
			ArmageddonSkill sSkill = (ArmageddonSkill)skill;

			// Collects every card to destroy: table cards except this one plus both hands, every
			// slot still holding cards, and each player's scroll if present.
			List<int> cards = GameLogicHelper.GetCardsTable(game);
			List<int> slots = new List<int>();
			List<int> scrolls = new List<int>();

			cards.Remove(cardId);
			for (int player = 0; player < 2; player++)
			{
				cards.AddRange(game.Data.Players[player].CardsHand);

				for (int i = 0; i < game.Data.Players[player].GameSlots.Length; i++)
					if (game.Data.Players[player].GameSlots[i].Cards.Count > 0) 
						slots.Add((int)game.Data.Players[player].GameSlots[i].Id);

				if (game.Data.Players[player].ScrollCard >= 0)
					scrolls.Add(game.Data.Players[player].ScrollCard);
			}
            
            GameMessage m = new GameMessage(GameMessageType.DESTROY_EVERYTHING,
				new object[] { GameMessageParameter.Cards, cards.ToArray(), GameMessageParameter.SlotId, slots.ToArray(), GameMessageParameter.CardId, scrolls.ToArray() });
			messages.Add(m);
			doneMessages.Add(m.ToDoneMessage());
			
			messages.Add(new GameMessage(GameMessageType.ANIM_BLOCK_BEGIN, new object[] { }));
			messages.Add(new GameMessage(GameMessageType.ANIM_DESTROY_EVERYTHING,
				new object[] { GameMessageParameter.Cards, cards.ToArray(), GameMessageParameter.SlotId, slots.ToArray(), GameMessageParameter.CardId, scrolls.ToArray() }));
			messages.Add(new GameMessage(GameMessageType.ANIM_BLOCK_END, new object[] { }));

			// This card is pledged separately after the destruction, then the put phase restarts
			// as in Peace.
			GameMessage m1 = new GameMessage(GameMessageType.PLEDGE_CARDS,
				new object[] { GameMessageParameter.Cards, new int[] { cardId } });
			messages.Add(m1);
			doneMessages.Add(m1.ToDoneMessage());

			messages.Add(new GameMessage(GameMessageType.RESTART_PUT_PHASE, new object[] { }));
			messages.Add(new GameMessage(GameMessageType.RESTART_PUT_PHASE_DONE, new object[] { }));
			messages.Add(new GameMessage(GameMessageType.AFTER_BATTLE, new object[] { GameMessageParameter.User, game.Data.LastTurnStarter }));
		}
		#endregion

		#region Accumulation
		if (skill is AccumulationSkill)
		{
			AccumulationSkill sSkill = (AccumulationSkill)skill;

			int valueSelf = 0;
			int valueEnemy = 0;
			int p = GameHelper.GetPlayer(game.Data.GetCardPosition(cardId));
			int opp = (p + 1) % 2;

			List<int> clearSelf = new List<int>();
			List<int> clearEnemy = new List<int>();

			// Scope This compares only this card's slot and the slot facing it; each slot whose
			// pledge value is positive is queued for clearing.
			if (sSkill.Scope == ParameterScope.This)
			{
				valueSelf = game.Data.Players[p].GetGameSlot(game.Data.GetCardPosition(cardId)).GetPledgeValue(game.Data);
				valueEnemy = game.Data.Players[opp].GetGameSlot(GameHelper.GetOppositeSlot(game.Data.GetCardPosition(cardId))).GetPledgeValue(game.Data);

				if (valueSelf > 0)
					clearSelf.Add((int)game.Data.GetCardPosition(cardId));
				if (valueEnemy > 0)
					clearEnemy.Add((int)GameHelper.GetOppositeSlot(game.Data.GetCardPosition(cardId)));
			}
			else if (sSkill.Scope == ParameterScope.All)
			{
				for (int i = 0; i < 3; i++)
				{
					valueSelf += game.Data.Players[p].GameSlots[i].GetPledgeValue(game.Data);
					valueEnemy += game.Data.Players[opp].GameSlots[i].GetPledgeValue(game.Data);

					if (game.Data.Players[p].GameSlots[i].GetPledgeValue(game.Data) > 0)
						clearSelf.Add((int)game.Data.Players[p].GameSlots[i].Id);
					if (game.Data.Players[opp].GameSlots[i].GetPledgeValue(game.Data) > 0)
						clearEnemy.Add((int)game.Data.Players[opp].GameSlots[i].Id);
				}
			}

			// Owner narrows the effect to one side by zeroing the other side's damage and clear
			// list; any other Owner keeps both.
			if (sSkill.Owner == ParameterOwner.Player)
			{
				valueEnemy = 0;
				clearEnemy.Clear();
			}
			if (sSkill.Owner == ParameterOwner.Enemy)
			{
				valueSelf = 0;
				clearSelf.Clear();
			}

			// Damage equals the pledge value, capped at HP in the state message; with pledges 4
			// and 0 only the own player is hit for 4.
			if ((valueSelf + valueEnemy) > 0)
			{
				if (valueSelf > 0)
				{
					GameMessage m = new GameMessage(GameMessageType.HIT_FROM_SKILL,
							new object[] { GameMessageParameter.User, p, GameMessageParameter.Power, Mathf.Min(valueSelf, game.Data.Players[p].HP) });
					messages.Add(m);
					doneMessages.Add(m.ToDoneMessage());
				}

				if (valueEnemy > 0)
				{
					GameMessage m = new GameMessage(GameMessageType.HIT_FROM_SKILL,
							new object[] { GameMessageParameter.User, opp, GameMessageParameter.Power, Mathf.Min(valueEnemy, game.Data.Players[opp].HP) });
					messages.Add(m);
					doneMessages.Add(m.ToDoneMessage());
				}
				messages.Add(new GameMessage(GameMessageType.ANIM_BLOCK_BEGIN, new object[] { }));

				if (valueSelf > 0)
				{
					GameMessage m = new GameMessage(GameMessageType.ANIM_HIT_FROM_SKILL,
							new object[] { GameMessageParameter.User, p, GameMessageParameter.Power, valueSelf, GameMessageParameter.CardId, cardId, GameMessageParameter.SkillId, sSkill.Id,
						GameMessageParameter.Time, game.Data.Players[p].HP <= valueSelf ? 13 : 1 });
					messages.Add(m);
					doneMessages.Add(m.ToDoneMessage());
				}

				if (valueEnemy > 0)
				{
					GameMessage m = new GameMessage(GameMessageType.ANIM_HIT_FROM_SKILL,
							new object[] { GameMessageParameter.User, opp, GameMessageParameter.Power, valueEnemy, GameMessageParameter.CardId, cardId, GameMessageParameter.SkillId, sSkill.Id,
						GameMessageParameter.Time, game.Data.Players[opp].HP <= valueEnemy ? 13 : 1 });
					messages.Add(m);
					doneMessages.Add(m.ToDoneMessage());
				}

				messages.Add(new GameMessage(GameMessageType.ANIM_BLOCK_END, new object[] { }));

				GameLogicHelper.CheckGameOver(game, p, opp, valueSelf, valueEnemy);
            }
				
			// Clearing is independent of damage; enemy slots are appended to the own list so a
			// single CLEAR_PLEDGE covers both.
			if (clearSelf.Count + clearEnemy.Count > 0)
			{
				clearSelf.AddRange(clearEnemy);
				GameMessage m = new GameMessage(GameMessageType.CLEAR_PLEDGE,
						new object[] { GameMessageParameter.SlotId, clearSelf.ToArray() });
				messages.Add(m);
				doneMessages.Add(m.ToDoneMessage());
			}
			else
				alertId = 547;
		}
		#endregion

		#region Double
		if (skill is DoubleSkill)
		{
			DoubleSkill sSkill = (DoubleSkill)skill;

			List<int> targets = new List<int>(), values = new List<int>(), valuesOld = new List<int>();

			if (sSkill.Choose == ParameterChoose.True)
				targets.Add(sSkill.Choices[0]);
			else
				targets.AddRange(sSkill.GetSkillRange(game, cardId));

			for (int i = 0; i < targets.Count; i++)
			{
				// Doubles the current value: 4 becomes 8, with 4 kept as OldValue.
				values.Add(game.Data.GetCardDataForLocalId(targets[i]).Value * 2);
				valuesOld.Add(game.Data.GetCardDataForLocalId(targets[i]).Value);
			}
			
			if (targets.Count > 0)
			{
				GameMessage m = new GameMessage(GameMessageType.CHANGE_VALUE,
						new object[] { GameMessageParameter.Cards, targets.ToArray(), GameMessageParameter.Value, values.ToArray(), GameMessageParameter.OldValue, valuesOld.ToArray() });
				messages.Add(m);
				doneMessages.Add(m.ToDoneMessage());

				if (sSkill.TurnAsh == ParameterTurnToAsh.True)
				{
					GameMessage m1 = new GameMessage(GameMessageType.CHANGE_ELEMENT,
						new object[] { GameMessageParameter.Cards, new int[] { cardId }, GameMessageParameter.Element, new int[] { 0 } });
					messages.Add(m1);
					doneMessages.Add(m1.ToDoneMessage());
				}
			}
			else
				alertId = sSkill.GetAlertId(game, cardId);
        }
		#endregion

		#region X2
		if (skill is MoveX2Skill)
		{
			MoveX2Skill sSkill = (MoveX2Skill)skill;

			// Always emits the move; GenerateSkillAnimations only animates it when the multiplier
			// value is not 1 at that time.
			GameMessage m = new GameMessage(GameMessageType.MOVE_MULTIPLIER,
				new object[] { GameMessageParameter.SlotId, sSkill.Choices[0] });
			messages.Add(m);
			doneMessages.Add(m.ToDoneMessage());
		}
		#endregion

		#region Reverse
		if (skill is ReverseSkill)
		{
			// A neutral multiplier of 1 is left alone, so nothing is emitted.
			if (game.Data.Multiplier.Value != 1)
			{
				GameMessage m = new GameMessage(GameMessageType.REVERSE_MULTIPLIER, new object[] { });
				messages.Add(m);
				doneMessages.Add(m.ToDoneMessage());
			}
		}
		#endregion

		#region X3
		if (skill is X3Skill)
		{
			X3Skill sSkill = (X3Skill)skill;

			GameMessage m = new GameMessage(GameMessageType.UPGRADE_MULTIPLIER,
				new object[] { GameMessageParameter.Value, sSkill.Value });
			messages.Add(m);
			doneMessages.Add(m.ToDoneMessage());
		}
		#endregion

		#region Surge
		if (skill is SurgeSkill)
		{
			SurgeSkill sSkill = (SurgeSkill)skill;

			List<int> targets = new List<int>();

			// Choices[0] is the card to be ashed; it also needs an own neighbour of the skill's
			// element, which leads the transfer animation.
			int destroyed = sSkill.Choices[0];
			if (destroyed < 0)
			{
				alertId = sSkill.GetAlertId(game, cardId);
				return messages;
			}
			List<int> cards = GameLogicHelper.GetCardsInScope(game, cardId, ParameterScope.Neighbour, ParameterOwner.Player, sSkill.Element, ParameterChoose.False);
			if (cards.Count > 0)
			{
				targets.Add(cards[0]);
				targets.Add(cardId);
				targets.Add(destroyed);
				GameMessage m = new GameMessage(GameMessageType.CHANGE_ELEMENT,
					new object[] { GameMessageParameter.Cards, new int[] { destroyed }, GameMessageParameter.Element, new int[] { 0 }, GameMessageParameter.F1, 1 });
				messages.Add(m);
				doneMessages.Add(m.ToDoneMessage());

				messages.Add(new GameMessage(GameMessageType.ANIM_BLOCK_BEGIN, new object[] { }));
				messages.Add(new GameMessage(GameMessageType.ANIM_COLOR_TRANSFER,
					new object[] { GameMessageParameter.Cards, targets.ToArray(), GameMessageParameter.Element, new int[] { 0 } }));
				messages.Add(new GameMessage(GameMessageType.ANIM_BLOCK_END, new object[] { }));

				if (sSkill.TurnAsh == ParameterTurnToAsh.True)
				{
					GameMessage m1 = new GameMessage(GameMessageType.CHANGE_ELEMENT,
						new object[] { GameMessageParameter.Cards, new int[] { cardId }, GameMessageParameter.Element, new int[] { 0 } });
					messages.Add(m1);
					doneMessages.Add(m1.ToDoneMessage());
				}
			}
			else
				alertId = sSkill.GetAlertId(game, cardId);
		}
		#endregion

		#region Substitute
		if (skill is SubstituteSkill)
		{
			SubstituteSkill sSkill = (SubstituteSkill)skill;

			int target;

			int p = GameHelper.GetPlayer(game.Data.GetCardPosition(cardId));
			// An empty hand fails first; otherwise auto mode takes a random hand card from the
			// game's random source over indices 0 to Count - 1.
			if (game.Data.Players[p].CardsHand.Count <= 0)
			{
				alertId = sSkill.GetAlertId(game, cardId);
				return messages;
			}
			if (sSkill.Choose == ParameterChoose.False)
			{
				target = game.Data.Players[p].CardsHand[TequilaRandom.Main.Range<int>(0, game.Data.Players[p].CardsHand.Count - 1)];
			}
			else
				target = sSkill.Choices[0];

			GameMessage m = new GameMessage(GameMessageType.SUBSTITUTE_CARD,
				new object[] { GameMessageParameter.CardId0, new int[] { cardId }, GameMessageParameter.CardId1, new int[] { target } });
			messages.Add(m);
			doneMessages.Add(m.ToDoneMessage());

			if (sSkill.SelfDamage > 0)
			{
				int selfDmg = GameHelper.GetPlayer(game.Data.GetCardPosition(cardId));
				if (game.Data.Players[selfDmg].HP <= sSkill.SelfDamage)
				{
					GameMessage m1 = new GameMessage(GameMessageType.HIT_FROM_SKILL,
						new object[] { GameMessageParameter.User, selfDmg, GameMessageParameter.Power, Mathf.Min(sSkill.SelfDamage, game.Data.Players[selfDmg].HP) });
					messages.Add(m1);
					doneMessages.Add(m1.ToDoneMessage());

					GameLogic.IsGameOver = (selfDmg + 1) % 2;
				}
				else
				{
					GameMessage m1 = new GameMessage(GameMessageType.HIT_FROM_SKILL,
						new object[] { GameMessageParameter.User, selfDmg, GameMessageParameter.Power, sSkill.SelfDamage });
					messages.Add(m1);
					doneMessages.Add(m1.ToDoneMessage());
				}

				messages.Add(new GameMessage(GameMessageType.ANIM_BLOCK_BEGIN, new object[] { }));
				messages.Add(new GameMessage(GameMessageType.ANIM_HIT_FROM_SKILL,
					new object[] { GameMessageParameter.User, selfDmg, GameMessageParameter.Power, sSkill.SelfDamage, GameMessageParameter.CardId, cardId, GameMessageParameter.SkillId, skillId,
						GameMessageParameter.Time, game.Data.Players[selfDmg].HP <= sSkill.SelfDamage ? 13 : 1}));
				messages.Add(new GameMessage(GameMessageType.ANIM_BLOCK_END, new object[] { }));
			}
		}
		#endregion

		#region Bloody
		if (skill is BloodySkill)
		{
			BloodySkill sSkill = (BloodySkill)skill;

			int value = sSkill.Value;
			int p = GameHelper.GetPlayer(game.Data.GetCardPosition(cardId));

			// Costs the owner's own HP; a lethal self-hit records the other player as winner. A
			// Value of 0 or less does nothing.
			if (value > 0)
			{
				if (game.Data.Players[p].HP <= value)
				{
					GameMessage m = new GameMessage(GameMessageType.HIT_FROM_SKILL,
						new object[] { GameMessageParameter.User, p, GameMessageParameter.Power, Mathf.Min(value, game.Data.Players[p].HP) });
					messages.Add(m);
					doneMessages.Add(m.ToDoneMessage());
					GameLogic.IsGameOver = (p + 1) % 2;
				}
				else
				{
					GameMessage m = new GameMessage(GameMessageType.HIT_FROM_SKILL,
						new object[] { GameMessageParameter.User, p, GameMessageParameter.Power, value });
					messages.Add(m);
					doneMessages.Add(m.ToDoneMessage());
				}
				messages.Add(new GameMessage(GameMessageType.ANIM_BLOCK_BEGIN, new object[] { }));
				messages.Add(new GameMessage(GameMessageType.ANIM_HIT_FROM_SKILL,
					new object[] { GameMessageParameter.User, p, GameMessageParameter.Power, value, GameMessageParameter.CardId, cardId, GameMessageParameter.SkillId, skillId,
						GameMessageParameter.Time, game.Data.Players[p].HP <= value ? 13 : 1 }));
				messages.Add(new GameMessage(GameMessageType.ANIM_BLOCK_END, new object[] { }));
			}
		}
		#endregion

		#region Bodyguard
		if (skill is BodyguardSkill)
		{
			BodyguardSkill sSkill = (BodyguardSkill)skill;

			List<int> targets = new List<int>(), values = new List<int>(), valuesOld = new List<int>();

			if (sSkill.Choose == ParameterChoose.False)
			{
				List<int> targetList = sSkill.GetSkillRange(game, cardId);
				for (int i = 0; i < targetList.Count; i++)
				{
					targets.Add(targetList[i]);
					// Targets are set to sSkill.Value outright rather than adjusted by it, unlike
					// ChangeValue.
					values.Add(sSkill.Value);
					valuesOld.Add(game.Data.GetCardDataForLocalId(targetList[i]).Value);
				}
			}
			else
			{
				targets.Add(sSkill.Choices[0]);
				values.Add(sSkill.Value);
				valuesOld.Add(game.Data.GetCardDataForLocalId(sSkill.Choices[0]).Value);
			}

			if (targets.Count > 0)
			{
				GameMessage m = new GameMessage(GameMessageType.CHANGE_VALUE,
				new object[] { GameMessageParameter.Cards, targets.ToArray(), GameMessageParameter.Value, values.ToArray(), GameMessageParameter.OldValue, valuesOld.ToArray() });
				messages.Add(m);
				doneMessages.Add(m.ToDoneMessage());

				if (sSkill.TurnAsh == ParameterTurnToAsh.True)
				{
					GameMessage m1 = new GameMessage(GameMessageType.CHANGE_ELEMENT,
					new object[] { GameMessageParameter.Cards, new int[] { cardId }, GameMessageParameter.Element, new int[] { 0 } });
					messages.Add(m1);
					doneMessages.Add(m1.ToDoneMessage());
				}
			}
			else
				alertId = sSkill.GetAlertId(game, cardId);
		}
		#endregion

		#region Fellowship
		if (skill is FellowshipSkill)
		{
			FellowshipSkill sSkill = (FellowshipSkill)skill;

			List<int> targets = new List<int>(), values = new List<int>(), valuesOld = new List<int>();

			List<int> scope = GameLogicHelper.GetCardsInScope(game, cardId, ParameterScope.Neighbour, ParameterOwner.Player, sSkill.Element, ParameterChoose.False);

			targets.Add(cardId);
			// Gains Value for every own neighbour of the element: 3 plus 2 × 2 neighbours gives 7,
			// floored at 0 for negative Values.
			values.Add(Mathf.Max(game.Data.GetCardDataForLocalId(cardId).Value + sSkill.Value * scope.Count, 0));
			valuesOld.Add(game.Data.GetCardDataForLocalId(cardId).Value);

			if (scope.Count > 0)
			{
				messages.Add(new GameMessage(GameMessageType.ANIM_BLOCK_BEGIN, new object[] { }));
				messages.Add(new GameMessage(GameMessageType.ANIM_SHOW_CARDS_ELEMENT,
					new object[] { GameMessageParameter.Cards, scope.ToArray() }));
				messages.Add(new GameMessage(GameMessageType.ANIM_BLOCK_END, new object[] { }));

				GameMessage m = new GameMessage(GameMessageType.CHANGE_VALUE,
					new object[] { GameMessageParameter.Cards, targets.ToArray(), GameMessageParameter.Value, values.ToArray(), GameMessageParameter.OldValue, valuesOld.ToArray() });
				messages.Add(m);
				doneMessages.Add(m.ToDoneMessage());
			}
			else
				alertId = GameLogicHelper.GetAlertId(game, cardId, ParameterScope.Neighbour, ParameterOwner.Player, sSkill.Element, ParameterChoose.False);
		}
		#endregion

		#region ChangeElement
		if (skill is ChangeElementSkill)
		{
			ChangeElementSkill sSkill = (ChangeElementSkill)skill;

			List<int> targets = sSkill.GetSkillRange(game, cardId);
			List<int> colors = new List<int>();

			for (int i = 0; i < targets.Count; i++)
				colors.Add((int)sSkill.Element);

			if (targets.Count > 0)
			{
				GameMessage m = new GameMessage(GameMessageType.CHANGE_ELEMENT,
					new object[] { GameMessageParameter.Cards, targets.ToArray(), GameMessageParameter.Element, colors.ToArray() });
				messages.Add(m);
				doneMessages.Add(m.ToDoneMessage());
			}
			else
				alertId = sSkill.GetAlertId(game, cardId);
		}
		#endregion

		#region Pact
		if (skill is PactSkill)
		{
			PactSkill sSkill = (PactSkill)skill;

			int card = cardId;
			int opp = (GameHelper.GetPlayer(game.Data.GetCardPosition(card)) + 1) % 2;

			// Swaps this card with a random card from the opponent's stack; an empty stack alerts
			// and returns.
			if (game.Data.Players[opp].CardsStack.Count > 0)
			{
				int target = game.Data.Players[opp].CardsStack[TequilaRandom.Main.Range<int>(0, game.Data.Players[opp].CardsStack.Count - 1)];
				GameMessage m = new GameMessage(GameMessageType.EXCHANGE_CARDS,
					new object[] { GameMessageParameter.CardId0, new int[] { card }, GameMessageParameter.CardId1, new int[] { target } });
				messages.Add(m);
				doneMessages.Add(m.ToDoneMessage());
			}
			else
			{
				alertId = 558;
				return messages;
			}
		}
		#endregion

		#region AddCard
		if (skill is AddCardSkill)
		{
			AddCardSkill sSkill = (AddCardSkill)skill;
			int p = GameHelper.GetPlayer(game.Data.GetCardPosition(cardId));

			// Only Result All acts; Owner Player gives the card only to the owner, Enemy only to
			// the opponent, anything else to both. sSkill.Value goes out as CardId1.
			if (sSkill.Result == ParameterResult.All)
			{
				if (sSkill.Owner != ParameterOwner.Enemy)
				{
					GameMessage m = new GameMessage(GameMessageType.ADD_CARD,
						new object[] { GameMessageParameter.User, p, GameMessageParameter.CardId0, cardId, GameMessageParameter.CardId1, sSkill.Value });
					messages.Add(m);
					doneMessages.Add(m.ToDoneMessage());
				}

				if (sSkill.Owner != ParameterOwner.Player)
				{
					GameMessage m = new GameMessage(GameMessageType.ADD_CARD,
						new object[] { GameMessageParameter.User, (p + 1) % 2, GameMessageParameter.CardId0, cardId, GameMessageParameter.CardId1, sSkill.Value });
					messages.Add(m);
					doneMessages.Add(m.ToDoneMessage());
				}
			}
		}
		#endregion

		#region Calculate
		if (skill is CalculateSkill)
		{
			CalculateSkill sSkill = (CalculateSkill)skill;

			ParameterElement inquiry = ParameterElement.Off;
			// Picks the element to convert: Off uses ElementTarget directly; Bigger or Smaller use
			// the most or least common table element, and a set ElementTarget must match it,
			// otherwise inquiry stays Off and the branch returns nothing.
			if (sSkill.Comparison == ParameterComparison.Off) inquiry = sSkill.ElementTarget;
			else if (sSkill.Comparison == ParameterComparison.Bigger)
			{
				ParameterElement bigger = GameLogicHelper.GetMostCommonElement(game);
				if (bigger != ParameterElement.Off)
				{
					if (sSkill.ElementTarget != ParameterElement.Off)
						inquiry = (sSkill.ElementTarget == bigger ? bigger : ParameterElement.Off);
					else
						inquiry = bigger;
				}
			}
			else
			{
				ParameterElement less = GameLogicHelper.GetLessCommonElement(game);
				if (less != ParameterElement.Off)
				{
					if (sSkill.ElementTarget != ParameterElement.Off)
						inquiry = (sSkill.ElementTarget == less ? less : ParameterElement.Off);
					else
						inquiry = less;
				}
			}

			if (inquiry == ParameterElement.Off)
				return messages;

			List<int> targets = GameLogicHelper.GetCardsInScope(game, cardId, ParameterScope.All, ParameterOwner.All, inquiry, ParameterChoose.False);
			List<int> colors = new List<int>();

			for (int i = 0; i < targets.Count; i++)
				colors.Add((int)sSkill.Element);
			// TurnAsh ashes this card: if it is already a target its color entry becomes 0,
			// otherwise it is appended, so it never appears twice in Cards.
			if (sSkill.TurnAsh == ParameterTurnToAsh.True)
			{
				if (targets.Contains (cardId))
                    colors[targets.IndexOf(cardId)] = 0;
                else
				{
					targets.Add(cardId);
					colors.Add(0);
				}
			}
			if (targets.Count > 0)
			{
				GameMessage m = new GameMessage(GameMessageType.CHANGE_ELEMENT,
					new object[] { GameMessageParameter.Cards, targets.ToArray(), GameMessageParameter.Element, colors.ToArray() });
				messages.Add(m);
				doneMessages.Add(m.ToDoneMessage());
			}
        }
		#endregion

		#region TableCharge
		if (skill is TableChargeSkill)
		{
			TableChargeSkill sSkill = (TableChargeSkill)skill;

			// With a choice the element comes from the chosen card instead of the skill. Damage is
			// Value times the count of table cards of that element: Value 2 and 3 cards gives 6.
			ParameterElement inquiry = sSkill.Element;
			if (sSkill.Choose == ParameterChoose.True)
				inquiry = (ParameterElement)(game.Data.GetCardDataForLocalId(sSkill.Choices[0]).Element);

			int value = sSkill.Value * GameLogicHelper.GetCardsInScope(game, cardId, ParameterScope.All, ParameterOwner.All, inquiry, ParameterChoose.False).Count;
			int p = GameHelper.GetPlayer(game.Data.GetCardPosition(cardId));
			int opp = (p + 1) % 2;
			if (value > 0)
			{
				messages.Add(new GameMessage(GameMessageType.ANIM_BLOCK_BEGIN, new object[] { }));

				// Owner Enemy hits the opponent, Player hits the owner, All hits both, opponent
				// first, so a lethal opponent hit is recorded before the own hit is tested.
				if (sSkill.Owner == ParameterOwner.Enemy || sSkill.Owner == ParameterOwner.All)
				{
					if (game.Data.Players[opp].HP <= value)
					{
						GameMessage m = new GameMessage(GameMessageType.HIT_FROM_SKILL,
							new object[] { GameMessageParameter.User, opp, GameMessageParameter.Power, Mathf.Min(value, game.Data.Players[opp].HP) });
						messages.Add(m);
						doneMessages.Add(m.ToDoneMessage());
						GameLogic.IsGameOver = p;
					}
					else
					{
						GameMessage m = new GameMessage(GameMessageType.HIT_FROM_SKILL,
						new object[] { GameMessageParameter.User, opp, GameMessageParameter.Power, value });
						messages.Add(m);
						doneMessages.Add(m.ToDoneMessage());
					}
					messages.Add(new GameMessage(GameMessageType.ANIM_HIT_FROM_SKILL,
						new object[] { GameMessageParameter.User, opp, GameMessageParameter.Power, value, GameMessageParameter.CardId, cardId, GameMessageParameter.SkillId, skillId,
						GameMessageParameter.Time, game.Data.Players[opp].HP <= value ? 13 : 1 }));
				}

				if (sSkill.Owner == ParameterOwner.Player || sSkill.Owner == ParameterOwner.All)
				{
					if (game.Data.Players[p].HP <= value)
					{
						GameMessage m = new GameMessage(GameMessageType.HIT_FROM_SKILL,
							new object[] { GameMessageParameter.User, p, GameMessageParameter.Power, Mathf.Min(value, game.Data.Players[p].HP) });
						messages.Add(m);
						doneMessages.Add(m.ToDoneMessage());
						// If a result is already recorded, for example the opponent died just
						// above, a lethal own hit turns it into 2; otherwise the opponent wins.
						int damage_p = GameLogic.IsGameOver >= 0 ? 2 : opp;
						GameLogic.IsGameOver = damage_p;
						GameLogic.IsGameOver = damage_p;
					}
					else
					{
						GameMessage m = new GameMessage(GameMessageType.HIT_FROM_SKILL,
								new object[] { GameMessageParameter.User, p, GameMessageParameter.Power, value });
						messages.Add(m);
						doneMessages.Add(m.ToDoneMessage());
					}
					messages.Add(new GameMessage(GameMessageType.ANIM_HIT_FROM_SKILL,
						new object[] { GameMessageParameter.User, p, GameMessageParameter.Power, value, GameMessageParameter.CardId, cardId, GameMessageParameter.SkillId, skillId,
						GameMessageParameter.Time, game.Data.Players[p].HP <= value ? 13 : 1}));
				}

				messages.Add(new GameMessage(GameMessageType.ANIM_BLOCK_END, new object[] { }));
				if (sSkill.TurnAsh == ParameterTurnToAsh.True)
				{
					GameMessage m = new GameMessage(GameMessageType.CHANGE_ELEMENT,
					new object[] { GameMessageParameter.Cards, new int[] { cardId }, GameMessageParameter.Element, new int[] { 0 } });
					messages.Add(m);
					doneMessages.Add(m.ToDoneMessage());
				}
			}
		}
		#endregion

		#region CalculateCharge
		if (skill is CalculateChargeSkill)
		{
			CalculateChargeSkill sSkill = (CalculateChargeSkill)skill;

			ParameterElement inquiry = ParameterElement.Off;
			// Only Bigger and Smaller pick an element; any other comparison leaves inquiry Off and
			// produces nothing. The rest mirrors TableCharge.
			if (sSkill.Comparison == ParameterComparison.Bigger)
				inquiry = GameLogicHelper.GetMostCommonElement(game);
			if (sSkill.Comparison == ParameterComparison.Smaller)
				inquiry = GameLogicHelper.GetLessCommonElement(game);
			if (inquiry == ParameterElement.Off)
				return messages;

			int value = sSkill.Value * GameLogicHelper.GetCardsInScope(game, cardId, ParameterScope.All, ParameterOwner.All, inquiry, ParameterChoose.False).Count;
            int p = GameHelper.GetPlayer(game.Data.GetCardPosition(cardId));
			int opp = (p + 1) % 2;
			if (value > 0)
			{
				messages.Add(new GameMessage(GameMessageType.ANIM_BLOCK_BEGIN, new object[] { }));

				if (sSkill.Owner == ParameterOwner.Enemy || sSkill.Owner == ParameterOwner.All)
				{
					if (game.Data.Players[opp].HP <= value)
					{
						GameMessage m = new GameMessage(GameMessageType.HIT_FROM_SKILL,
							new object[] { GameMessageParameter.User, opp, GameMessageParameter.Power, Mathf.Min(value, game.Data.Players[opp].HP) });
						messages.Add(m);
						doneMessages.Add(m.ToDoneMessage());
						GameLogic.IsGameOver = p;
					}
					else
					{
						GameMessage m = new GameMessage(GameMessageType.HIT_FROM_SKILL,
						new object[] { GameMessageParameter.User, opp, GameMessageParameter.Power, value });
						messages.Add(m);
						doneMessages.Add(m.ToDoneMessage());
					}
					messages.Add(new GameMessage(GameMessageType.ANIM_HIT_FROM_SKILL,
						new object[] { GameMessageParameter.User, opp, GameMessageParameter.Power, value, GameMessageParameter.CardId, cardId, GameMessageParameter.SkillId, skillId,
						GameMessageParameter.Time, game.Data.Players[opp].HP <= value ? 13 : 1 }));
				}

				if (sSkill.Owner == ParameterOwner.Player || sSkill.Owner == ParameterOwner.All)
				{
					if (game.Data.Players[p].HP <= value)
					{
						GameMessage m = new GameMessage(GameMessageType.HIT_FROM_SKILL,
							new object[] { GameMessageParameter.User, p, GameMessageParameter.Power, Mathf.Min(value, game.Data.Players[p].HP) });
						messages.Add(m);
						doneMessages.Add(m.ToDoneMessage());
						// Same rule as TableCharge: 2 when a result is already recorded, otherwise
						// the opponent wins.
						int damage_p = GameLogic.IsGameOver >= 0 ? 2 : opp;
						GameLogic.IsGameOver = damage_p;
						GameLogic.IsGameOver = damage_p;}
					else
					{
						GameMessage m = new GameMessage(GameMessageType.HIT_FROM_SKILL,
								new object[] { GameMessageParameter.User, p, GameMessageParameter.Power, value });
						messages.Add(m);
						doneMessages.Add(m.ToDoneMessage());
					}
					messages.Add(new GameMessage(GameMessageType.ANIM_HIT_FROM_SKILL,
						new object[] { GameMessageParameter.User, p, GameMessageParameter.Power, value, GameMessageParameter.CardId, cardId, GameMessageParameter.SkillId, skillId,
						GameMessageParameter.Time, game.Data.Players[p].HP <= value ? 13 : 1 }));
				}

				messages.Add(new GameMessage(GameMessageType.ANIM_BLOCK_END, new object[] { }));

				if (sSkill.TurnAsh == ParameterTurnToAsh.True)
				{
					GameMessage m = new GameMessage(GameMessageType.CHANGE_ELEMENT,
					new object[] { GameMessageParameter.Cards, new int[] { cardId }, GameMessageParameter.Element, new int[] { 0 } });
					messages.Add(m);
					doneMessages.Add(m.ToDoneMessage());
				}
			}
		}
		#endregion

		#region Sap
		if (skill is SapSkill)
		{
			SapSkill sSkill = (SapSkill)skill;

			int p = GameHelper.GetPlayer(game.Data.GetCardPosition(cardId));
			int opp = (p + 1) % 2;

			List<int> ovr = new List<int>(), targets = new List<int>(), replacements = new List<int>();

			// Replaces whole hands with the first cards of the matching stack; if a hand is larger
			// than its stack, an error is logged and the branch returns with whatever is already
			// in messages.
			if (sSkill.Owner != ParameterOwner.Enemy)
			{
				if (game.Data.Players[p].CardsHand.Count > game.Data.Players[p].CardsStack.Count)
				{
					Debug.LogError("Brak wystarczającej ilości kart na ręce gracza");
					return messages;
				}

				replacements.AddRange(game.Data.Players[p].CardsHand);
				for (int i = 0; i < Mathf.Min(game.Data.Players[p].CardsHand.Count, game.Data.Players[p].CardsStack.Count); i++)
					ovr.Add(game.Data.Players[p].CardsStack[i]);
				
			}
			if (sSkill.Owner != ParameterOwner.Player)
			{
				if (game.Data.Players[opp].CardsHand.Count > game.Data.Players[opp].CardsStack.Count)
				{
					Debug.LogError("Brak wystarczającej ilości kart na ręce przeciwnika");
					return messages;
				}

				replacements.AddRange(game.Data.Players[opp].CardsHand);
				for (int i = 0; i < game.Data.Players[opp].CardsHand.Count; i++)
					targets.Add(game.Data.Players[opp].CardsStack[i]);
			}

			if (replacements.Count == 0)
				return messages;

			// Own replacements come first in ovr, then the opponent's, matching the order hands
			// were added to replacements.
			ovr.AddRange(targets);

			GameMessage m = new GameMessage(GameMessageType.REMOVE_AND_REPLACE,
				new object[] { GameMessageParameter.CardId0, replacements.ToArray(), GameMessageParameter.CardId1, ovr.ToArray(), GameMessageParameter.User, 1 });
			messages.Add(m);
			doneMessages.Add(m.ToDoneMessage());
		}
		#endregion

		#region Regenerate
		if (skill is RegenerateSkill)
		{
			RegenerateSkill sSkill = (RegenerateSkill)skill;

			List<int> targets = new List<int>();
			if (sSkill.Choose == ParameterChoose.False)
				targets.AddRange(sSkill.GetSkillRange(game, cardId));
			else
				targets.Add(sSkill.Choices[0]);

			if (targets.Count == 0)
			{
				alertId = sSkill.GetAlertId(game, cardId);
				return messages;
			}

			GameMessage m = new GameMessage(GameMessageType.RESET_RISK_AND_ELEMENT,
				new object[] { GameMessageParameter.Cards, targets.ToArray() });
			messages.Add(m);
			doneMessages.Add(m.ToDoneMessage());
		}
		#endregion

		#region Mess
		if (skill is MessSkill)
		{
			MessSkill sSkill = (MessSkill)skill;

			int targetSelected = -1;
			if (sSkill.Choose == ParameterChoose.True)
				targetSelected = sSkill.Choices[0];
			else if (sSkill.Choose == ParameterChoose.False)
				targetSelected = cardId;

			int opp = (GameHelper.GetPlayer(game.Data.GetCardPosition(targetSelected)) + 1) % 2;
			if (game.Data.Players[opp].CardsStack.Count > 0)
			{
				int target = game.Data.Players[opp].CardsStack[TequilaRandom.Main.Range<int>(0, game.Data.Players[opp].CardsStack.Count - 1)];
				GameMessage m = new GameMessage(GameMessageType.EXCHANGE_CARDS,
					new object[] { GameMessageParameter.CardId0, new int[] { targetSelected }, GameMessageParameter.CardId1, new int[] { target } });
				messages.Add(m);
				doneMessages.Add(m.ToDoneMessage());
			}
			else
			{
				alertId = 558;
				return messages;
			}
		}
		#endregion

		#region Capture
		if (skill is CaptureSkill)
		{
			CaptureSkill sSkill = (CaptureSkill)skill;

			int player = GameHelper.GetPlayer(game.Data.GetCardPosition(cardId));
			int opp = (player + 1) % 2;

			List<int> destroyed = new List<int>(), replacements = new List<int>();
			if (sSkill.Choose == ParameterChoose.True)
				destroyed.Add(sSkill.Choices[0]);
			else
				destroyed.AddRange(sSkill.GetSkillRange(game, cardId));

			// Each destroyed card needs a replacement from the top of the opponent's stack; with 2
			// destroyed cards, stack entries 0 and 1 are used, and too few stack cards logs an
			// error and returns.
			if (destroyed.Count > game.Data.Players[opp].CardsStack.Count)
			{
				Debug.LogError("Brak wystarczającej ilości kart w talii przeciwnika");
				return messages;
			}
			for (int i = 0; i < destroyed.Count; i++)
				replacements.Add(game.Data.Players[opp].CardsStack[i]);

			if (destroyed.Count == 0)
				return messages;

			GameMessage m = new GameMessage(GameMessageType.REMOVE_AND_REPLACE,
				new object[] { GameMessageParameter.CardId0, destroyed.ToArray(), GameMessageParameter.CardId1, replacements.ToArray(), GameMessageParameter.User, 0 });
			messages.Add(m);
			doneMessages.Add(m.ToDoneMessage());
        }
		#endregion

		#region CursedTotem
		if (skill is CursedTotemSkill)
		{
			CursedTotemSkill sSkill = (CursedTotemSkill)skill;

			// Element Off is rejected with a logged error before anything else.
			if (sSkill.Element == ParameterElement.Off)
            {
                Debug.LogError("Wrong element parameter set");
				return messages;
            }

            int player = GameHelper.GetPlayer(game.Data.GetCardPosition(cardId));
			int opp = (player + 1) % 2;

			int range = 2;
			// target is a player index, or 2 for Owner All, and it is sent as User unchanged; the
			// branch needs at least one additional activation on the targeted side, or across both
			// sides for 2.
			int target = sSkill.Owner == ParameterOwner.Player ? player : (sSkill.Owner == ParameterOwner.Enemy ? opp : range);

			if (target == range)
			{
				if (game.Data.Players[player].AdditionalActivations.Count + game.Data.Players[opp].AdditionalActivations.Count < 1)
					return messages;
			}
			else if (game.Data.Players[target].AdditionalActivations.Count < 1)
				return messages;

			GameMessage m = new GameMessage(GameMessageType.CHANGE_ADDITIONAL_ACTIVATION_ELEMENT,
				new object[] { GameMessageParameter.Element, (int)sSkill.Element, GameMessageParameter.User, target });
			messages.Add(m);
			doneMessages.Add(m.ToDoneMessage());
		}
		#endregion

		// SKILL ANIMATIONS

		GenerateSkillAnimations(game, ref messages, cardId, skillId);

		// Done forms go last, after every animation block, and null entries are dropped first.
		doneMessages.RemoveAll(m => m == null);
		messages.AddRange(doneMessages);

		return messages;
	}


	/// <summary>
	/// Returns null when the skill needs no choice or its choice is settled, ERROR_INFO_MESSAGE
	/// when nothing can be chosen, or a REQUEST_CARD or REQUEST_SLOT listing the valid choices.
	/// </summary>
	private static GameMessage CheckNeedParameters(GameManager game, int cardId, int skillId, ref int alertId)
	{
		CardData selfData = game.Data.GetCardDataForLocalId(cardId);
		Skill activSkill = selfData.GetSkill(skillId);
		Skill.ChoiceType choiceType = activSkill.GetChoiceType();

		if (choiceType != Skill.ChoiceType.None)
		{
			List<int> skillRange = activSkill.GetSkillRange(game, cardId);

			// A single candidate with automatic choice enabled is saved into the skill and the
			// check is run again on the updated skill, so the player is not asked to pick it.
			if (skillRange.Count == 1 && activSkill.UseAutomaticChoice())
			{
				activSkill.SaveParameter(skillRange[0]);
                return CheckNeedParameters(game, cardId, skillId, ref alertId);
			}
			
			if (skillRange.Count == 0)
			{
				alertId = activSkill.GetAlertId(game, cardId);
				return new GameMessage(GameMessageType.ERROR_INFO_MESSAGE);
			}

			// The choice type picks between a card request and a slot request; Choices lists the
			// current skill range as an int array.
			return new GameMessage(
				choiceType == Skill.ChoiceType.Cards ? GameMessageType.REQUEST_CARD : GameMessageType.REQUEST_SLOT,
				new object[] { GameMessageParameter.CardId, cardId, GameMessageParameter.SkillId, skillId, GameMessageParameter.Choices, activSkill.GetSkillRange(game, cardId).ToArray() });
		}
		
		return null;
	}

	/// <summary>
	/// Rebuilds messages in place: skill-state changes and their animation block first, then the
	/// skill's own messages, then one block of animations derived from them, then a final block of
	/// deferred animations.
	/// </summary>
	private static void GenerateSkillAnimations(GameManager game, ref List<GameMessage> messages, int cardId, int skillId)
	{
		List<GameMessage> skillAnimationMessages = new List<GameMessage>(), doneMessages = new List<GameMessage>(), feedMessages = new List<GameMessage>();

		// we could not do this loop above because otherwise skill animation would be prepared before skill is used...

		for (int i = 0; i < messages.Count; i++)
			feedMessages.Add(messages[i]);
		
		// The original messages now live only in feedMessages; messages is refilled from scratch
		// in the new order.
		messages.Clear();
		CardData self = game.Data.GetCardDataForLocalId(cardId);
		Skill activSkill = self.GetSkill(skillId);

		// after skill (unit used skill or alert shown)
		if (feedMessages.Count > 0 && feedMessages[0].Type != GameMessageType.REQUEST_CARD && feedMessages[0].Type != GameMessageType.REQUEST_SLOT)
		{
			messages.Add(new GameMessage(GameMessageType.CHANGE_SKILLS_STATE,
				new object[] { GameMessageParameter.CardId, new int[] { cardId }, GameMessageParameter.SkillId, new int[] { skillId }, GameMessageParameter.State, new int[] { (int)Skill.State.TurnOff } }));
			skillAnimationMessages.Add(new GameMessage(GameMessageType.ANIM_CHANGE_SKILLS_STATE,
				new object[] { GameMessageParameter.CardId, new int[] { cardId }, GameMessageParameter.SkillId, new int[] { skillId }, GameMessageParameter.State, new int[] { (int)Skill.State.State }, GameMessageParameter.OldValue, new int[] { (int)activSkill.SkillState } }));
		}

		// disable skills once used
		if (feedMessages.Count == 0 && activSkill.Activation == default(ParameterActivation))
		{
            if (activSkill.MechanicsId == MechanicsId.CHANGE_HP || activSkill.MechanicsId == MechanicsId.DISPOSABLE || activSkill.MechanicsId == MechanicsId.RISKY || activSkill.MechanicsId == MechanicsId.STABILIZE || activSkill.MechanicsId == MechanicsId.TRICK || activSkill.MechanicsId == MechanicsId.UNDEAD || activSkill.MechanicsId == MechanicsId.DEVOUR || activSkill.MechanicsId == MechanicsId.ADD_CARD || activSkill.MechanicsId == MechanicsId.UNTARGETABLE)
			{
				messages.Add(new GameMessage(GameMessageType.CHANGE_SKILLS_STATE,
					new object[] { GameMessageParameter.CardId, new int[] { cardId }, GameMessageParameter.SkillId, new int[] { skillId }, GameMessageParameter.State, new int[] { 2 } }));
				skillAnimationMessages.Add(new GameMessage(GameMessageType.ANIM_CHANGE_SKILLS_STATE,
					new object[] { GameMessageParameter.CardId, new int[] { cardId }, GameMessageParameter.SkillId, new int[] { skillId }, GameMessageParameter.State, new int[] { 2 }, GameMessageParameter.OldValue, new int[] { (int)activSkill.SkillState } }));
			}
		}

		// disable skills for banner
		if (feedMessages.Count == 0 && activSkill.Activation == ParameterActivation.Scroll && activSkill.MechanicsId == MechanicsId.BANNER)
		{
			messages.Add(new GameMessage(GameMessageType.CHANGE_SKILLS_STATE,
				new object[] { GameMessageParameter.CardId, new int[] { cardId }, GameMessageParameter.SkillId, new int[] { skillId }, GameMessageParameter.State, new int[] { 2 } }));
			skillAnimationMessages.Add(new GameMessage(GameMessageType.ANIM_CHANGE_SKILLS_STATE,
				new object[] { GameMessageParameter.CardId, new int[] { cardId }, GameMessageParameter.SkillId, new int[] { skillId }, GameMessageParameter.State, new int[] { 2 }, GameMessageParameter.OldValue, new int[] { (int)activSkill.SkillState } }));
		}

		// For default and Scroll activations, the first skill of the round is marked through the
		// GUI; a later one in the same round consumes an additional activation of this card's
		// element.
		if (activSkill.Activation == default(ParameterActivation) || activSkill.Activation == ParameterActivation.Scroll)
		{
			if (skillAnimationMessages.Count > 0)
			{
				int player = GameHelper.GetPlayer(game.Data.GetCardPosition(cardId));

				if (!game.Data.WasSkillUsedInThisRound)
					skillAnimationMessages.Add(new GameMessage(GameMessageType.ANIM_GUI_SKILL_USED,
						new object[] { GameMessageParameter.User, player, GameMessageParameter.Value, game.Data.RoundCounter }));
				else
				{
					messages.Add(new GameMessage(GameMessageType.ADDITIONAL_ACTIVATION_USED,
						new object[] { GameMessageParameter.User, player, GameMessageParameter.Element, (int)self.Element }));
					skillAnimationMessages.Add(new GameMessage(GameMessageType.ANIM_ADDITIONAL_ACTIVATION_USED,
						new object[] { GameMessageParameter.User, player, GameMessageParameter.Element, (int)self.Element }));
				}
			}
		}
		
		if (skillAnimationMessages.Count > 0)
		{
			messages.Add(new GameMessage(GameMessageType.ANIM_BLOCK_BEGIN));
			messages.AddRange(skillAnimationMessages);
			messages.Add(new GameMessage(GameMessageType.ANIM_BLOCK_END));
		}

		// The skill's own messages follow the skill-state block, so state changes from the skill
		// are applied after it is marked used.
		messages.AddRange(feedMessages);
		skillAnimationMessages.Clear();

		// Scans the new list, including the skill-state messages added above; a
		// CHANGE_SKILLS_STATE without F1 produces no animation here.
		for (int i = 0; i < messages.Count; i++)
		{
			switch (messages[i].Type)
			{
				case GameMessageType.CHANGE_ELEMENT:
				{
                    List<int> newColors = new List<int>();
					// Colors for the animation are taken from the message's Element array.
					int[] target = messages[i].IntTableParameters[GameMessageParameter.Cards];
					for (int j = 0; j < target.Length; j++)
						newColors.Add(messages[i].IntTableParameters[GameMessageParameter.Element][j]);

					// F1 marks element changes whose animation the skill branch has already built,
					// such as color transfer, mass enchant or surge.
					if (!messages[i].IntParameters.ContainsKey(GameMessageParameter.F1))
                        skillAnimationMessages.Add(new GameMessage(GameMessageType.ANIM_CHANGE_ELEMENT,
						new object[] { GameMessageParameter.Cards, target, GameMessageParameter.Element, newColors.ToArray() }));
				}
				break;
				case GameMessageType.SWITCH_CARDS:
					skillAnimationMessages.Add(new GameMessage(GameMessageType.ANIM_SWITCH_CARDS,
						new object[] { GameMessageParameter.CardId0, messages[i].IntTableParameters[GameMessageParameter.CardId0], GameMessageParameter.CardId1, messages[i].IntTableParameters[GameMessageParameter.CardId1] }));
					break;
				case GameMessageType.CLEAR_PLEDGE:
					skillAnimationMessages.Add(new GameMessage(GameMessageType.ANIM_CLEAR_PLEDGE,
						new object[] { GameMessageParameter.SlotId, messages[i].IntTableParameters[GameMessageParameter.SlotId], GameMessageParameter.State, 0 }));
					break;
				case GameMessageType.MOVE_CARD:
					skillAnimationMessages.Add(new GameMessage(GameMessageType.ANIM_MOVE_CARD,
						new object[] { GameMessageParameter.CardId, messages[i].IntParameters[GameMessageParameter.CardId], GameMessageParameter.SlotId, messages[i].IntParameters[GameMessageParameter.SlotId] }));
					break;
				case GameMessageType.EXCHANGE_CARDS:
					// Exchanges play a special step on the acting card in the main block, and the
					// exchange animation itself is deferred to the final block.
					skillAnimationMessages.Add(new GameMessage(GameMessageType.ANIM_SPECIAL_STEP,
						new object[] { GameMessageParameter.Cards, new[] { cardId }, GameMessageParameter.SkillId, skillId }));
                    doneMessages.Add(new GameMessage(GameMessageType.ANIM_EXCHANGE_CARDS,
						new object[] { GameMessageParameter.CardId0, messages[i].IntTableParameters[GameMessageParameter.CardId0], GameMessageParameter.CardId1, messages[i].IntTableParameters[GameMessageParameter.CardId1] }));
					break;
				case GameMessageType.EXCHANGE_CARDS_WITH_ENEMY:
					skillAnimationMessages.Add(new GameMessage(GameMessageType.ANIM_EXCHANGE_CARDS_WITH_ENEMY,
						new object[] { GameMessageParameter.CardId0, messages[i].IntTableParameters[GameMessageParameter.CardId0], GameMessageParameter.CardId1, messages[i].IntTableParameters[GameMessageParameter.CardId1] }));
					break;
				case GameMessageType.CHANGE_VALUE:
					// CHANGE_VALUE with an Offset, as from Switch, has its animation deferred to
					// the final block so it plays after the switch.
					if (messages[i].IntParameters.ContainsKey(GameMessageParameter.Offset))
						doneMessages.Add(new GameMessage(GameMessageType.ANIM_CHANGE_VALUE,
							new object[] { GameMessageParameter.Cards, messages[i].IntTableParameters[GameMessageParameter.Cards], GameMessageParameter.Value, messages[i].IntTableParameters[GameMessageParameter.Value],
								GameMessageParameter.OldValue, messages[i].IntTableParameters[GameMessageParameter.OldValue], GameMessageParameter.Offset, messages[i].IntParameters[GameMessageParameter.Offset] }));
					else
						skillAnimationMessages.Add(new GameMessage(GameMessageType.ANIM_CHANGE_VALUE,
							new object[] { GameMessageParameter.Cards, messages[i].IntTableParameters[GameMessageParameter.Cards], GameMessageParameter.Value, messages[i].IntTableParameters[GameMessageParameter.Value],
								GameMessageParameter.OldValue, messages[i].IntTableParameters[GameMessageParameter.OldValue] }));
					break;
				case GameMessageType.CHANGE_SKILLS_STATE:
					if (messages[i].IntParameters.ContainsKey(GameMessageParameter.F1))
					{
						if (messages[i].IntParameters[GameMessageParameter.F1] == 0)
							skillAnimationMessages.Add(new GameMessage(GameMessageType.ANIM_DISABLE_SKILLS,
							new object[] { GameMessageParameter.CardId, messages[i].IntTableParameters[GameMessageParameter.CardId], GameMessageParameter.SkillId, messages[i].IntTableParameters[GameMessageParameter.SkillId],
								GameMessageParameter.State, messages[i].IntTableParameters[GameMessageParameter.State], GameMessageParameter.OldValue, messages[i].IntTableParameters[GameMessageParameter.OldValue]}));
						else
							skillAnimationMessages.Add(new GameMessage(GameMessageType.ANIM_ENABLE_SKILLS,
							new object[] { GameMessageParameter.CardId, messages[i].IntTableParameters[GameMessageParameter.CardId], GameMessageParameter.SkillId, messages[i].IntTableParameters[GameMessageParameter.SkillId],
								GameMessageParameter.State, messages[i].IntTableParameters[GameMessageParameter.State], GameMessageParameter.OldValue, messages[i].IntTableParameters[GameMessageParameter.OldValue] }));
					}
					break;
				case GameMessageType.COPY_SKILL:
					skillAnimationMessages.Add(new GameMessage(GameMessageType.ANIM_COPY_SKILL,
						new object[] { GameMessageParameter.CardId0, messages[i].IntParameters[GameMessageParameter.CardId0], GameMessageParameter.Position, messages[i].IntParameters[GameMessageParameter.Position],
							GameMessageParameter.CardId1, messages[i].IntParameters[GameMessageParameter.CardId1], GameMessageParameter.SkillId, messages[i].IntParameters[GameMessageParameter.SkillId] }));
					break;
				case GameMessageType.TURN_OFF_ACTIVATION:
					skillAnimationMessages.Add(new GameMessage(GameMessageType.ANIM_SPECIAL_STEP,
						new object[] { GameMessageParameter.Cards, new[] { cardId }, GameMessageParameter.SkillId, skillId, GameMessageParameter.User, messages[i].IntParameters[GameMessageParameter.User],
							GameMessageParameter.Value, messages[i].IntParameters[GameMessageParameter.Value] }));
					break;
				case GameMessageType.ADD_ACTIVATION:
					skillAnimationMessages.Add(new GameMessage(GameMessageType.ANIM_ADD_ACTIVATION,
						new object[] { GameMessageParameter.User, messages[i].IntParameters[GameMessageParameter.User], GameMessageParameter.Element, messages[i].IntParameters[GameMessageParameter.Element],
							GameMessageParameter.CardId, messages[i].IntParameters[GameMessageParameter.CardId], GameMessageParameter.SkillId, messages[i].IntParameters[GameMessageParameter.SkillId] }));
					break;
				case GameMessageType.REMOVE_SCROLL:
					skillAnimationMessages.Add(new GameMessage(GameMessageType.ANIM_REMOVE_SCROLL,
						new object[] { GameMessageParameter.User, messages[i].IntParameters[GameMessageParameter.User], GameMessageParameter.CardId0, messages[i].IntParameters[GameMessageParameter.CardId0],
							GameMessageParameter.CardId1, messages[i].IntParameters[GameMessageParameter.CardId1], GameMessageParameter.SkillId, messages[i].IntParameters[GameMessageParameter.SkillId] }));
					break;
				case GameMessageType.COPY_CARDS:
					// One skill id per source card, giving ANIM_COPY_CARDS a SkillId array the
					// same length as CardId0.
					int[] skills = new int[messages[i].IntTableParameters[GameMessageParameter.CardId0].Length];
                    ArrayExtender.Fill(skills, skillId);
					skillAnimationMessages.Add(new GameMessage(GameMessageType.ANIM_COPY_CARDS,
						new object[] { GameMessageParameter.CardId0, messages[i].IntTableParameters[GameMessageParameter.CardId0], GameMessageParameter.CardId1, messages[i].IntTableParameters[GameMessageParameter.CardId1],
							GameMessageParameter.SkillId, skills }));
					break;
				// Peace passes a SkillId with its pledge and Armageddon does not; the animation
				// carries it only when present.
				case GameMessageType.PLEDGE_CARDS:
					if (messages[i].IntParameters.ContainsKey(GameMessageParameter.SkillId))
						skillAnimationMessages.Add(new GameMessage(GameMessageType.ANIM_PLEDGE_CARDS,
							new object[] { GameMessageParameter.Cards, messages[i].IntTableParameters[GameMessageParameter.Cards], GameMessageParameter.SkillId, messages[i].IntParameters[GameMessageParameter.SkillId] }));
					else
						skillAnimationMessages.Add(new GameMessage(GameMessageType.ANIM_PLEDGE_CARDS,
							new object[] { GameMessageParameter.Cards, messages[i].IntTableParameters[GameMessageParameter.Cards] }));
					break;
				case GameMessageType.HIDE_CARDS:
					skillAnimationMessages.Add(new GameMessage(GameMessageType.ANIM_HIDE_CARDS,
						new object[] { GameMessageParameter.Cards, messages[i].IntTableParameters[GameMessageParameter.Cards], GameMessageParameter.Value, messages[i].IntTableParameters[GameMessageParameter.Value] }));
					break;
				case GameMessageType.MOVE_MULTIPLIER:
					// Multiplier animations are skipped while the multiplier value is 1, read from
					// game.Data at this point.
					if (game.Data.Multiplier.Value != 1)
					skillAnimationMessages.Add(new GameMessage(GameMessageType.ANIM_MOVE_MULTIPLIER,
						new object[] { GameMessageParameter.SlotId, messages[i].IntParameters[GameMessageParameter.SlotId] }));
					break;
				case GameMessageType.REVERSE_MULTIPLIER:
					skillAnimationMessages.Add(new GameMessage(GameMessageType.ANIM_REVERSE_MULTIPLIER));
					break;
				case GameMessageType.UPGRADE_MULTIPLIER:
					if (game.Data.Multiplier.Value != 1)
						skillAnimationMessages.Add(new GameMessage(GameMessageType.ANIM_UPGRADE_MULTIPLIER,
							new object[] { GameMessageParameter.Value, messages[i].IntParameters[GameMessageParameter.Value] }));
					break;
				case GameMessageType.HEAL_PLAYER:
					skillAnimationMessages.Add(new GameMessage(GameMessageType.ANIM_HEAL_PLAYER,
						new object[] { GameMessageParameter.User, messages[i].IntParameters[GameMessageParameter.User], GameMessageParameter.Power, messages[i].IntParameters[GameMessageParameter.Power],
							GameMessageParameter.CardId, messages[i].IntParameters[GameMessageParameter.CardId], GameMessageParameter.SkillId, messages[i].IntParameters[GameMessageParameter.SkillId] }));
					break;
				case GameMessageType.SUBSTITUTE_CARD:
					skillAnimationMessages.Add(new GameMessage(GameMessageType.ANIM_SUBSTITUTE_CARD,
						new object[] { GameMessageParameter.CardId0, messages[i].IntTableParameters[GameMessageParameter.CardId0], GameMessageParameter.CardId1, messages[i].IntTableParameters[GameMessageParameter.CardId1] }));
					break;
				case GameMessageType.ADD_CARD:
					skillAnimationMessages.Add(new GameMessage(GameMessageType.ANIM_ADD_CARD,
						new object[] { GameMessageParameter.User, messages[i].IntParameters[GameMessageParameter.User], GameMessageParameter.CardId0, messages[i].IntParameters[GameMessageParameter.CardId0], GameMessageParameter.CardId1, messages[i].IntParameters[GameMessageParameter.CardId1] }));
					break;
				case GameMessageType.REMOVE_AND_REPLACE:
					skillAnimationMessages.Add(new GameMessage(GameMessageType.ANIM_REMOVE_AND_REPLACE,
						new object[] { GameMessageParameter.CardId0, messages[i].IntTableParameters[GameMessageParameter.CardId0], GameMessageParameter.CardId1, messages[i].IntTableParameters[GameMessageParameter.CardId1], GameMessageParameter.User, messages[i].IntParameters[GameMessageParameter.User] }));
					break;
				case GameMessageType.RESET_RISK_AND_ELEMENT:
					skillAnimationMessages.Add(new GameMessage(GameMessageType.ANIM_RESET_RISK_AND_ELEMENT,
						new object[] { GameMessageParameter.Cards, messages[i].IntTableParameters[GameMessageParameter.Cards] }));
					break;
				case GameMessageType.CHANGE_ADDITIONAL_ACTIVATION_ELEMENT:
					skillAnimationMessages.Add(new GameMessage(GameMessageType.ANIM_CHANGE_ADDITIONAL_ACTIVATION_ELEMENT,
						new object[] { GameMessageParameter.Element, messages[i].IntParameters[GameMessageParameter.Element], GameMessageParameter.User, messages[i].IntParameters[GameMessageParameter.User] }));
                    break;
			}
		}

		if (skillAnimationMessages.Count > 0)
		{
			messages.Add(new GameMessage(GameMessageType.ANIM_BLOCK_BEGIN));
			messages.AddRange(skillAnimationMessages);
			messages.Add(new GameMessage(GameMessageType.ANIM_BLOCK_END));
		}

        if (doneMessages.Count > 0)
		{
			messages.Add(new GameMessage(GameMessageType.ANIM_BLOCK_BEGIN));
			messages.AddRange(doneMessages);
			messages.Add(new GameMessage(GameMessageType.ANIM_BLOCK_END));
		}
	}

	/// <summary>
	/// Fires the trap of the facing card on a fresh placement: the placing player takes damage
	/// equal to the placed card's Value, and the trap card may turn to ash and hurt its own owner.
	/// Messages are appended directly, with the state animations built here rather than in
	/// GenerateSkillAnimations.
	/// </summary>
	private static void CheckTrap(GameManager game, int player, SlotID slot, int cardId, ref List<GameMessage> messages)
	{
		int oppositeCard = GameHelper.GetOppositeCard(game, cardId);

		if (oppositeCard >= 0)
		{
			CardData opposed = game.Data.GetCardDataForLocalId(oppositeCard);

			// The trap is found by mechanics id and cast with as; the code relies on a TRAP
			// mechanic always belonging to a TrapSkill.
			if (opposed.ContainsSkillById(MechanicsId.TRAP))
			{
				TrapSkill opposedSkill = (opposed.GetSkillById(MechanicsId.TRAP) as TrapSkill);
				int value = game.Data.GetCardDataForLocalId(cardId).Value;

				// Placing a card of value 6 at 5 HP sends Power 5 and records the trap owner as
				// winner.
				if (game.Data.Players[player].HP <= value)
				{
					messages.Add(new GameMessage(GameMessageType.HIT_FROM_SKILL,
						new object[] { GameMessageParameter.User, player, GameMessageParameter.Power, Mathf.Min(value, game.Data.Players[player].HP) }));
					GameLogic.IsGameOver = (player + 1) % 2;
				}
				else
				{
					messages.Add(new GameMessage(GameMessageType.HIT_FROM_SKILL,
						new object[] { GameMessageParameter.User, player, GameMessageParameter.Power, value }));
				}

				messages.Add(new GameMessage(GameMessageType.ANIM_BLOCK_BEGIN, new object[] { }));
				// Only an animation of the trap skill's state change is emitted here; OldValue is
				// fixed to TurnOn rather than read from the skill.
				messages.Add(new GameMessage(GameMessageType.ANIM_CHANGE_SKILLS_STATE,
						new object[] { GameMessageParameter.CardId, new int[] { oppositeCard }, GameMessageParameter.SkillId, new int[] { opposedSkill.Id }, GameMessageParameter.State, new int[] { (int)Skill.State.State }, GameMessageParameter.OldValue, new int[] { (int)Skill.State.TurnOn } }));
				messages.Add(new GameMessage(GameMessageType.ANIM_ACTIVATE_TRAP,
					new object[] { GameMessageParameter.CardId, cardId, GameMessageParameter.User, player, GameMessageParameter.Power, value, GameMessageParameter.Time, game.Data.Players[player].HP <= value ? 13 : 1 }));

				if (opposedSkill.TurnAsh == ParameterTurnToAsh.True)
				{
					// The state and animation messages for the ash are added together, since this
					// path does not go through GenerateSkillAnimations.
					messages.Add(new GameMessage(GameMessageType.CHANGE_ELEMENT,
					new object[] { GameMessageParameter.Cards, new[] { oppositeCard }, GameMessageParameter.Element, new int[] { 0 } }));
					messages.Add(new GameMessage(GameMessageType.ANIM_CHANGE_ELEMENT,
					new object[] { GameMessageParameter.Cards, new[] { oppositeCard }, GameMessageParameter.Element, new int[] { 0 } }));
				}

				if (opposedSkill.SelfDamage > 0)
				{
					// The trap owner's self damage uses the same lethal rule; if the placer
					// already died above, IsGameOver becomes 2, otherwise the placer wins.
					if (game.Data.Players[(player + 1) % 2].HP <= opposedSkill.SelfDamage)
					{
						messages.Add(new GameMessage(GameMessageType.HIT_FROM_SKILL,
							new object[] { GameMessageParameter.User, (player + 1) % 2, GameMessageParameter.Power, Mathf.Min(opposedSkill.SelfDamage, game.Data.Players[(player + 1) % 2].HP) }));
						GameLogic.IsGameOver = GameLogic.IsGameOver >= 0 ? 2 : GameHelper.GetPlayer(game.Data.GetCardPosition(cardId));
					}
					else
					{
						messages.Add(new GameMessage(GameMessageType.HIT_FROM_SKILL,
						new object[] { GameMessageParameter.User, (player + 1) % 2, GameMessageParameter.Power, opposedSkill.SelfDamage }));
					}

					messages.Add(new GameMessage(GameMessageType.ANIM_HIT_FROM_SKILL,
							new object[] { GameMessageParameter.User, (player + 1) % 2, GameMessageParameter.Power, opposedSkill.SelfDamage, GameMessageParameter.CardId, oppositeCard, GameMessageParameter.SkillId, opposedSkill.Id,
						GameMessageParameter.Time, game.Data.Players[(player + 1) % 2].HP <= opposedSkill.SelfDamage ? 13 : 1 }));
				}

				// Closes the block opened before the state animation, so trap effects play as one
				// group before the rest of ProcessCard.
				messages.Add(new GameMessage(GameMessageType.ANIM_BLOCK_END, new object[] { }));
			}
		}
	}
}
