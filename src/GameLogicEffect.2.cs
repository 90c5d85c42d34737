/*
 * Turns a card placement or a skill activation into an ordered list of GameMessage entries for
 * other code to apply and animate; the only state written here is the shared GameLogic.IsGameOver
 * winner field. ProcessCard adds the put animation, runs CheckTrap, and for non-scroll slots
 * resolves the card's instant skill through ProcessSkill. ProcessSkill calls ProcessSkillLogic,
 * which either returns one card or slot request from CheckNeedParameters or runs SkillLogic.
 * SkillLogic picks a branch by the skill's runtime type and collects state-changing messages and
 * their done counterparts. It then passes the list to GenerateSkillAnimations, which wraps it in
 * derived animation blocks, and appends the done messages last.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Has only static methods, so every result depends on the GameManager passed in plus the static
/// GameLogic.IsGameOver, which several branches write when a hit is lethal.
/// </summary>
public class GameLogicEffect
{
	#region ProcessCard
	/// <summary>
	/// Builds every message for one card being put into a slot by a player. The order is put
	/// animation, trap messages, instant skill messages, optional multiplier glow, CARD_PUT_DONE,
	/// and GAME_OVER if a winner has been recorded by then.
	/// </summary>
	public static List<GameMessage> ProcessCard(GameManager game, int player, SlotID slot, int cardId)
	{
		List<GameMessage> res = new List<GameMessage >();

		// The put animation goes first so that any trap hit appended by CheckTrap follows it in
		// the list.
		GameLogic.AddAnimations(
			new GameMessage (GameMessageType.ANIM_CARD_PUT,
				GameMessageParameter.CardId, cardId, GameMessageParameter.User, player, GameMessageParameter.SlotId, (int)slot
			),
			ref res
		);
		// CheckTrap runs before the scroll-slot test, so trap handling is tried for every
		// placement, and its hits and IsGameOver change happen before any instant skill resolves.
		CheckTrap(game, player, slot, cardId, ref res);
		// Scroll placements stop here: no instant skill, no multiplier glow and no GAME_OVER
		// message are added, even if CheckTrap has just set IsGameOver.
		if (GameHelper.IsScrollSlot(slot)) {
			res.Add (new GameMessage (GameMessageType.CARD_PUT_DONE));
			return res;
		}

		// A null result means the card has no instant skill, and that step adds nothing.
		Skill skill = game.Data.GetCardDataForLocalId (cardId).GetInstantSkill ();
		if (skill != null) {
			// process instant skills
			res.AddRange(ProcessSkill (game, cardId, skill.Id));
		}

		// The glow check looks at the slot facing the new card, so it fires only when the
		// placement creates a facing pair.
		SlotID otherSlot = GameHelper.GetOppositeSlot (slot);
		int cSlot, cId;
		// Splits the opposite slot into a player index (cSlot) and a slot index within that
		// player's GameSlots (cId).
		GameHelper.GetTableSlotInfo (otherSlot, out cSlot, out cId);
		// A TopCard of -1 marks an empty slot, so the glow can only appear when a card already
		// faces the new one.
		if (game.Data.Players [cSlot].GameSlots [cId].TopCard != -1) {
			// The multiplier counts if it sits on either side of the new pair.
			if (game.Data.Multiplier.Position == slot || game.Data.Multiplier.Position == otherSlot) {
				// With a multiplier value of 1 there is nothing to highlight, so no glow block is
				// added.
				if( game.Data.Multiplier.Value != 1) {
					res.Add(new GameMessage(GameMessageType.ANIM_BLOCK_BEGIN));
					res.Add(new GameMessage(GameMessageType.ANIM_MULTIPLIER_GLOW));
					res.Add(new GameMessage(GameMessageType.ANIM_BLOCK_END));
				}
			}
		}

		// CARD_PUT_DONE always comes after the skill and glow messages, so consumers can treat it
		// as the end of the placement.
		res.Add(new GameMessage(GameMessageType.CARD_PUT_DONE));

		// IsGameOver is negative while no winner is recorded; any value of 0 or more is sent as
		// the GAME_OVER User, including the value 2 that some branches store when both sides were
		// hit lethally.
		if (GameLogic.IsGameOver >= 0) {
			res.Add(new GameMessage (GameMessageType.GAME_OVER, GameMessageParameter.User, GameLogic.IsGameOver));
		}

		return res;
	}

	#endregion

	#region ProcessSkill
	/// <summary>
	/// Wraps ProcessSkillLogic with failure and start markers. A failed activation gets
	/// SKILL_ACTIVATION_NO_VALID_TARGETS plus an alert animation shown to the device player. A
	/// successful one that is not waiting on a choice gets BEFORE_SKILL inserted at the front.
	/// </summary>
	public static List<GameMessage> ProcessSkill(GameManager game, int cardId, int skillId)
	{
		// Default alert text id, passed by ref; a branch that fails or finds no target can replace
		// it with a more specific id.
		int alertId = 537;
		// The same alertId variable is updated by CheckNeedParameters and SkillLogic, so after
		// this call it holds whatever the last failing check chose.
		List<GameMessage> messages = ProcessSkillLogic(game, cardId, skillId, ref alertId);
		// Failure means either an empty result for a skill that is not instant, or a list that
		// starts with the ERROR_INFO_MESSAGE produced by CheckNeedParameters. An empty result from
		// an instant skill is returned empty with no alert.
		if ((messages.Count == 0 && SkillsInterface.GetSkillById (skillId).Activation != ParameterActivation.Instant) ||
			(messages.Count > 0 && messages[0].Type == GameMessageType.ERROR_INFO_MESSAGE)) {
			// The failure messages are appended after any ERROR_INFO_MESSAGE already present, not
			// in place of it.
			messages.Add (new GameMessage (GameMessageType.SKILL_ACTIVATION_NO_VALID_TARGETS, GameMessageParameter.CardId, cardId, GameMessageParameter.SkillId, skillId));

			messages.Add(new GameMessage(GameMessageType.ANIM_BLOCK_BEGIN));
			// The alert is addressed to game.Options.DevicePlayer, not to the owner of the card.
			messages.Add(new GameMessage(GameMessageType.ANIM_SHOW_ALLERT, GameMessageParameter.TextId, alertId, GameMessageParameter.User, game.Options.DevicePlayer));
			messages.Add(new GameMessage(GameMessageType.ANIM_BLOCK_END));
		}
		else {
			// While any message is still a request for a player choice, BEFORE_SKILL is held back
			// and the list is returned as the request alone.
			if (messages.Find(msg => msg.IsRequest) == null) {
				// Add BEFORE_SKILL
				messages.Insert(0, new GameMessage(GameMessageType.BEFORE_SKILL, GameMessageParameter.CardId, cardId, GameMessageParameter.SkillId, skillId));
			}
		}
		return messages;
	}

	/// <summary>
	/// Public entry that returns the raw skill messages without the BEFORE_SKILL or failure markers
	/// added by ProcessSkill. A skill that needs a choice stops at its request or error message;
	/// only a skill with no choice type reaches SkillLogic.
	/// </summary>
	public static List<GameMessage> ProcessSkillLogic(GameManager game, int cardId, int skillId, ref int alertId)
	{
		List<GameMessage> messages = new List<GameMessage> ();

		// A non-null message is either a REQUEST_CARD/REQUEST_SLOT to show the player or an
		// ERROR_INFO_MESSAGE when no candidates exist; in both cases SkillLogic must not run yet.
		GameMessage msg = CheckNeedParameters (game, cardId, skillId, ref alertId);
		if (msg != null) {
			messages.Add (msg);
			return messages;
		}
		
		return SkillLogic (game, cardId, skillId, ref alertId);
	}

	/// <summary>
	/// Resolves one skill of the card into state messages. Each "skill is X" block tests the
	/// runtime type and fills messages and doneMessages. A block that returns early exits with
	/// whatever was added so far, usually nothing, and skips GenerateSkillAnimations and the done
	/// messages. Blocks that finish normally fall through to the shared tail at the end of the
	/// method.
	/// </summary>
	private static List<GameMessage> SkillLogic (GameManager game, int cardId, int skillId, ref int alertId)
	{
		// Holds the state-changing messages and any inline animation blocks, in the order the
		// player should see them.
		List<GameMessage> messages = new List<GameMessage> ();
		List<GameMessage> doneMessages = new List<GameMessage> ();
		
		CardData card = game.Data.GetCardDataForLocalId (cardId);
		Skill skill = card.GetSkill (skillId);

		// CHAMELEON
		if (skill is ChameleonSkill) {
			ChameleonSkill ChameleonSkill = (ChameleonSkill)skill;
			CardElement element;
			// With Choose off, the element is taken automatically, and only when the skill range
			// yields exactly one card; zero or several candidates produce the skill's own alert
			// and an empty result.
			if (ChameleonSkill.Choose == ParameterChoose.Off) {
				List<int> cards = ChameleonSkill.GetSkillRange (game, cardId);
				if (cards.Count == 1) {
					element = game.Data.GetCardDataForLocalId (cards [0]).Element;
				} else {
					alertId = ChameleonSkill.GetAlertId (game, cardId);
					return messages;
				}
			}
			else {
				// With a choice, Choices[0] holds the chosen card id, and the caster takes that
				// card's element.
				element = game.Data.GetCardDataForLocalId (ChameleonSkill.Choices [0]).Element;
			}
			// Only the caster changes: its element becomes the chosen or single candidate's
			// element.
			GameMessage change = new GameMessage (GameMessageType.CHANGE_ELEMENT, GameMessageParameter.Cards, new int[] { cardId }, GameMessageParameter.Element, new int[] { (int)element });
			messages.Add (change);
			doneMessages.Add (change.ToDoneMessage ());
		}

		// DISCOLOR
		if (skill is DiscolorSkill) {
			DiscolorSkill discolorSkill = (DiscolorSkill)skill;
			List<int> cards = new List<int>();
			List<int> newValues = new List<int>();
			// The chosen card is always added, so the count test below never sees an empty list;
			// the change sets Element 0 for the target.
			cards.Add (discolorSkill.Choices[0]);
			newValues.Add (0);
			if (cards.Count == 0) {
				alertId = discolorSkill.GetAlertId (game, skillId);
				return messages;
			}
			// TurnAsh also sets the caster itself to element 0 in the same CHANGE_ELEMENT message.
			if (discolorSkill.TurnAsh == ParameterTurnToAsh.True) {
				cards.Add (cardId);
				newValues.Add (0);
			}
			GameMessage change = new GameMessage (GameMessageType.CHANGE_ELEMENT, GameMessageParameter.Cards, cards.ToArray (), GameMessageParameter.Element, newValues.ToArray ());
			messages.Add (change);
			doneMessages.Add (change.ToDoneMessage ());
		}

		// HIDE
		if (skill is HideSkill) {
			HideSkill hideSkill = (HideSkill)skill;
			List<int> cards = new List<int>();
			List<int> values = new List<int>();
			// Without a choice the whole skill range is hidden; with a choice only Choices[0] is
			// hidden.
			if (hideSkill.Choose == ParameterChoose.Off) {
				List<int> ret = hideSkill.GetSkillRange (game, cardId);
				for (int i = 0; i < ret.Count; i++) {
					cards.Add (ret [i]);
				}
			}
			else {
				cards.Add (hideSkill.Choices [0]);
			}

			// Every hidden card gets the same hideSkill.Value, kept index-aligned with cards for
			// the HIDE_CARDS message.
			for (int i = 0; i < cards.Count; i++) {
				values.Add (hideSkill.Value);
			}
			if (cards.Count > 0) {
				GameMessage change = new GameMessage (GameMessageType.HIDE_CARDS, GameMessageParameter.Cards, cards.ToArray(), GameMessageParameter.Value, values.ToArray());
				messages.Add (change);
				doneMessages.Add (change.ToDoneMessage ());
			}
			else {
				// An empty automatic range leaves messages empty but does not return, so the
				// shared tail still runs over the empty list.
				alertId = hideSkill.GetAlertId (game, cardId);
			}
		}

		// ENCHANT
		if (skill is EnchantSkill) {
			EnchantSkill enchantSkill = (EnchantSkill)skill;

			List<int> cards = new List<int>();
			List<int> elements = new List<int>();
			List<int> skill_ids = new List<int>();
			// Every target gets the skill's Element, and skill_ids is filled with skillId for each
			// target; the caster is appended with -1 below when TurnAsh is set.
			if (enchantSkill.Choose == ParameterChoose.Off) {
				List<int> ret = enchantSkill.GetSkillRange (game, cardId);
				for (int i = 0; i < ret.Count; i++) {
					cards.Add (ret [i]);
					elements.Add ((int)enchantSkill.Element);
					skill_ids.Add (skillId);
				}
			}
			else {
				cards.Add (enchantSkill.Choices [0]);
				elements.Add ((int)enchantSkill.Element);
				skill_ids.Add (skillId);
			}
			// The alert is set from the enchant skill and the method returns before the animation
			// and change messages are built.
			if (cards.Count <= 0) {
				alertId = enchantSkill.GetAlertId (game, cardId);
				return messages;
			}
						
			// The caster joins the same lists with element 0, so one CHANGE_ELEMENT message both
			// enchants the targets and ashes the caster.
			if (enchantSkill.TurnAsh == ParameterTurnToAsh.True) {
				cards.Add (cardId);
				elements.Add (0);
				skill_ids.Add (-1);
			}

			// The special-step animation is placed before the state change so the effect plays
			// before the element swap is applied.
			messages.Add (new GameMessage(GameMessageType.ANIM_BLOCK_BEGIN));
			messages.Add (new GameMessage(GameMessageType.ANIM_SPECIAL_STEP, 
				GameMessageParameter.Cards, cards.ToArray(),
				GameMessageParameter.SkillId, skillId,
				GameMessageParameter.Element, elements.ToArray()
			));
			messages.Add (new GameMessage(GameMessageType.ANIM_BLOCK_END));

			GameMessage change = new GameMessage (GameMessageType.CHANGE_ELEMENT, GameMessageParameter.Cards, cards.ToArray (), GameMessageParameter.Element, elements.ToArray ());
			messages.Add (change);
			doneMessages.Add (change.ToDoneMessage ());
		
		}

		// CHANGE_VALUE
		if (skill is ChangeValueSkill) {
			ChangeValueSkill ChangeValueSkill = (ChangeValueSkill)skill;

			List<int> cards = new List<int>();
			List<int> values = new List<int>();
			List<int> oldValues = new List<int>();
			// New values are the old value plus the skill's Value, clamped at 0. For a card of
			// value 3 and a skill Value of -5, the new value is max(-2, 0) = 0 and the old value 3
			// is kept for the animation.
			if (ChangeValueSkill.Choose == ParameterChoose.Off) {
				List<int> ret = ChangeValueSkill.GetSkillRange (game, cardId);
				for (int i = 0; i < ret.Count; i++) {
					cards.Add (ret [i]);
					values.Add (Mathf.Max( game.Data.GetCardDataForLocalId (ret[i]).Value + ChangeValueSkill.Value, 0) );
					oldValues.Add (game.Data.GetCardDataForLocalId (ret[i]).Value);
				}
			}
			else {
				cards.Add (ChangeValueSkill.Choices [0]);
				values.Add (Mathf.Max( game.Data.GetCardDataForLocalId (ChangeValueSkill.Choices[0]).Value + ChangeValueSkill.Value, 0) );
				oldValues.Add (game.Data.GetCardDataForLocalId (ChangeValueSkill.Choices[0]).Value);
			}
			// An empty automatic range sets the alert and falls through to the tail with no change
			// message.
			if (cards.Count > 0) {
				GameMessage change = new GameMessage (GameMessageType.CHANGE_VALUE, GameMessageParameter.Cards, cards.ToArray (), GameMessageParameter.Value, values.ToArray (), GameMessageParameter.OldValue, oldValues.ToArray ());
				messages.Add (change);
				doneMessages.Add (change.ToDoneMessage ());
			}
			else {
				alertId = ChangeValueSkill.GetAlertId (game, cardId);
			}
		}

		// WINNER
		if (skill is WinnerSkill) {
			WinnerSkill WinnerSkill = (WinnerSkill)skill;

			// The caster wins only against an opposite card of the same element with a strictly
			// lower value; equal values fail. A caster of value 6 facing the same element at value
			// 4 turns that card to element 0.
			CardData oppCard = game.Data.GetCardDataForLocalId( GameHelper.GetOppositeCard(game, cardId));
			if (oppCard != null) {
				if (card.Element == oppCard.Element && card.Value > oppCard.Value) {
					messages.Add (new GameMessage (GameMessageType.ANIM_BLOCK_BEGIN));
					// The comparison animation lists the caster first and the opposite card
					// second, with win flags 1 and 0 in the same order.
					messages.Add (new GameMessage (GameMessageType.ANIM_RISK_COMPARISON, 
						GameMessageParameter.Cards, new int[]{ cardId, GameHelper.GetOppositeCard (game, cardId) }, 
						GameMessageParameter.Win, new int[]{ 1, 0 }));
					messages.Add (new GameMessage (GameMessageType.ANIM_BLOCK_END));

					GameMessage change = new GameMessage (
						GameMessageType.CHANGE_ELEMENT, 
						GameMessageParameter.Cards, new int[]{ GameHelper.GetOppositeCard (game, cardId) }, 
						GameMessageParameter.Element, new int[]{ 0 }
					);
					messages.Add (change);
					doneMessages.Add (change.ToDoneMessage ());
				} else {
					// Alert 551 is used when the elements differ and 525 when they match but the
					// value is not higher; 524 below is used when no card faces the caster.
					if (card.Element != oppCard.Element) {
						alertId = 551;
					} else {
						alertId = 525;
					}
				}
			} else {
				alertId = 524;
			}
		}

		// KILLER
		if (skill is KillerSkill) {
			KillerSkill KillerSkill = (KillerSkill)skill;

			CardData oppCard = game.Data.GetCardDataForLocalId( GameHelper.GetOppositeCard(game, cardId));
			if (oppCard != null) {
				// Bigger needs the opposite card's value above the skill Value, Smaller needs it
				// below, and Off accepts any opposite card. With Bigger and Value 5, an opposite
				// card of value 7 qualifies but one of value 5 does not.
				if ((KillerSkill.Comparison == ParameterComparison.Bigger && oppCard.Value > KillerSkill.Value) ||
					(KillerSkill.Comparison == ParameterComparison.Smaller && oppCard.Value < KillerSkill.Value) ||
				    (KillerSkill.Comparison == ParameterComparison.Off)) {
					// The comparison animation is only added when a comparison was made; with Off
					// only the special step plays before the target is set to element 0.
					if (KillerSkill.Comparison != ParameterComparison.Off) {
						messages.Add (new GameMessage (GameMessageType.ANIM_BLOCK_BEGIN));
						messages.Add (new GameMessage (GameMessageType.ANIM_RISK_COMPARISON, 
							GameMessageParameter.Cards, new int[]{ 
								GameHelper.GetOppositeCard(game, cardId) },
							GameMessageParameter.Win, new int[]{ 1 }));
						messages.Add (new GameMessage (GameMessageType.ANIM_BLOCK_END));
					}
					messages.Add (new GameMessage (GameMessageType.ANIM_BLOCK_BEGIN));
					messages.Add (new GameMessage (GameMessageType.ANIM_SPECIAL_STEP, 
						GameMessageParameter.Cards, new int[]{ 
							GameHelper.GetOppositeCard(game, cardId) 
					},
						GameMessageParameter.SkillId, skillId));
					messages.Add (new GameMessage (GameMessageType.ANIM_BLOCK_END));

					GameMessage change = new GameMessage (
						GameMessageType.CHANGE_ELEMENT, 
						GameMessageParameter.Cards, new int[]{ GameHelper.GetOppositeCard (game, cardId) }, 
						GameMessageParameter.Element, new int[]{ 0 }
					);
					messages.Add (change);
					doneMessages.Add (change.ToDoneMessage ());
				} else {
					// With Comparison Off this branch is never reached, so each failure here sets
					// alert 546 or 545 by the comparison kind.
					if (KillerSkill.Comparison == ParameterComparison.Bigger) {
						alertId = 546;
					}
					if (KillerSkill.Comparison == ParameterComparison.Smaller) {
						alertId = 545;
					}
				}
			} else {
				alertId = 524;
			}
		}

		//COLLABORATE
		if (skill is CollaborateSkill) {
			CollaborateSkill collaborateSkill = (CollaborateSkill)skill;
			// Damage is the number of cards in the skill range times the skill Value. With 3 cards
			// and Value 2, the opponent takes 6; a negative Value instead heals the caster's
			// owner.
			List<int> cards = collaborateSkill.GetSkillRange (game, cardId);
			int damage = cards.Count * collaborateSkill.Value;
			// The owner is found from the caster's slot position, and the opponent index is the
			// other one of the two players: owner 0 gives 1 and owner 1 gives 0.
			int otherUser = (GameHelper.GetPlayer(game.Data.GetCardPosition (cardId)) + 1) % 2;
			if (damage > 0) {
				// A lethal hit is capped at the remaining HP, so with HP 4 and damage 6 the hit
				// power is 4, and the caster's owner is recorded as winner in IsGameOver.
				if (game.Data.Players [otherUser].HP <= damage) {
					GameMessage hitG = new GameMessage (GameMessageType.HIT_FROM_SKILL,
						GameMessageParameter.User, otherUser, GameMessageParameter.Power, Mathf.Min(damage, game.Data.Players [otherUser].HP));
					messages.Add (hitG);
					doneMessages.Add (hitG.ToDoneMessage());
					GameLogic.IsGameOver = GameHelper.GetPlayer(game.Data.GetCardPosition (cardId));
				} else {
					GameMessage hitG = new GameMessage (GameMessageType.HIT_FROM_SKILL,
						GameMessageParameter.User, otherUser, GameMessageParameter.Power, damage);
					messages.Add (hitG);
					doneMessages.Add (hitG.ToDoneMessage());
				}
				// The animations come after the HIT_FROM_SKILL message; their Time value changes
				// from 1 to 13 when the hit is lethal.
				messages.Add(new GameMessage(GameMessageType.ANIM_BLOCK_BEGIN));
				messages.Add(new GameMessage(GameMessageType.ANIM_SPECIAL_STEP,
					GameMessageParameter.User, otherUser, GameMessageParameter.Cards, cards.ToArray(), GameMessageParameter.SkillId, skillId
				));
				messages.Add(new GameMessage(GameMessageType.ANIM_BLOCK_END));

				messages.Add(new GameMessage(GameMessageType.ANIM_BLOCK_BEGIN));
				// The animated Power is the full damage, not the capped value used in the hit
				// message.
				messages.Add (new GameMessage (GameMessageType.ANIM_HIT_FROM_SKILL, 
					GameMessageParameter.User, otherUser, 
					GameMessageParameter.Power, damage,
					GameMessageParameter.CardId, cardId,
					GameMessageParameter.SkillId, skillId,
					GameMessageParameter.Time, game.Data.Players[otherUser].HP <= damage ? 13 : 1
					));
				messages.Add(new GameMessage(GameMessageType.ANIM_BLOCK_END));
			} else if (damage < 0) {
				GameMessage hitG = new GameMessage (
					GameMessageType.HEAL_PLAYER,
					GameMessageParameter.User, (otherUser + 1) % 2, GameMessageParameter.Power, -damage,
					GameMessageParameter.CardId, cardId,
					GameMessageParameter.SkillId, skillId);
				messages.Add (hitG);
				doneMessages.Add (hitG.ToDoneMessage());
			} else {
				// Zero damage, from an empty range or a zero Value, sets the skill's alert and
				// adds no message.
				alertId = collaborateSkill.GetAlertId (game, cardId);
			}
		}
	
		// JUMP
		if (skill is JumpSkill) {
			JumpSkill jumpSkill = (JumpSkill)skill;
			int cardJumpId = -1, slotJumpId = -1;
			// Without a choice the caster moves to the slot in Choices[0]; with a choice
			// Choices[0] is the card and Choices[1] the slot.
			if (jumpSkill.Choose == ParameterChoose.Off) {
				cardJumpId = cardId;
				slotJumpId = jumpSkill.Choices [0];				
			}
			else {
				cardJumpId = jumpSkill.Choices [0];	
				slotJumpId = jumpSkill.Choices [1];
			}
			// A negative card or slot id means the choice was not filled, which sets the alert
			// instead of sending MOVE_CARD.
			if (cardJumpId >= 0 && slotJumpId >= 0) {
				GameMessage change = new GameMessage (
					GameMessageType.MOVE_CARD, 
					GameMessageParameter.CardId, cardJumpId, 
					GameMessageParameter.SlotId, slotJumpId
				);
				messages.Add (change);
				doneMessages.Add (change.ToDoneMessage ());			
			}
			else {
				alertId = jumpSkill.GetAlertId (game, cardId);
			}
		}
		
		// SWITCH
		if (skill is SwitchSkill) {
			SwitchSkill switchSkill = (SwitchSkill)skill;

			int switchC;
			// With Choose off the switch partner comes from the skill range and must be unique;
			// any other count sets the alert and returns.
			if (switchSkill.Choose == ParameterChoose.Off) {
				List<int> choices = switchSkill.GetSkillRange (game, cardId);
				if (choices.Count == 1) {
					switchC = choices [0];
				}
				else {
					alertId = switchSkill.GetAlertId (game, cardId);
					return messages;
				}
			}
			else {
				switchC = switchSkill.Choices [0];
			}

			GameMessage change = new GameMessage (
				GameMessageType.SWITCH_CARDS,
				GameMessageParameter.CardId0, new int[]{cardId},
				GameMessageParameter.CardId1, new int[]{switchC}
			);
			messages.Add (change);
			doneMessages.Add (change.ToDoneMessage ());

			// Against an enemy partner the caster also gets CHANGE_VALUE to 2 with Offset 1; the
			// Offset key makes GenerateSkillAnimations play its value animation after the others,
			// in the post block.
			if (switchSkill.Owner == ParameterOwner.Enemy) {
				GameMessage update = new GameMessage (
					GameMessageType.CHANGE_VALUE,
					GameMessageParameter.Cards, new int[]{ cardId },
					GameMessageParameter.Value, new int[]{ 2 },
					GameMessageParameter.OldValue, new int[]{ card.Value },
				    GameMessageParameter.Offset, 1
				);
				messages.Add (update);
				doneMessages.Add (update.ToDoneMessage ());
			}
		}

		// EXCHANGE
		if(skill is ExchangeSkill) {
			ExchangeSkill exchangeSkill = (ExchangeSkill)skill;

			int exchangeC = -1;
			// A Player-owned exchange swaps the caster itself; otherwise it swaps the card facing
			// the caster, which must exist.
			if (exchangeSkill.Owner == ParameterOwner.Player) {
				exchangeC = cardId;	
			}
			else {
				exchangeC = GameHelper.GetOppositeCard(game, cardId);
			}
			if (exchangeC < 0) {
				alertId = GameLogicHelper.GetAlertId (
							game, cardId, ParameterScope.This,
				             ParameterOwner.Enemy, ParameterElement.Off
				);
				return messages;
			}
			// The replacement is drawn from the stack of whoever owns the exchanged card, so an
			// enemy exchange uses the opponent's stack.
			int user = GameHelper.GetPlayer (game.Data.GetCardPosition (exchangeC));


			if (game.Data.Players [user].CardsStack.Count > 0) {
				// The replacement card is picked at random through TequilaRandom.Main.Range over
				// stack indices.
				int otherCard = game.Data.Players[user].CardsStack [TequilaRandom.Main.Range (0, game.Data.Players[user].CardsStack.Count - 1)];

				GameMessage change = new GameMessage (
					GameMessageType.EXCHANGE_CARDS,
					GameMessageParameter.CardId0, new int[]{ exchangeC },
					GameMessageParameter.CardId1, new int[]{ otherCard }
				);
				messages.Add (change);
				doneMessages.Add (change.ToDoneMessage ());
			}
			else {
				// An empty stack fails with alert 557 for the caster's own stack or 558 for the
				// opponent's.
				if (exchangeSkill.Owner == ParameterOwner.Player) {
					alertId = 557;
				}
				else {
					alertId = 558;
				}
				return messages;
			}

		}

		// SLOT_VALUE
		if (skill is SlotValueSkill) {
			SlotValueSkill slotValueSkill = (SlotValueSkill)skill;

			// Every slot in range gets the same skill Value in one CHANGE_SLOT_VALUE message; an
			// empty range adds nothing and leaves the alert unchanged.
			List<int> slots = slotValueSkill.GetSkillRange (game, cardId);
			List<int> values = new List<int> ();
			for (int i = 0; i < slots.Count; i++) {
				values.Add (slotValueSkill.Value);
			}
			if (slots.Count > 0) {
				GameMessage change = new GameMessage (
					GameMessageType.CHANGE_SLOT_VALUE,
					GameMessageParameter.SlotId, slots.ToArray(),
					GameMessageParameter.Value, values.ToArray()
				);
				messages.Add (change);
				doneMessages.Add (change.ToDoneMessage ());
			}
		}

		// PURGE
		if (skill is PurgeSkill) {
			PurgeSkill purgeSkill = (PurgeSkill)skill;

			List<int> slots = purgeSkill.GetSkillRange (game, cardId);
			List<int> removeIds = new List<int>();
			// Slots with no cards are collected first and removed afterwards, so the list is not
			// changed while it is being scanned.
			for (int i = 0; i < slots.Count; i++) {
				int user = GameHelper.GetPlayer ((SlotID)slots [i]);
				if (game.Data.Players [user].GetGameSlot ((SlotID)slots [i]).Cards.Count <= 0) {
					removeIds.Add (slots [i]);
				}
			}
			for (int i = 0; i < removeIds.Count; i++) {
				slots.Remove (removeIds [i]);
			}

			// CLEAR_PLEDGE is only sent for slots that still hold cards; if none remain, the
			// skill's alert is set.
			if (slots.Count > 0) {
				GameMessage change = new GameMessage (
					GameMessageType.CLEAR_PLEDGE,
					GameMessageParameter.SlotId, slots.ToArray()
				);
				messages.Add (change);
				doneMessages.Add (change.ToDoneMessage ());
			}
			else {
				alertId = purgeSkill.GetAlertId (game, cardId);
			}
		}

		// CHANGE_HP
		if (skill is ChangeHpSkill) {
			ChangeHpSkill changeHpSkill = (ChangeHpSkill)skill;

			// Only a Result of All has any effect. A positive Value damages the opponent and a
			// negative Value heals the caster's owner; other results and a zero Value add nothing.
			int damage = changeHpSkill.Value;
			int otherUser = (GameHelper.GetPlayer(game.Data.GetCardPosition (cardId)) + 1) % 2;
			if (changeHpSkill.Result == ParameterResult.All) {
				if (damage > 0) {
					// Lethal damage is capped at the opponent's HP and records the caster's owner
					// as winner. This branch uses an animation Time of 15 for a lethal hit, where
					// the other damage branches use 13.
					if (game.Data.Players [otherUser].HP <= damage) {
						GameMessage hitG = new GameMessage (GameMessageType.HIT_FROM_SKILL,
							GameMessageParameter.User, otherUser, GameMessageParameter.Power, Mathf.Min(damage, game.Data.Players [otherUser].HP));
						messages.Add (hitG);
						doneMessages.Add (hitG.ToDoneMessage ());
						GameLogic.IsGameOver = GameHelper.GetPlayer(game.Data.GetCardPosition (cardId));
					} else {
						GameMessage hitG = new GameMessage (GameMessageType.HIT_FROM_SKILL,
							GameMessageParameter.User, otherUser, GameMessageParameter.Power, damage);
						messages.Add (hitG);
						doneMessages.Add (hitG.ToDoneMessage ());
					}
					messages.Add (new GameMessage (GameMessageType.ANIM_BLOCK_BEGIN));
					messages.Add (new GameMessage (GameMessageType.ANIM_HIT_FROM_SKILL, 
						GameMessageParameter.User, otherUser, 
						GameMessageParameter.Power, damage,
						GameMessageParameter.CardId, cardId,
						GameMessageParameter.SkillId, skillId,
						GameMessageParameter.Time, game.Data.Players[otherUser].HP <= damage ? 15 : 1));
					messages.Add(new GameMessage(GameMessageType.ANIM_BLOCK_END));
				}
				else if (damage < 0) {
					GameMessage hitG = new GameMessage (
						                   GameMessageType.HEAL_PLAYER,
						                   GameMessageParameter.User, (otherUser + 1) % 2, GameMessageParameter.Power, -damage,
						                   GameMessageParameter.CardId, cardId,
						                   GameMessageParameter.SkillId, skillId);
					messages.Add (hitG);
					doneMessages.Add (hitG.ToDoneMessage ());
				}
			}

		}

		// EXCHANGE_HAND
		if (skill is ExchangeHandSkill) {
			ExchangeHandSkill exchangeHandSkill = (ExchangeHandSkill)skill;
			List<int> cards1 = new List<int> ();
			List<int> cards2 = new List<int> ();
			// The caster's owner; the opponent is always (user + 1) % 2 in this block.
			int user = GameHelper.GetPlayer (game.Data.GetCardPosition (cardId));

			if (exchangeHandSkill.Choose == ParameterChoose.Off) {
				// Without a choice, each hand card is queued only when the condition for the owner
				// kind holds. Against an enemy, the two hands must be the same size; for the
				// player, the stack must hold at least as many cards as the hand. With equal hands
				// of 3, all 3 cards are queued.
				if (exchangeHandSkill.Owner != ParameterOwner.All) {
					for (int i = 0; i < game.Data.Players [user].CardsHand.Count; i++) {
						// The test does not depend on i, so for a given board either every hand
						// card is queued or none is, and the alert is rewritten on each pass of a
						// failing loop.
						if (exchangeHandSkill.Owner == ParameterOwner.Enemy && game.Data.Players [(user + 1) % 2].CardsHand.Count == game.Data.Players [user].CardsHand.Count) {
							cards1.Add (game.Data.Players [user].CardsHand [i]);
						} else if(exchangeHandSkill.Owner == ParameterOwner.Enemy){
							alertId = 543;
						}
						if (exchangeHandSkill.Owner == ParameterOwner.Player && game.Data.Players [user].CardsStack.Count >= game.Data.Players [user].CardsHand.Count) {
							cards1.Add (game.Data.Players [user].CardsHand [i]);
						}else if(exchangeHandSkill.Owner == ParameterOwner.Player){
							alertId = 557;
						}
					}
					// An empty own hand makes the loop do nothing and replaces any alert with the
					// skill's own alert.
					if (game.Data.Players [user].CardsHand.Count == 0) {
						alertId = exchangeHandSkill.GetAlertId (game, cardId);
					}
				}
			} else {
				// With a choice, the single chosen card is only accepted if there is something to
				// swap it with: an enemy hand card, or a card in the owner's stack.
				if ((exchangeHandSkill.Owner == ParameterOwner.Enemy ? game.Data.Players [(user + 1) % 2].CardsHand.Count : game.Data.Players [user].CardsStack.Count) > 0) {
					cards1.Add (exchangeHandSkill.Choices [0]);
				} else {
					alertId = exchangeHandSkill.GetAlertId (game, cardId);
				}
			}


			// Partners are paired by index: the i-th queued card swaps with the opponent's i-th
			// hand card or the owner's i-th stack card.
			if (exchangeHandSkill.Owner == ParameterOwner.Enemy) {
				for (int i = 0; i < cards1.Count; i++) {
					cards2.Add (game.Data.Players [(user + 1) % 2].CardsHand [i]);
				}
			} else {
				for (int i = 0; i < cards1.Count; i++) {
					cards2.Add (game.Data.Players [user].CardsStack [i]);
				}
			}
			// This return comes after the partner lists are built and skips the tail, so an Owner
			// of All without a choice always yields an empty result.
			if (cards1.Count <= 0) {
				return messages;
			}

			// Only an automatic enemy swap uses EXCHANGE_CARDS_WITH_ENEMY; a chosen enemy swap and
			// every player-stack swap use EXCHANGE_CARDS, whose animation is split between the pre
			// and post blocks.
			if (exchangeHandSkill.Owner == ParameterOwner.Enemy && exchangeHandSkill.Choose == ParameterChoose.Off) {
				GameMessage change = new GameMessage (
					GameMessageType.EXCHANGE_CARDS_WITH_ENEMY,
					GameMessageParameter.CardId0, cards1.ToArray(),
					GameMessageParameter.CardId1, cards2.ToArray()
				);
				messages.Add (change);
				doneMessages.Add (change.ToDoneMessage ());			
			}
			else {
				GameMessage change = new GameMessage (
					GameMessageType.EXCHANGE_CARDS,
					GameMessageParameter.CardId0, cards1.ToArray(),
					GameMessageParameter.CardId1, cards2.ToArray()
				);
				messages.Add (change);
				doneMessages.Add (change.ToDoneMessage ());			
			}

		}

		// DISABLE
		if (skill is DisableSkill) {
			DisableSkill disableSkill = (DisableSkill)skill;

			List<int> cardsList = new List<int> ();
			// A single filled choice targets that one card; otherwise the skill range supplies the
			// targets.
			if (disableSkill.Choices.Length == 1) {
				cardsList.Add (disableSkill.Choices [0]);
			} else {
				cardsList.AddRange (disableSkill.GetSkillRange (game, cardId));
			}

			if (cardsList.Count <= 0) {
				alertId = disableSkill.GetAlertId (game, cardId);
				return messages;
			}

			List<int> cardId1 = new List<int> ();
			List<int> skillIds = new List<int> ();
			List<int> newStates = new List<int> ();
			List<int> oldStates = new List<int> ();

			// Every Insatiable skill in the TurnOn state on each target is queued for state 4,
			// with its old state kept alongside; the four lists stay index-aligned.
			for (int i = 0; i < cardsList.Count; i++) {
				CardData card1 = game.Data.GetCardDataForLocalId (cardsList [i]);
				for (int j = 0; j < card1.Skills.Count; j++) {
					Skill skill1 = card1.Skills [j];
					if (skill1.Activation == ParameterActivation.Insatiable && 
						skill1.SkillState == Skill.State.TurnOn) {
						skillIds.Add (skill1.Id);
						cardId1.Add (cardsList [i]);
						newStates.Add (4);
						oldStates.Add ((int)skill1.SkillState);
					}
				}
			}
			// Targets whose skills are all inactive or not Insatiable give the same alert as
			// having no targets.
			if (skillIds.Count <= 0) {
				alertId = disableSkill.GetAlertId (game, cardId);
				return messages;
			}

			GameMessage change = new GameMessage (
				GameMessageType.CHANGE_SKILLS_STATE,
				GameMessageParameter.CardId, cardId1.ToArray (),
				GameMessageParameter.SkillId, skillIds.ToArray (),
				GameMessageParameter.State,  newStates.ToArray(),
				GameMessageParameter.OldValue, oldStates.ToArray(),
				GameMessageParameter.F1, 0
			);
			messages.Add (change);
			doneMessages.Add (change.ToDoneMessage ());
		}

		// SIMULATE
		if (skill is SimulateSkill) {
			SimulateSkill simulate = (SimulateSkill)skill;
			int card1 = GameHelper.GetOppositeCard (game, cardId);
			if (card1 < 0) {
				alertId = 524;
				return messages;
			}
			CardData oppCard = game.Data.GetCardDataForLocalId (card1);
			// The opposite card is only copyable when its Type is not Off and it has exactly one
			// skill. Alert 549 covers Type Off or several skills, and 550 covers a card with no
			// skills.
			if (oppCard.Type == ParameterType.Off || oppCard.Skills.Count == 0 || oppCard.Skills.Count > 1) {
				if (oppCard.Type == ParameterType.Off || oppCard.Skills.Count > 1) {
					alertId = 549;
				} else {
					alertId = 550;
				}
				return messages;
			}

			Skill skill1 = oppCard.Skills [0];
			// Position of the caster's own SIMULATE skill: the last matching index wins, and 0 is
			// kept if none matches.
			int ourSkill = 0;
			for (int i = 0; i < card.Skills.Count; i++) {
				if (card.Skills [i].MechanicsId == MechanicsId.SIMULATE) {
					ourSkill = i;
				}
			}

			// COPY_SKILL names the caster and the slot in its skill list to overwrite, plus the
			// source card and skill id.
			GameMessage change = new GameMessage (
				GameMessageType.COPY_SKILL,
				GameMessageParameter.CardId0, cardId,
				GameMessageParameter.Position, ourSkill,
				GameMessageParameter.CardId1, card1,
				GameMessageParameter.SkillId, skill1.Id
			);
			messages.Add (change);
			doneMessages.Add (change.ToDoneMessage ());
		}

		// INJURE
		if (skill is InjureSkill) {
			InjureSkill injureSkill = (InjureSkill)skill;
			// The skill is refused once RoundCounter passes 5.
			if (game.Data.RoundCounter > 5) {
				alertId = 541;
				return messages;
			}

			int otherUser = (GameHelper.GetPlayer (game.Data.GetCardPosition (cardId)) + 1) % 2;
			int user = GameHelper.GetPlayer (game.Data.GetCardPosition (cardId));
			// Any owner other than Player turns off the opponent's activation for the next round
			// (RoundCounter + 1).
			if (injureSkill.Owner != ParameterOwner.Player) {
				GameMessage change = new GameMessage (
					GameMessageType.TURN_OFF_ACTIVATION,
					GameMessageParameter.User, otherUser,
					GameMessageParameter.Value, game.Data.RoundCounter + 1
				);
				messages.Add (change);
				doneMessages.Add (change.ToDoneMessage ());			
			}
			else if (injureSkill.Owner != ParameterOwner.Enemy && !game.Data.WasSkillUsedInThisRound) {
				if (game.Data.RoundCounter > 0) {
					GameMessage change = new GameMessage (
						GameMessageType.TURN_OFF_ACTIVATION,
						GameMessageParameter.User, user,
						GameMessageParameter.Value, game.Data.RoundCounter
					);
					messages.Add (change);
					doneMessages.Add (change.ToDoneMessage ());			
				}
			}
		}

		// ADVISOR
		if (skill is AdvisorSkill) {
			AdvisorSkill advisorSkill = (AdvisorSkill)skill;
			int user = GameHelper.GetPlayer (game.Data.GetCardPosition (cardId));

			// An owner may hold at most 4 additional activations; with 4 or more the skill fails
			// with alert 538.
			if (game.Data.Players [user].AdditionalActivations.Count < 4) {
				GameMessage change = new GameMessage (
					                     GameMessageType.ADD_ACTIVATION,
					                     GameMessageParameter.User, user,
					                     GameMessageParameter.Element, (int)advisorSkill.Element,
					                     GameMessageParameter.CardId, cardId,
					                     GameMessageParameter.SkillId, advisorSkill.Id
				                     );
				messages.Add (change);
				doneMessages.Add (change.ToDoneMessage ());
			} else {
				alertId = 538;
				return messages;
			}

		}


		// REMOVE
		if (skill is RemoveSkill) {
			RemoveSkill removeSkill = (RemoveSkill)skill;
			// The opponent of the caster's owner, whose scroll card is removed; a ScrollCard below
			// 0 means there is none, which gives alert 548.
			int user = (GameHelper.GetPlayer (game.Data.GetCardPosition (cardId)) + 1) % 2;
			if (game.Data.Players [user].ScrollCard >= 0) {
				GameMessage change = new GameMessage (
					GameMessageType.REMOVE_SCROLL,
					GameMessageParameter.User, user,
					GameMessageParameter.CardId0, game.Data.Players [user].ScrollCard,
					GameMessageParameter.CardId1, cardId,
					GameMessageParameter.SkillId, skillId
				);
				messages.Add (change);
				doneMessages.Add (change.ToDoneMessage ());
			} else {
				alertId = 548;
				return messages;
			}
		}

		// DISGUISE
		if (skill is DisguiseSkill) {
			DisguiseSkill disguiseSkill = (DisguiseSkill)skill;
			// Both chosen ids are required. The caster is turned to element 0 first, then
			// COPY_CARDS copies between Choices[0] and Choices[1].
			if (disguiseSkill.Choices [0] < 0 || disguiseSkill.Choices [1] < 0) {
				alertId = disguiseSkill.GetAlertId (game, cardId);
				return messages;
			}
			GameMessage change = new GameMessage (
				                     GameMessageType.CHANGE_ELEMENT,
				                     GameMessageParameter.Cards, new int[]{ cardId },
				                     GameMessageParameter.Element, new int[]{  0 }
			                     );
			messages.Add (change);
			doneMessages.Add (change.ToDoneMessage ());

			GameMessage change2 = new GameMessage (
				                      GameMessageType.COPY_CARDS,
				                      GameMessageParameter.CardId0, new int[]{ disguiseSkill.Choices [0] },
				                      GameMessageParameter.CardId1, new int[]{ disguiseSkill.Choices [1] }
			                      );
			messages.Add (change2);
			doneMessages.Add (change2.ToDoneMessage ());
		}

		// COPY
		if (skill is CopySkill) {
			CopySkill copySkill = (CopySkill)skill;
			// COPY_CARDS puts the caster as CardId0 and the chosen card as CardId1, using the same
			// layout as DISGUISE.
			if (copySkill.Choices [0] < 0) {
				alertId = copySkill.GetAlertId (game, cardId);
				return messages;
			}
			GameMessage change2 = new GameMessage (
				                      GameMessageType.COPY_CARDS,
				                      GameMessageParameter.CardId0, new int[]{ cardId },
				                      GameMessageParameter.CardId1, new int[]{ copySkill.Choices [0] }
			                      );
			messages.Add (change2);
			doneMessages.Add (change2.ToDoneMessage ());
		}

		// SCOUT
		if (skill is ScoutSkill) {
			ScoutSkill scoutSkill = (ScoutSkill)skill;
			// The opponent's hand, revealed to the player only through an animation; no state
			// message or done message is produced.
			int[] cards = GameLogicLayout.GetCardsHand (game, (GameHelper.GetPlayer (game.Data.GetCardPosition (cardId)) + 1) % 2);
			
			if(cards.Length > 0) {
				messages.Add (new GameMessage (GameMessageType.ANIM_BLOCK_BEGIN));
				messages.Add (new GameMessage (GameMessageType.ANIM_SHOW_ENEMY_CARDS,
					GameMessageParameter.Cards, cards,
					GameMessageParameter.CardId, cardId,
					GameMessageParameter.SkillId, scoutSkill.Id
				));
				messages.Add (new GameMessage (GameMessageType.ANIM_BLOCK_END));
			} else {
				alertId = 559;
			}

		}

		// SCARE
		if (skill is ScareSkill) {
			ScareSkill scareSkill = (ScareSkill)skill;
			int oppCardId = GameHelper.GetOppositeCard(game, cardId);
			if (oppCardId < 0) {
				alertId = 524;
				return messages;
			}

			CardData us = game.Data.GetCardDataForLocalId (cardId);
			CardData opp = game.Data.GetCardDataForLocalId (oppCardId);

			// The duel is simulated between the caster and the card facing it. The caster turns to
			// element 0 unless the result is Attack, and the opponent does unless it is Defense.
			// Any other result turns both to element 0.
			GameLogicDuel.DuelResult res = GameLogicDuel.SimulateDuel (us, opp);
			List<int> changedCards = new List<int> ();
			List<int> newVal = new List<int> ();
			if (res != GameLogicDuel.DuelResult.Attack) {
				changedCards.Add (cardId);
				newVal.Add (0);
			}
			if (res != GameLogicDuel.DuelResult.Defense) {
				changedCards.Add (oppCardId);
				newVal.Add (0);
			}
			// The elements diagram animation is added before the change itself, listing the same
			// cards that will be set to element 0.
			messages.Add (new GameMessage (GameMessageType.ANIM_BLOCK_BEGIN));
			messages.Add (new GameMessage (GameMessageType.ANIM_SHOW_ELEMENTS_DIAGRAM,
				GameMessageParameter.Cards, changedCards.ToArray()));
			messages.Add (new GameMessage (GameMessageType.ANIM_BLOCK_END));
			GameMessage change = new GameMessage (
				GameMessageType.CHANGE_ELEMENT,
				GameMessageParameter.Cards, changedCards.ToArray(),
				GameMessageParameter.Element, newVal.ToArray()
			);
			messages.Add (change);
			doneMessages.Add (change.ToDoneMessage ());
		}

		// ENABLE
		if (skill is EnableSkill) {
			EnableSkill enableSkill = (EnableSkill)skill;

			// Mirrors DISABLE: every Insatiable skill in the TurnOff state on a target in range is
			// queued for state 0.
			List<int> cards = enableSkill.GetSkillRange (game, cardId);
			if (cards.Count == 0) {
				alertId = enableSkill.GetAlertId (game, cardId);
				return messages;
			}
			List<int> cardId1 = new List<int> ();
			List<int> skillIds = new List<int> ();
			List<int> newStates = new List<int> ();
			List<int> oldStates = new List<int> ();

			for (int i = 0; i < cards.Count; i++) {
				CardData card1 = game.Data.GetCardDataForLocalId (cards [i]);
				for (int j = 0; j < card1.Skills.Count; j++) {
					Skill skill1 = card1.Skills [j];
					if (skill1.Activation == ParameterActivation.Insatiable && 
						skill1.SkillState == Skill.State.TurnOff) {
						skillIds.Add (skill1.Id);
						cardId1.Add (cards [i]);
						newStates.Add (0);
						oldStates.Add ((int)skill1.SkillState);
					}
				}
			}
			// Targets exist but none has a turned-off Insatiable skill, so the same alert as an
			// empty range is used.
			if (skillIds.Count <= 0) {
				alertId = enableSkill.GetAlertId (game, cardId);
				return messages;
			}

			GameMessage change = new GameMessage (
				GameMessageType.CHANGE_SKILLS_STATE,
				GameMessageParameter.CardId, cardId1.ToArray (),
				GameMessageParameter.SkillId, skillIds.ToArray (),
				GameMessageParameter.State,  newStates.ToArray(),
				GameMessageParameter.OldValue, oldStates.ToArray(),
				GameMessageParameter.F1, 1
			);
			messages.Add (change);
			doneMessages.Add (change.ToDoneMessage ());
		}

		// PACIFY
		if (skill is PeaceSkill) {
			PeaceSkill pacifySkill = (PeaceSkill)skill;

			// Every card on the table is pledged, including the caster. The put phase is then
			// restarted and AFTER_BATTLE is sent for the player who started the last turn, with no
			// matching done messages for those three.
			List<int> cards = GameLogicHelper.GetCardsTable (game);

			GameMessage change = new GameMessage (
				GameMessageType.PLEDGE_CARDS,
				GameMessageParameter.Cards, cards.ToArray (),
				GameMessageParameter.SkillId, pacifySkill.Id
			);
			messages.Add (change);
			doneMessages.Add (change.ToDoneMessage ());
			messages.Add (new GameMessage (GameMessageType.RESTART_PUT_PHASE));
			messages.Add (new GameMessage (GameMessageType.RESTART_PUT_PHASE_DONE));
			messages.Add (new GameMessage (GameMessageType.AFTER_BATTLE, GameMessageParameter.User, game.Data.LastTurnStarter));
		}

		// COLOR_TRANSFER
		if (skill is ColorTransferSkill) {
			ColorTransferSkill colorTransferSkill = (ColorTransferSkill)skill;

			// The transfer needs a card facing the caster and at least one neighbour of the owner
			// with the skill's element; each missing condition gets its own alert.
			int oppCardId = GameHelper.GetOppositeCard(game, cardId);
			if (oppCardId < 0) {
				alertId = GameLogicHelper.GetAlertId (
					game, cardId, ParameterScope.This,
					ParameterOwner.Enemy, ParameterElement.Off
				);
				return messages;
			}
			List<int> list = GameLogicHelper.GetCardsInScope (
				                 game, cardId, ParameterScope.Neighbour,
				                 ParameterOwner.Player, colorTransferSkill.Element
			                 );

			if (list.Count > 0) {
				GameMessage change = new GameMessage (
					                     GameMessageType.CHANGE_ELEMENT,
					                     GameMessageParameter.Cards, new int[]{ oppCardId },
					                     GameMessageParameter.Element, new int[]{ (int)colorTransferSkill.Element },
					                     GameMessageParameter.F1, 1
				                     );
				messages.Add (change);
				doneMessages.Add (change.ToDoneMessage ());
				messages.Add (new GameMessage (GameMessageType.ANIM_BLOCK_BEGIN));
				// The animation runs from the first matching neighbour through the caster to the
				// opposite card, in that order.
				messages.Add (new GameMessage (GameMessageType.ANIM_COLOR_TRANSFER,
					GameMessageParameter.Cards, new int[] { list[0], cardId, oppCardId }, 
					GameMessageParameter.Element, new int[] { (int)colorTransferSkill.Element })
				);
				messages.Add (new GameMessage (GameMessageType.ANIM_BLOCK_END));
			} else {
				alertId = GameLogicHelper.GetAlertId (
					game, cardId, ParameterScope.Neighbour,
					ParameterOwner.Player, colorTransferSkill.Element
				);
			}
		}

		// DESPERATION
		if (skill is DesperationSkill) {
			DesperationSkill desperationSkill = (DesperationSkill)skill;

			// Despite its name, otherUser holds the caster owner's own index. The effect only
			// fires while that owner's HP is below the skill Value: with Value 5, HP 4 qualifies
			// and HP 5 gives alert 539.
			int otherUser = GameHelper.GetPlayer (game.Data.GetCardPosition (cardId));
			if (game.Data.Players [otherUser].HP < desperationSkill.Value) {
				// A negative Choices[0] means no card was chosen, so the skill alert is used and
				// nothing changes.
				if (desperationSkill.Choices [0] < 0) {
					alertId = desperationSkill.GetAlertId (game, cardId);
					return messages;
				}
				GameMessage change = new GameMessage (
					                     GameMessageType.CHANGE_ELEMENT,
					                     GameMessageParameter.Cards, new int[]{ desperationSkill.Choices [0] },
					                     GameMessageParameter.Element, new int[]{  0 }
				                     );
				messages.Add (change);
				doneMessages.Add (change.ToDoneMessage ());
			}
			else {
				alertId = 539;
			}
		}

		// JUSTICE
		if (skill is JusticeSkill) {
			JusticeSkill justiceSkill = (JusticeSkill)skill;

			int damage = justiceSkill.Value;
			// Here otherUser is the caster's owner and user is the opponent; both take the skill
			// Value, each capped at their own HP.
			int otherUser = GameHelper.GetPlayer (game.Data.GetCardPosition (cardId));
			int user = (otherUser + 1) % 2;
			GameMessage hitG = new GameMessage (GameMessageType.HIT_FROM_SKILL,
				                   GameMessageParameter.User, otherUser, GameMessageParameter.Power, Mathf.Min(damage, game.Data.Players [otherUser].HP));
			messages.Add (hitG);
			doneMessages.Add (hitG.ToDoneMessage ());

			GameMessage hitG2 = new GameMessage (GameMessageType.HIT_FROM_SKILL,
				                    GameMessageParameter.User, user, GameMessageParameter.Power, Mathf.Min(damage, game.Data.Players [user].HP));
			messages.Add (hitG2);
			doneMessages.Add (hitG2.ToDoneMessage ());

			messages.Add (new GameMessage (GameMessageType.ANIM_BLOCK_BEGIN));
			// Each player gets an animation with the full Value as Power and an animation Time of
			// 13 when that player's hit is lethal.
			messages.Add (new GameMessage (GameMessageType.ANIM_HIT_FROM_SKILL, 
				GameMessageParameter.User, otherUser, 
				GameMessageParameter.Power, damage,
				GameMessageParameter.CardId, cardId,
				GameMessageParameter.SkillId, justiceSkill.Id,
				GameMessageParameter.Time, game.Data.Players[otherUser].HP <= damage ? 13 : 1));
			messages.Add (new GameMessage (GameMessageType.ANIM_HIT_FROM_SKILL, 
				GameMessageParameter.User, user, 
				GameMessageParameter.Power, damage,
				GameMessageParameter.CardId, cardId,
				GameMessageParameter.SkillId, justiceSkill.Id,
				GameMessageParameter.Time, game.Data.Players[user].HP <= damage ? 13 : 1));
			messages.Add(new GameMessage(GameMessageType.ANIM_BLOCK_END));

			// The winner is decided by the helper from both damages, rather than set directly as
			// other branches do.
			GameLogicHelper.CheckGameOver (game,
			                               otherUser, user,
			                               damage, damage
			);
		}

		// MASS_ENCHANT
		if (skill is MassEnchantSkill) {
			MassEnchantSkill massEnchant = (MassEnchantSkill)skill;

			// The chosen card only supplies the element to match. Every table card of that
			// element, on either side, is changed to the skill's Element.
			if (massEnchant.Choices [0] < 0) {
				alertId = massEnchant.GetAlertId (game, cardId);
				return messages;
			}

			List<int> cards = GameLogicHelper.GetCardsInScope (
				                 game, cardId, ParameterScope.All,
				                 ParameterOwner.All,
				                 (ParameterElement)game.Data.GetCardDataForLocalId (massEnchant.Choices [0]).Element
			                 );
			List<int> elements = new List<int> ();
			for (int i = 0; i < cards.Count; i++) {
				elements.Add ((int)massEnchant.Element);
			}

			if (cards.Count > 0) {
				GameMessage change = new GameMessage (
					GameMessageType.CHANGE_ELEMENT,
					GameMessageParameter.Cards, cards.ToArray (),
					GameMessageParameter.Element, elements.ToArray (),
					GameMessageParameter.F1, 0
				);
				messages.Add (change);
				doneMessages.Add (change.ToDoneMessage ());
				messages.Add (new GameMessage (GameMessageType.ANIM_BLOCK_BEGIN));
				messages.Add (new GameMessage (GameMessageType.ANIM_MASS_ENCHANT, 
					GameMessageParameter.CardId, cardId,
					GameMessageParameter.Cards, cards.ToArray(), 
					GameMessageParameter.Element, elements.ToArray()
				));
				messages.Add (new GameMessage (GameMessageType.ANIM_BLOCK_END));
			} else {
				alertId = GameLogicHelper.GetAlertId (
					game, cardId, ParameterScope.All,
					ParameterOwner.All,
					(ParameterElement)game.Data.GetCardDataForLocalId (massEnchant.Choices [0]).Element
				);
			}
		}

		// REPLICATE
		if (skill is ReplicateSkill) {
			ReplicateSkill replicate = (ReplicateSkill)skill;

			List<int> cards1 = new List<int> ();
			List<int> cards2 = new List<int> ();

			// With a choice, an unset Choices[0] returns at once without touching the alert, so
			// the caller sees the default or earlier alert.
			if (replicate.Choose == ParameterChoose.True) {
				if (replicate.Choices [0] < 0) {
					return messages;
				}
				cards1.Add (replicate.Choices [0]);
			} else {
				cards1.AddRange (replicate.GetSkillRange (game, cardId));
			}

			if (cards1.Count == 0) {
				alertId = replicate.GetAlertId (game, cardId);
				return messages;
			}

			// The caster is paired with every target, so COPY_CARDS lists the targets as CardId0
			// and the caster repeated as CardId1.
			for (int i = 0; i < cards1.Count; i++) {
				cards2.Add (cardId);
			}

			GameMessage change = new GameMessage (GameMessageType.COPY_CARDS,
					GameMessageParameter.CardId0, cards1.ToArray(),
					GameMessageParameter.CardId1, cards2.ToArray()
				);
			messages.Add (change);
			doneMessages.Add (change.ToDoneMessage ());

			// TurnAsh sets the caster to element 0 after the copy message, in a separate
			// CHANGE_ELEMENT.
			if (replicate.TurnAsh == ParameterTurnToAsh.True) {
				GameMessage change2 = new GameMessage (GameMessageType.CHANGE_ELEMENT,
					                     GameMessageParameter.Cards, new int[] { cardId },
					                     GameMessageParameter.Element, new int[] { 0 }
				                     );
				messages.Add (change2);
				doneMessages.Add (change2.ToDoneMessage ());
			}
			// Self damage hits the caster's owner, capped at their HP; a lethal hit makes the
			// owner's opponent the winner.
			if (replicate.SelfDamage > 0) {
				int user = GameHelper.GetPlayer (game.Data.GetCardPosition (cardId));
				if (game.Data.Players [user].HP <= replicate.SelfDamage) {
					GameMessage hitG = new GameMessage (GameMessageType.HIT_FROM_SKILL,
						GameMessageParameter.User, user, GameMessageParameter.Power, Mathf.Min(replicate.SelfDamage, game.Data.Players [user].HP));
					messages.Add (hitG);
					doneMessages.Add (hitG.ToDoneMessage ());
					// Self damage that is lethal records the caster owner's opponent as the winner.
					GameLogic.IsGameOver = (user + 1) % 2;
				} else {
					GameMessage hitG = new GameMessage (GameMessageType.HIT_FROM_SKILL,
						GameMessageParameter.User, user, GameMessageParameter.Power, replicate.SelfDamage);
					messages.Add (hitG);
					doneMessages.Add (hitG.ToDoneMessage ());
				}
				messages.Add(new GameMessage(GameMessageType.ANIM_BLOCK_BEGIN));
				messages.Add (new GameMessage (GameMessageType.ANIM_HIT_FROM_SKILL, 
					GameMessageParameter.User, user, 
					GameMessageParameter.Power, replicate.SelfDamage,
					GameMessageParameter.CardId, cardId,
					GameMessageParameter.SkillId, skillId,
					GameMessageParameter.Time, game.Data.Players[user].HP <= replicate.SelfDamage ? 13 : 1));
				messages.Add(new GameMessage(GameMessageType.ANIM_BLOCK_END));
			}
		}

		// ARMAGEDDON
		if (skill is ArmageddonSkill) {
			ArmageddonSkill armageddon = (ArmageddonSkill)skill;
			
			// Targets are every table card except the caster, plus both players' hands, every
			// occupied slot of both players and any scroll card.
			List<int> cards = GameLogicHelper.GetCardsTable (game);
			List<int> slotIds = new List<int> ();
			List<int> scrolls = new List<int>();
			
			cards.Remove (cardId);
			// The loop runs over player indices 0 and 1, covering both players.
			for (int i = 0; i < 2; i++) {
				cards.AddRange (game.Data.Players [i].CardsHand);
				for (int j = 0; j < game.Data.Players [i].GameSlots.Length; j++) {
					if (game.Data.Players [i].GameSlots [j].Cards.Count > 0) {
						slotIds.Add ((int)game.Data.Players [i].GameSlots [j].Id);
					}
				}
				if (game.Data.Players [i].ScrollCard >= 0) {
					scrolls.Add (game.Data.Players [i].ScrollCard);
				}
			}

			GameMessage change = new GameMessage (
				GameMessageType.DESTROY_EVERYTHING, 
				GameMessageParameter.Cards, cards.ToArray (),
				GameMessageParameter.SlotId, slotIds.ToArray (),
				GameMessageParameter.CardId, scrolls.ToArray ()
			);
			messages.Add (change);
			doneMessages.Add (change.ToDoneMessage ());
			messages.Add (new GameMessage (GameMessageType.ANIM_BLOCK_BEGIN));
			messages.Add (new GameMessage (GameMessageType.ANIM_DESTROY_EVERYTHING, 
				GameMessageParameter.Cards, cards.ToArray(),
				GameMessageParameter.SlotId, slotIds.ToArray(), 
				GameMessageParameter.CardId, scrolls.ToArray()
			));
			messages.Add (new GameMessage (GameMessageType.ANIM_BLOCK_END));

			// After the board is cleared, the caster alone is pledged and the put phase restarts,
			// as in PACIFY.
			GameMessage change2 = new GameMessage (
				GameMessageType.PLEDGE_CARDS,
				GameMessageParameter.Cards, new int[]{ cardId }
			);
			messages.Add (change2);
			doneMessages.Add (change2.ToDoneMessage ());
			messages.Add (new GameMessage (GameMessageType.RESTART_PUT_PHASE));
			messages.Add (new GameMessage (GameMessageType.RESTART_PUT_PHASE_DONE));
			messages.Add (new GameMessage (GameMessageType.AFTER_BATTLE, GameMessageParameter.User, game.Data.LastTurnStarter));
		}

		// ACCUMULATION
		if (skill is AccumulationSkill) {
			AccumulationSkill accumulationSkill = (AccumulationSkill)skill;

			int damage1 = 0, damage2 = 0;
			int user = GameHelper.GetPlayer (game.Data.GetCardPosition (cardId));
			int otherUser = (user + 1) % 2;

			List<int> clearIds1 = new List<int> ();
			List<int> clearIds2 = new List<int> ();

			// Scope This totals the pledge in the caster's slot and in the slot facing it; Scope
			// All totals each player's first 3 slots. Other scopes leave both damages at 0.
			if (accumulationSkill.Scope == ParameterScope.This) {
				// damage1 is the pledge value on the owner's own side and is dealt to the owner;
				// damage2 comes from the opponent's side and is dealt to the opponent.
				damage1 = game.Data.Players [user].GetGameSlot (game.Data.GetCardPosition (cardId)).GetPledgeValue (game.Data);
				damage2 = game.Data.Players [otherUser].GetGameSlot (GameHelper.GetOppositeSlot (game.Data.GetCardPosition (cardId))).GetPledgeValue (game.Data);
				if (damage1 > 0) {
					clearIds1.Add ((int)game.Data.GetCardPosition (cardId));
				}
				if (damage2 > 0) {
					clearIds2.Add ((int)GameHelper.GetOppositeSlot (game.Data.GetCardPosition (cardId)));
				}
			} else if(accumulationSkill.Scope == ParameterScope.All){
				for (int i = 0; i < 3; i++) {
					damage1 += game.Data.Players [user].GameSlots [i].GetPledgeValue (game.Data);
					damage2 += game.Data.Players [otherUser].GameSlots [i].GetPledgeValue (game.Data);
					// A slot is queued for clearing only when its pledge value is above 0.
					if (game.Data.Players [user].GameSlots [i].GetPledgeValue (game.Data) > 0) {
						clearIds1.Add ((int)game.Data.Players [user].GameSlots [i].Id);
					}
					if (game.Data.Players [otherUser].GameSlots [i].GetPledgeValue (game.Data) > 0) {
						clearIds2.Add ((int)game.Data.Players [otherUser].GameSlots [i].Id);
					}
				}
			}
			// Owner Player keeps only the owner's side and Owner Enemy only the opponent's side;
			// any other owner keeps both.
			if (accumulationSkill.Owner == ParameterOwner.Player) {
				damage2 = 0;
				clearIds2.Clear ();
			}
			if (accumulationSkill.Owner == ParameterOwner.Enemy) {
				damage1 = 0;
				clearIds1.Clear ();
			}

			// With own pledges of 3 and enemy pledges of 4 under Owner All, the owner takes 3 and
			// the opponent 4, each capped at their HP.
			if (damage1 + damage2 > 0) {
				if (damage1 > 0) {
					GameMessage hitG1 = new GameMessage (GameMessageType.HIT_FROM_SKILL,
						                    GameMessageParameter.User, user, GameMessageParameter.Power, Mathf.Min(damage1, game.Data.Players [user].HP));
					messages.Add (hitG1);
					doneMessages.Add (hitG1.ToDoneMessage ());
				}
				if (damage2 > 0) {
					GameMessage hitG2 = new GameMessage (GameMessageType.HIT_FROM_SKILL,
						                    GameMessageParameter.User, otherUser, GameMessageParameter.Power, Mathf.Min(damage2, game.Data.Players [otherUser].HP));
					messages.Add (hitG2);
					doneMessages.Add (hitG2.ToDoneMessage ());
				}
				messages.Add (new GameMessage (GameMessageType.ANIM_BLOCK_BEGIN));
				if (damage1 > 0) {
					GameMessage hitG1 = new GameMessage(GameMessageType.ANIM_HIT_FROM_SKILL, 
						                    GameMessageParameter.User, user, 
						                    GameMessageParameter.Power, damage1,
						                    GameMessageParameter.CardId, cardId,
						                    GameMessageParameter.SkillId, accumulationSkill.Id,
						                    GameMessageParameter.Time, game.Data.Players[user].HP <= damage1 ? 13 : 1);
					messages.Add(hitG1);
					doneMessages.Add (hitG1.ToDoneMessage ());
				}
				if (damage2 > 0) {
					GameMessage hitG2 = new GameMessage(GameMessageType.ANIM_HIT_FROM_SKILL, 
						                    GameMessageParameter.User, otherUser, 
						                    GameMessageParameter.Power, damage2,
						                    GameMessageParameter.CardId, cardId,
						                    GameMessageParameter.SkillId, accumulationSkill.Id,
						                    GameMessageParameter.Time, game.Data.Players[otherUser].HP <= damage2 ? 13 : 1);
					messages.Add(hitG2);
					doneMessages.Add (hitG2.ToDoneMessage ());
				}
				messages.Add(new GameMessage(GameMessageType.ANIM_BLOCK_END));
				
				// The winner is decided by the helper from both damages, and the pledges below are
				// cleared whether or not anyone was hit.
				GameLogicHelper.CheckGameOver (game,
				                               user, otherUser,
				                               damage1, damage2
				);
			}

			// Both clear lists go into one CLEAR_PLEDGE message; alert 547 is set only when
			// nothing at all was cleared.
			if (clearIds1.Count + clearIds2.Count > 0) {
				clearIds1.AddRange (clearIds2);
				GameMessage change = new GameMessage (
				                     GameMessageType.CLEAR_PLEDGE,
				                     GameMessageParameter.SlotId, clearIds1.ToArray ()
				                     );
				messages.Add (change);
				doneMessages.Add (change.ToDoneMessage ());
			}
			else {
				alertId = 547;
			}

		}

		// DOUBLE
		if (skill is DoubleSkill) {
			DoubleSkill doubleSkill = (DoubleSkill)skill;
			List<int> cardId1 = new List<int> ();
			List<int> newValues = new List<int> ();
			List<int> oldValues = new List<int> ();

			// Each target's new value is twice its old value: 4 becomes 8 and 0 stays 0.
			if (doubleSkill.Choose == ParameterChoose.True) {
				cardId1.Add (doubleSkill.Choices [0]);
			} else {
				cardId1.AddRange (doubleSkill.GetSkillRange (game, cardId));
			}

			for (int i = 0; i < cardId1.Count; i++) {
				newValues.Add (game.Data.GetCardDataForLocalId (cardId1[i]).Value * 2);
				oldValues.Add (game.Data.GetCardDataForLocalId (cardId1[i]).Value);
			}

			if (cardId1.Count > 0) {
				GameMessage change = new GameMessage (
					GameMessageType.CHANGE_VALUE,
					GameMessageParameter.Cards, cardId1.ToArray (),
					GameMessageParameter.Value, newValues.ToArray (),
					GameMessageParameter.OldValue, oldValues.ToArray ()
				);
				messages.Add (change);
				doneMessages.Add (change.ToDoneMessage ());
				// The caster is turned to element 0 only when at least one value was doubled.
				if (doubleSkill.TurnAsh == ParameterTurnToAsh.True) {
					GameMessage change2 = new GameMessage (GameMessageType.CHANGE_ELEMENT,
						                     GameMessageParameter.Cards, new int[]{ cardId },
						                     GameMessageParameter.Element, new int[]{  0 }
					                     );
					messages.Add (change2);
					doneMessages.Add (change2.ToDoneMessage ());
				}
			}
			else {
				alertId = doubleSkill.GetAlertId (game, cardId);
			}
		}

		// MOVE_X2
		if (skill is MoveX2Skill) {
			MoveX2Skill moveX2 = (MoveX2Skill)skill;

			// Moves the multiplier to the slot in Choices[0] without checking it.
			// GenerateSkillAnimations only adds the move animation while the multiplier value is
			// not 1.
			GameMessage change = new GameMessage (
				GameMessageType.MOVE_MULTIPLIER,
				GameMessageParameter.SlotId, moveX2.Choices[0]
			);
			messages.Add (change);
			doneMessages.Add (change.ToDoneMessage ());
		}

		// REVERSE
		if (skill is ReverseSkill) {
			ReverseSkill reverse = (ReverseSkill)skill;

			// Reversal is only sent while the multiplier value is not 1; otherwise nothing is
			// added and the alert is left alone.
			if (game.Data.Multiplier.Value != 1) {
				GameMessage change = new GameMessage (
					GameMessageType.REVERSE_MULTIPLIER
				);
				messages.Add (change);
				doneMessages.Add (change.ToDoneMessage ());
			}
		}

		// X3
		if (skill is X3Skill) {
			X3Skill x3 = (X3Skill)skill;

			// Passes the skill Value as the upgrade; the animation for it is likewise only added
			// while the multiplier value is not 1.
			GameMessage change = new GameMessage (
				GameMessageType.UPGRADE_MULTIPLIER,
				GameMessageParameter.Value, x3.Value
			);
			messages.Add (change);
			doneMessages.Add (change.ToDoneMessage ());
		}

		// SURGE
		if (skill is SurgeSkill) {
			SurgeSkill surgeSkill = (SurgeSkill)skill;

			List<int> cards1 = new List<int> ();
			List<int> newValues = new List<int> ();

			// The chosen card is always added, so the empty check below never fires. The skill
			// only takes effect if the owner has a neighbour of the skill's element.
			cards1.Add (surgeSkill.Choices [0]);
			newValues.Add (0);

			if (cards1.Count == 0) {
				alertId = surgeSkill.GetAlertId (game, cardId);
				return messages;
			}

			if (surgeSkill.TurnAsh == ParameterTurnToAsh.True) {
				cards1.Add (cardId);
				newValues.Add (0);
			}

			List<int> list = GameLogicHelper.GetCardsInScope (
				                 game, cardId, ParameterScope.Neighbour,
				                 ParameterOwner.Player, surgeSkill.Element
			                 );
			// The matching neighbours are shown first, then the chosen card, and the caster when
			// TurnAsh is set, are turned to element 0.
			if (list.Count > 0) {
				messages.Add (new GameMessage (GameMessageType.ANIM_BLOCK_BEGIN));
				messages.Add (new GameMessage (GameMessageType.ANIM_SHOW_CARDS_ELEMENT,
					GameMessageParameter.Cards, list.ToArray()));
				messages.Add (new GameMessage (GameMessageType.ANIM_BLOCK_END));

				GameMessage change2 = new GameMessage (
					GameMessageType.CHANGE_ELEMENT,
					GameMessageParameter.Cards, cards1.ToArray (),
					GameMessageParameter.Element, newValues.ToArray ()
				);
				messages.Add (change2);
				doneMessages.Add (change2.ToDoneMessage ());
			} else {
				alertId = surgeSkill.GetAlertId (game, cardId);
			}
		}

		// SUBSTITUTE
		if (skill is SubstituteSkill) {
			SubstituteSkill substitute = (SubstituteSkill)skill;
			int card1;

			int user = GameHelper.GetPlayer (game.Data.GetCardPosition (cardId));
			// An empty hand fails with the skill's alert before any choice is read.
			if (game.Data.Players [user].CardsHand.Count <= 0) {
				alertId = substitute.GetAlertId (game, cardId);
				return messages;
			}
			if (substitute.Choose == ParameterChoose.Off) {
				// Without a choice a hand card is picked at random through
				// TequilaRandom.Main.Range; with a choice Choices[0] is used.
				card1 = game.Data.Players [user].CardsHand [TequilaRandom.Main.Range (0, game.Data.Players [user].CardsHand.Count - 1)];
			} else {
				card1 = substitute.Choices [0];
			}

			GameMessage change = new GameMessage (
				GameMessageType.SUBSTITUTE_CARD,
				GameMessageParameter.CardId0, new int[]{ cardId },
				GameMessageParameter.CardId1, new int[]{ card1 }
			);
			messages.Add (change);
			doneMessages.Add (change.ToDoneMessage ());

			// Self damage works as in REPLICATE: it hits the caster's owner capped at HP, and a
			// lethal hit records the opponent as winner.
			if (substitute.SelfDamage > 0) {
				int user2 = GameHelper.GetPlayer (game.Data.GetCardPosition (cardId));
				if (game.Data.Players [user2].HP <= substitute.SelfDamage) {
					GameMessage hitG = new GameMessage (GameMessageType.HIT_FROM_SKILL,
						GameMessageParameter.User, user2, GameMessageParameter.Power, Mathf.Min(substitute.SelfDamage, game.Data.Players [user2].HP));
					messages.Add (hitG);
					doneMessages.Add (hitG.ToDoneMessage ());
					GameLogic.IsGameOver = (user2 + 1) % 2;
				} else {
					GameMessage hitG = new GameMessage (GameMessageType.HIT_FROM_SKILL,
						GameMessageParameter.User, user2, GameMessageParameter.Power, substitute.SelfDamage);
					messages.Add (hitG);
					doneMessages.Add (hitG.ToDoneMessage ());
				}
				messages.Add(new GameMessage(GameMessageType.ANIM_BLOCK_BEGIN));
				messages.Add (new GameMessage (GameMessageType.ANIM_HIT_FROM_SKILL, 
					GameMessageParameter.User, user2, 
					GameMessageParameter.Power, substitute.SelfDamage,
					GameMessageParameter.CardId, cardId,
					GameMessageParameter.SkillId, skillId,
					GameMessageParameter.Time, game.Data.Players[user2].HP <= substitute.SelfDamage ? 13 : 1));
				messages.Add(new GameMessage(GameMessageType.ANIM_BLOCK_END));
			}
		}

		// BLOODY
		if (skill is BloodySkill) {
			BloodySkill BloodySkill = (BloodySkill)skill;
			int selfDamage = BloodySkill.Value;
			// Despite its name, otherPlayer is the caster's owner, so BLOODY damages its own side.
			// A Value of 0 or less adds nothing and keeps the default alert.
			int otherPlayer = GameHelper.GetPlayer (game.Data.GetCardPosition (cardId));

			if (selfDamage > 0) {
				if (game.Data.Players [otherPlayer].HP <= selfDamage) {
					GameMessage hitG = new GameMessage (GameMessageType.HIT_FROM_SKILL,
						GameMessageParameter.User, otherPlayer, GameMessageParameter.Power, Mathf.Min(selfDamage, game.Data.Players [otherPlayer].HP));
					messages.Add (hitG);
					doneMessages.Add (hitG.ToDoneMessage ());
					GameLogic.IsGameOver = (otherPlayer + 1) % 2;
				} else {
					GameMessage hitG = new GameMessage (GameMessageType.HIT_FROM_SKILL,
						GameMessageParameter.User, otherPlayer, GameMessageParameter.Power, selfDamage);
					messages.Add (hitG);
					doneMessages.Add (hitG.ToDoneMessage ());
				}
				messages.Add (new GameMessage (GameMessageType.ANIM_BLOCK_BEGIN));
				messages.Add (new GameMessage (GameMessageType.ANIM_HIT_FROM_SKILL, 
					GameMessageParameter.User, otherPlayer, 
					GameMessageParameter.Power, selfDamage,
					GameMessageParameter.CardId, cardId,
					GameMessageParameter.SkillId, skillId,
					GameMessageParameter.Time, game.Data.Players[otherPlayer].HP <= selfDamage ? 13 : 1));
				messages.Add(new GameMessage(GameMessageType.ANIM_BLOCK_END));

			}
		}

		// BODYGUARD
		if (skill is BodyguardSkill) {
			BodyguardSkill bodyguardSkill = (BodyguardSkill)skill;

			List<int> cards = new List<int> ();
			List<int> deltaVal = new List<int> ();
			List<int> oldVal = new List<int> ();
			
			// Each target's Value entry is the skill Value itself, not the old value plus a delta.
			// CHANGE_VALUE and DOUBLE, by contrast, compute the new value here.
			if (bodyguardSkill.Choose == ParameterChoose.Off) {
				List<int> list = bodyguardSkill.GetSkillRange (game, cardId);
				for (int i = 0; i < list.Count; i++) {
					cards.Add (list [i]);
					deltaVal.Add (bodyguardSkill.Value);
					oldVal.Add (game.Data.GetCardDataForLocalId (list [i]).Value);
				}
			}
			else {
				cards.Add (bodyguardSkill.Choices [0]);
				deltaVal.Add (bodyguardSkill.Value);
				oldVal.Add (game.Data.GetCardDataForLocalId (bodyguardSkill.Choices [0]).Value);
			}

			if (cards.Count > 0) {
				GameMessage change = new GameMessage (
					GameMessageType.CHANGE_VALUE,
					GameMessageParameter.Cards, cards.ToArray (),
					GameMessageParameter.Value, deltaVal.ToArray (),
					GameMessageParameter.OldValue, oldVal.ToArray ()
				);
				messages.Add (change);
				doneMessages.Add (change.ToDoneMessage ());
				// The caster is turned to element 0 only when at least one target received the
				// value change.
				if (bodyguardSkill.TurnAsh == ParameterTurnToAsh.True) {
					GameMessage change2 = new GameMessage (GameMessageType.CHANGE_ELEMENT,
						                     GameMessageParameter.Cards, new int[]{ cardId },
						                     GameMessageParameter.Element, new int[]{  0 }
					                     );
					messages.Add (change2);
					doneMessages.Add (change2.ToDoneMessage ());
				}
			} else {
				alertId = bodyguardSkill.GetAlertId (game, cardId);
			}
		}
	
		// FELLOWSHIP
		if (skill is FellowshipSkill) {
			FellowshipSkill fellowshipSkill = (FellowshipSkill)skill;

			List<int> cards = new List<int> ();
			List<int> deltaVal = new List<int> ();
			List<int> oldVal = new List<int> ();

			// The caster's new value is its value plus the skill Value times the number of own
			// neighbours with the skill's element, floored at 0. Value 2, skill Value 1 and 3
			// neighbours give 5.
			List<int> list = GameLogicHelper.GetCardsInScope (
				                 game, cardId, ParameterScope.Neighbour,
				                 ParameterOwner.Player, fellowshipSkill.Element
			                 );
			cards.Add (cardId);
			deltaVal.Add (Mathf.Max( game.Data.GetCardDataForLocalId (cardId).Value + fellowshipSkill.Value * list.Count, 0) );
			oldVal.Add (game.Data.GetCardDataForLocalId (cardId).Value);

			// Without a matching neighbour no value change is sent, and the neighbour-based alert
			// is used instead.
			if (list.Count > 0) {
				messages.Add (new GameMessage (GameMessageType.ANIM_BLOCK_BEGIN));
				messages.Add (new GameMessage (GameMessageType.ANIM_SHOW_CARDS_ELEMENT,
					GameMessageParameter.Cards, list.ToArray()));
				messages.Add (new GameMessage (GameMessageType.ANIM_BLOCK_END));

				GameMessage change = new GameMessage (
					GameMessageType.CHANGE_VALUE,
					GameMessageParameter.Cards, cards.ToArray (),
					GameMessageParameter.Value, deltaVal.ToArray (),
					GameMessageParameter.OldValue, oldVal.ToArray ()
				);
				messages.Add (change);
				doneMessages.Add (change.ToDoneMessage ());
			} else {
				alertId = GameLogicHelper.GetAlertId (
					game, cardId, ParameterScope.Neighbour,
					ParameterOwner.Player, fellowshipSkill.Element
				);
			}
		}

		// CHANGE_ELEMENT
		if (skill is ChangeElementSkill) {
			ChangeElementSkill changeElement = (ChangeElementSkill)skill;

			// Every card in the skill range gets the skill's Element in one message; an empty
			// range sets the alert.
			List<int> cards = changeElement.GetSkillRange (game, cardId);
			List<int> elements = new List<int> ();
			for (int i = 0; i < cards.Count; i++) {
				elements.Add ((int)changeElement.Element);
			}

			if (cards.Count > 0) {
				GameMessage change = new GameMessage (
					GameMessageType.CHANGE_ELEMENT,
					GameMessageParameter.Cards, cards.ToArray (),
					GameMessageParameter.Element, elements.ToArray ()
				);
				messages.Add (change);
				doneMessages.Add (change.ToDoneMessage ());
			} else {
				alertId = changeElement.GetAlertId (game, cardId);
			}

		}

		// PACT
		if(skill is PactSkill) {
			PactSkill exchangeSkill = (PactSkill)skill;

			int exchangeC = cardId;
			// The random partner always comes from the opponent's stack, which is the difference
			// from EXCHANGE with an enemy owner.
			int user = (GameHelper.GetPlayer (game.Data.GetCardPosition (exchangeC)) + 1) % 2;

			if (game.Data.Players [user].CardsStack.Count > 0) {
				int otherCard = game.Data.Players[user].CardsStack [TequilaRandom.Main.Range (0, game.Data.Players[user].CardsStack.Count - 1)];

				GameMessage change = new GameMessage (
					GameMessageType.EXCHANGE_CARDS,
					GameMessageParameter.CardId0, new int[]{ exchangeC },
					GameMessageParameter.CardId1, new int[]{ otherCard }
				);
				messages.Add (change);
				doneMessages.Add (change.ToDoneMessage ());
			}
			else {
				alertId = 558;
				return messages;
			}

		}

		// ADD_CARD
		if(skill is AddCardSkill) {
			AddCardSkill addCardSkill = (AddCardSkill)skill;

			int user = GameHelper.GetPlayer (game.Data.GetCardPosition (cardId));
			// Only a Result of All adds the card. CardId1 carries the skill Value as the card to
			// add, for the caster's owner.
			if (addCardSkill.Result == ParameterResult.All) {
				GameMessage change = new GameMessage (
					GameMessageType.ADD_CARD,
					GameMessageParameter.User, user,
					GameMessageParameter.CardId0, cardId,
					GameMessageParameter.CardId1, addCardSkill.Value
				);
				messages.Add (change);
				doneMessages.Add (change.ToDoneMessage ());
			}
		}

		// CALCULATE
		if(skill is CalculateSkill) {
			CalculateSkill calculateSkill = (CalculateSkill)skill;

			ParameterElement element = ParameterElement.Off;
			// With Comparison Off the target element is ElementTarget. Bigger uses the most common
			// element and anything else the least common. A set ElementTarget must equal that
			// element, or the result is Off.
			if (calculateSkill.Comparison == ParameterComparison.Off) {
				element = calculateSkill.ElementTarget;
			} else if (calculateSkill.Comparison == ParameterComparison.Bigger) {
				ParameterElement maxCard = GameLogicHelper.GetMostCommonElement (game);
				if (maxCard != ParameterElement.Off) {
					if (calculateSkill.ElementTarget != ParameterElement.Off) {
						element = calculateSkill.ElementTarget == maxCard ? maxCard : ParameterElement.Off;
					}
					else {
						element = maxCard;
					}
				}
			} else {
				ParameterElement minCard = GameLogicHelper.GetLessCommonElement (game);
				if (minCard != ParameterElement.Off) {
					if (calculateSkill.ElementTarget != ParameterElement.Off) {
						element = calculateSkill.ElementTarget == minCard ? minCard : ParameterElement.Off;
					}
					else {
						element = minCard;
					}
				}
			}
			// No usable element ends the skill silently, with no alert change and no tail
			// processing.
			if (element == ParameterElement.Off) {
				return messages;
			}

			List<int> cards = GameLogicHelper.GetCardsInScope (game, cardId, ParameterScope.All, ParameterOwner.All, element);
			List<int> newElements = new List<int> ();

			for (int i = 0; i < cards.Count; i++) {
				newElements.Add ((int)calculateSkill.Element);
			}

			// With TurnAsh the caster goes to element 0, overwriting its entry if it was already a
			// target, so the caster never appears twice in the message.
			if (calculateSkill.TurnAsh == ParameterTurnToAsh.True) {
				if (cards.Contains (cardId)) {
					newElements [cards.IndexOf (cardId)] = 0;
				} else {
					cards.Add (cardId);
					newElements.Add ((int)0);
				}
			}

			if (cards.Count > 0) {
				GameMessage change = new GameMessage (GameMessageType.CHANGE_ELEMENT,
					                     GameMessageParameter.Cards, cards.ToArray (),
					                     GameMessageParameter.Element, newElements.ToArray ());
				messages.Add (change);
				doneMessages.Add (change.ToDoneMessage ());
			}


		}

		// TABLE_CHARGE
		if(skill is TableChargeSkill) {
			TableChargeSkill tableCharge = (TableChargeSkill)skill;

			int damage = 0;
			ParameterElement target = tableCharge.Element;
			
			// With a choice, the target element comes from the chosen card's element instead of
			// the skill's own Element.
			if (tableCharge.Choose == ParameterChoose.True) {
				CardData card1 = game.Data.GetCardDataForLocalId (tableCharge.Choices [0]);
				target = (ParameterElement)((int)card1.Element);
			}
			// Damage is the skill Value times the number of table cards, on either side, with the
			// target element: Value 2 with 3 matching cards gives 6.
			damage = tableCharge.Value * GameLogicHelper.GetCardsInScope (game, cardId, ParameterScope.All, ParameterOwner.All, target).Count;
			
			int user = GameHelper.GetPlayer (game.Data.GetCardPosition (cardId));
			int otherUser = (user + 1) % 2;
			if (damage > 0) {
				messages.Add (new GameMessage (GameMessageType.ANIM_BLOCK_BEGIN));
				// Enemy and All damage the opponent, Player and All damage the owner; both hit
				// animations share one block.
				if (tableCharge.Owner == ParameterOwner.Enemy || tableCharge.Owner == ParameterOwner.All) {
					if (game.Data.Players [otherUser].HP <= damage) {
						GameMessage hitG = new GameMessage (GameMessageType.HIT_FROM_SKILL,
							                   GameMessageParameter.User, otherUser, GameMessageParameter.Power, Mathf.Min(damage, game.Data.Players [otherUser].HP));
						messages.Add (hitG);
						doneMessages.Add (hitG.ToDoneMessage ());
						// A lethal hit on the opponent records the owner as winner before the
						// owner's own hit is checked.
						GameLogic.IsGameOver = user;
					} else {
						GameMessage hitG = new GameMessage (GameMessageType.HIT_FROM_SKILL,
							                   GameMessageParameter.User, otherUser, GameMessageParameter.Power, damage);
						messages.Add (hitG);
						doneMessages.Add (hitG.ToDoneMessage ());
					}
					messages.Add (new GameMessage (GameMessageType.ANIM_HIT_FROM_SKILL, 
						GameMessageParameter.User, otherUser, 
						GameMessageParameter.Power, damage,
						GameMessageParameter.CardId, cardId,
						GameMessageParameter.SkillId, skillId,
						GameMessageParameter.Time, game.Data.Players[otherUser].HP <= damage ? 13 : 1));
				}
				if (tableCharge.Owner == ParameterOwner.Player || tableCharge.Owner == ParameterOwner.All) {
					if (game.Data.Players [user].HP <= damage) {
						GameMessage hitG = new GameMessage (GameMessageType.HIT_FROM_SKILL,
							                   GameMessageParameter.User, user, GameMessageParameter.Power, Mathf.Min(damage, game.Data.Players [user].HP));
						messages.Add (hitG);
						doneMessages.Add (hitG.ToDoneMessage ());
						// If the owner's hit is also lethal and a winner was already recorded,
						// IsGameOver becomes 2; otherwise the opponent is recorded.
						GameLogic.IsGameOver = GameLogic.IsGameOver >= 0 ? 2 : otherUser;
					} else {
						GameMessage hitG = new GameMessage (GameMessageType.HIT_FROM_SKILL,
							                   GameMessageParameter.User, user, GameMessageParameter.Power, damage);
						messages.Add (hitG);
						doneMessages.Add (hitG.ToDoneMessage ());
					}
					messages.Add (new GameMessage (GameMessageType.ANIM_HIT_FROM_SKILL, 
						GameMessageParameter.User, user, 
						GameMessageParameter.Power, damage,
						GameMessageParameter.CardId, cardId,
						GameMessageParameter.SkillId, skillId,
						GameMessageParameter.Time, game.Data.Players[user].HP <= damage ? 13 : 1));
				}
				messages.Add(new GameMessage(GameMessageType.ANIM_BLOCK_END));
				// The caster is turned to element 0 only when damage was dealt.
				if (tableCharge.TurnAsh == ParameterTurnToAsh.True) {
					GameMessage change2 = new GameMessage (GameMessageType.CHANGE_ELEMENT,
						                     GameMessageParameter.Cards, new int[]{ cardId },
						                     GameMessageParameter.Element, new int[]{  0 }
					                     );
					messages.Add (change2);
					doneMessages.Add (change2.ToDoneMessage ());
				}
			}
		}

		// CALCULATE_CHARGE
		if(skill is CalculateChargeSkill) {
			CalculateChargeSkill calculateSkill = (CalculateChargeSkill)skill;

			ParameterElement element = ParameterElement.Off;
			// Only Bigger or Smaller pick an element; Comparison Off, or no most or least common
			// element, returns silently.
			if (calculateSkill.Comparison == ParameterComparison.Bigger) {
				 element = GameLogicHelper.GetMostCommonElement (game);
			}
			if (calculateSkill.Comparison == ParameterComparison.Smaller) {
				element = GameLogicHelper.GetLessCommonElement (game);
			}
			if (element == ParameterElement.Off) {
				return messages;
			}

			// Uses the same damage rule as TABLE_CHARGE over all table cards of the picked
			// element, and the same owner split and lethal handling below.
			int damage = calculateSkill.Value * GameLogicHelper.GetCardsInScope (game, cardId, ParameterScope.All, ParameterOwner.All, element).Count;

			int user = GameHelper.GetPlayer (game.Data.GetCardPosition (cardId));
			int otherUser = (user + 1) % 2;
			if (damage > 0) {
				messages.Add (new GameMessage (GameMessageType.ANIM_BLOCK_BEGIN));
				if (calculateSkill.Owner == ParameterOwner.Enemy || calculateSkill.Owner == ParameterOwner.All) {
					if (game.Data.Players [otherUser].HP <= damage) {
						GameMessage hitG = new GameMessage (GameMessageType.HIT_FROM_SKILL,
							                   GameMessageParameter.User, otherUser, GameMessageParameter.Power, Mathf.Min(damage, game.Data.Players [otherUser].HP));
						messages.Add (hitG);
						doneMessages.Add (hitG.ToDoneMessage ());
						GameLogic.IsGameOver = user;
					} else {
						GameMessage hitG = new GameMessage (GameMessageType.HIT_FROM_SKILL,
							                   GameMessageParameter.User, otherUser, GameMessageParameter.Power, damage);
						messages.Add (hitG);
						doneMessages.Add (hitG.ToDoneMessage ());
					}
					messages.Add (new GameMessage (GameMessageType.ANIM_HIT_FROM_SKILL, 
						GameMessageParameter.User, otherUser, 
						GameMessageParameter.Power, damage,
						GameMessageParameter.CardId, cardId,
						GameMessageParameter.SkillId, skillId,
						GameMessageParameter.Time, game.Data.Players[otherUser].HP <= damage ? 13 : 1));
				}
				if (calculateSkill.Owner == ParameterOwner.Player || calculateSkill.Owner == ParameterOwner.All) {
					if (game.Data.Players [user].HP <= damage) {
						GameMessage hitG = new GameMessage (GameMessageType.HIT_FROM_SKILL,
							                   GameMessageParameter.User, user, GameMessageParameter.Power, Mathf.Min(damage, game.Data.Players [user].HP));
						messages.Add (hitG);
						doneMessages.Add (hitG.ToDoneMessage ());
						GameLogic.IsGameOver = GameLogic.IsGameOver >= 0 ? 2 : otherUser;
					} else {
						GameMessage hitG = new GameMessage (GameMessageType.HIT_FROM_SKILL,
							                   GameMessageParameter.User, user, GameMessageParameter.Power, damage);
						messages.Add (hitG);
						doneMessages.Add (hitG.ToDoneMessage ());
					}
					messages.Add (new GameMessage (GameMessageType.ANIM_HIT_FROM_SKILL, 
						GameMessageParameter.User, user, 
						GameMessageParameter.Power, damage,
						GameMessageParameter.CardId, cardId,
						GameMessageParameter.SkillId, skillId,
						GameMessageParameter.Time, game.Data.Players[user].HP <= damage ? 13 : 1));
				}
				messages.Add(new GameMessage(GameMessageType.ANIM_BLOCK_END));
				if (calculateSkill.TurnAsh == ParameterTurnToAsh.True) {
					GameMessage change2 = new GameMessage (GameMessageType.CHANGE_ELEMENT,
						                     GameMessageParameter.Cards, new int[]{ cardId },
						                     GameMessageParameter.Element, new int[]{  0 }
					                     );
					messages.Add (change2);
					doneMessages.Add (change2.ToDoneMessage ());
				}
			}
		}

		// The tail that every block without an early return reaches: the animation wrapper runs on
		// the state messages, then the done messages go last.
		GenerateSkillAnimations (game, ref messages, cardId, skillId);

		// Remove null messages
		doneMessages.RemoveAll (m => m == null);
		messages.AddRange(doneMessages);

		return messages;
	}

	
	#region CheckNeedParameters and Generate Parameter Request for card

	/// <summary>
	/// Decides whether the skill needs a player choice first. No choice type returns null so
	/// SkillLogic can run. An empty candidate range sets the skill's alert and returns
	/// ERROR_INFO_MESSAGE. Otherwise it returns a card or slot request whose Choices list the
	/// candidates.
	/// </summary>
	private static GameMessage CheckNeedParameters(GameManager game, int cardId, int skillId, ref int alertId)
	{
		CardData card = game.Data.GetCardDataForLocalId (cardId);
		Skill skill = card.GetSkill (skillId);

		Skill.ChoiceType choiceType = skill.GetChoiceType ();
		if (choiceType != Skill.ChoiceType.None) {
			List<int> ret = skill.GetSkillRange (game, cardId);
			if (ret.Count == 0) {
				alertId = skill.GetAlertId (game, cardId);
				return new GameMessage(GameMessageType.ERROR_INFO_MESSAGE);
			}
			// The range is computed a second time here for the Choices table, so the request lists
			// what GetSkillRange returns at this moment.
			return new GameMessage (choiceType == Skill.ChoiceType.Cards ? GameMessageType.REQUEST_CARD : GameMessageType.REQUEST_SLOT, 
				GameMessageParameter.CardId, cardId, GameMessageParameter.SkillId, skillId,
				GameMessageParameter.Choices, skill.GetSkillRange(game, cardId).ToArray());
		}
		else {
			return null;
		}
		
	}

	/// <summary>
	/// Rebuilds the message list in place as follows: an optional skill-state change with its
	/// animation block, then the original messages, then one pre block and one post block of
	/// animations derived from those messages. Because messages is cleared and refilled, callers
	/// must pass the list by ref and must not keep an earlier copy of its contents.
	/// </summary>
	private static void GenerateSkillAnimations (GameManager game, ref List<GameMessage> messages, int cardId, int skillId)
	{
		List<GameMessage> preMessages = new List<GameMessage> ();
		List<GameMessage> postMessages = new List<GameMessage> ();
		// A copy of the incoming messages, so the list can be cleared and the prefix placed ahead
		// of them.
		List<GameMessage> backup = new List<GameMessage> ();
		for (int i = 0; i < messages.Count; i++) {
			backup.Add (messages [i]);
		}
		messages.Clear ();

		CardData card = game.Data.GetCardDataForLocalId (cardId);
		Skill skill = card.GetSkill (skillId);
		
		// Any real effect that is not a request marks the casting skill with state 4, and its
		// animation uses state 3 with the current state as old value.
		if (backup.Count > 0 && backup [0].Type != GameMessageType.REQUEST_CARD && backup [0].Type != GameMessageType.REQUEST_SLOT) {
			messages.Add (new GameMessage (GameMessageType.CHANGE_SKILLS_STATE, GameMessageParameter.CardId, new int[]{ cardId }, GameMessageParameter.SkillId, new int[]{ skillId }, GameMessageParameter.State, new int[]{ 4 }));
			preMessages.Add (new GameMessage (GameMessageType.ANIM_CHANGE_SKILLS_STATE, GameMessageParameter.CardId, new int[]{ cardId }, GameMessageParameter.SkillId, new int[]{ skillId }, GameMessageParameter.State, new int[] { 3 }, GameMessageParameter.OldValue, new int[]{ (int)skill.SkillState }));
		}
		// With no effect messages, only Insatiable skills of the listed mechanics, or a Scroll
		// BANNER below, still get a state change (state 2); for every other skill nothing is
		// added.
		if (backup.Count == 0 && skill.Activation == ParameterActivation.Insatiable) {
			if (skill.MechanicsId == MechanicsId.CHANGE_HP ||
			    skill.MechanicsId == MechanicsId.DISPOSABLE ||
			    skill.MechanicsId == MechanicsId.RISKY ||
			    skill.MechanicsId == MechanicsId.STABILIZE ||
			    skill.MechanicsId == MechanicsId.TRICK ||
			    skill.MechanicsId == MechanicsId.UNDEAD ||
			    skill.MechanicsId == MechanicsId.DEVOUR ||
			    skill.MechanicsId == MechanicsId.ADD_CARD
			) {
				messages.Add (new GameMessage (GameMessageType.CHANGE_SKILLS_STATE, GameMessageParameter.CardId, new int[]{ cardId }, GameMessageParameter.SkillId, new int[]{ skillId }, GameMessageParameter.State, new int[]{ 2 }));
				preMessages.Add (new GameMessage (GameMessageType.ANIM_CHANGE_SKILLS_STATE, GameMessageParameter.CardId, new int[]{ cardId }, GameMessageParameter.SkillId, new int[]{ skillId }, GameMessageParameter.State, new int[] { 2 }, GameMessageParameter.OldValue, new int[]{ (int)skill.SkillState }));
			}
		}
		if (backup.Count == 0 && skill.Activation == ParameterActivation.Scroll && skill.MechanicsId == MechanicsId.BANNER) {
			messages.Add (new GameMessage (GameMessageType.CHANGE_SKILLS_STATE, GameMessageParameter.CardId, new int[]{ cardId }, GameMessageParameter.SkillId, new int[]{ skillId }, GameMessageParameter.State, new int[]{ 2 }));
			preMessages.Add (new GameMessage (GameMessageType.ANIM_CHANGE_SKILLS_STATE, GameMessageParameter.CardId, new int[]{ cardId }, GameMessageParameter.SkillId, new int[]{ skillId }, GameMessageParameter.State, new int[] { 2 }, GameMessageParameter.OldValue, new int[]{ (int)skill.SkillState }));
		}
		
		// Insatiable and Scroll skills that produced a prefix also record activation use. The
		// first use in a round only animates the GUI marker; later uses send
		// ADDITIONAL_ACTIVATION_USED for the card's element.
		if (skill.Activation == ParameterActivation.Insatiable || skill.Activation == ParameterActivation.Scroll) {
			if (preMessages.Count > 0) {
				int user = GameHelper.GetPlayer (game.Data.GetCardPosition (cardId));
				if (!game.Data.WasSkillUsedInThisRound) {
					preMessages.Add (new GameMessage (GameMessageType.ANIM_GUI_SKILL_USED, GameMessageParameter.User, user, GameMessageParameter.Value, game.Data.RoundCounter));
				}
				else {
					messages.Add (new GameMessage (GameMessageType.ADDITIONAL_ACTIVATION_USED, GameMessageParameter.User, user, GameMessageParameter.Element, (int)card.Element));
					preMessages.Add (new GameMessage (GameMessageType.ANIM_ADDITIONAL_ACTIVATION_USED, GameMessageParameter.User, user, GameMessageParameter.Element, (int)card.Element));
				}
			}
		}
		
		// The prefix animations form one block, so they play before any effect animation.
		if (preMessages.Count > 0) {
			messages.Add (new GameMessage (GameMessageType.ANIM_BLOCK_BEGIN));
			messages.AddRange (preMessages);
			messages.Add (new GameMessage (GameMessageType.ANIM_BLOCK_END));
		}
		
		messages.AddRange (backup);
		
		// preMessages is reused for the animations derived from the effect messages.
		preMessages.Clear ();
		
		// The scan also sees the CHANGE_SKILLS_STATE prefix added above, but that message has no
		// F1 key, so it produces no animation here.
		for (int i = 0; i < messages.Count; i++) {
			switch (messages [i].Type) {
			case GameMessageType.CHANGE_ELEMENT:
				List<int> elements = new List<int> ();
				// The elements are read from the message's own Element table.
				int[] cards1 = messages [i].IntTableParameters [GameMessageParameter.Cards];
				for (int j = 0; j < cards1.Length; j++) {
					elements.Add (messages [i].IntTableParameters [GameMessageParameter.Element] [j]);
				}
				// CHANGE_ELEMENT messages that carry F1 already have their own dedicated
				// animation, so no generic one is added.
				if (!messages [i].IntParameters.ContainsKey (GameMessageParameter.F1)) {
					preMessages.Add (new GameMessage (GameMessageType.ANIM_CHANGE_ELEMENT, GameMessageParameter.Cards, cards1, GameMessageParameter.Element, elements.ToArray ()));
				}
				break;
			case GameMessageType.SWITCH_CARDS:
				preMessages.Add (new GameMessage (GameMessageType.ANIM_SWITCH_CARDS, GameMessageParameter.CardId0, messages [i].IntTableParameters [GameMessageParameter.CardId0],
					GameMessageParameter.CardId1, messages [i].IntTableParameters [GameMessageParameter.CardId1]
				));
				break;
			case GameMessageType.CLEAR_PLEDGE:
				preMessages.Add (new GameMessage (GameMessageType.ANIM_CLEAR_PLEDGE, GameMessageParameter.SlotId, messages [i].IntTableParameters [GameMessageParameter.SlotId],
					GameMessageParameter.State, 0
				));
				break;
			case GameMessageType.MOVE_CARD:
				preMessages.Add (new GameMessage (GameMessageType.ANIM_MOVE_CARD, GameMessageParameter.CardId, messages [i].IntParameters [GameMessageParameter.CardId],
					GameMessageParameter.SlotId, messages [i].IntParameters [GameMessageParameter.SlotId]
				));
				break;
			case GameMessageType.EXCHANGE_CARDS:
				// Exchanges play a special step for the casting card in the pre block and the swap
				// itself in the post block, after everything else.
				preMessages.Add (new GameMessage (GameMessageType.ANIM_SPECIAL_STEP, 
					GameMessageParameter.Cards, new int[]{ cardId },
					GameMessageParameter.SkillId, skillId
				));
				postMessages.Add (new GameMessage (GameMessageType.ANIM_EXCHANGE_CARDS, GameMessageParameter.CardId0, messages [i].IntTableParameters [GameMessageParameter.CardId0],
					GameMessageParameter.CardId1, messages [i].IntTableParameters [GameMessageParameter.CardId1]
				));
				break;
			case GameMessageType.EXCHANGE_CARDS_WITH_ENEMY:
				preMessages.Add (new GameMessage (GameMessageType.ANIM_EXCHANGE_CARDS_WITH_ENEMY, GameMessageParameter.CardId0, messages [i].IntTableParameters [GameMessageParameter.CardId0],
					GameMessageParameter.CardId1, messages [i].IntTableParameters [GameMessageParameter.CardId1]
				));
				break;
			case GameMessageType.CHANGE_VALUE:
				// Only value changes marked with Offset, as from SWITCH, are animated after the
				// pre block.
				if (messages [i].IntParameters.ContainsKey (GameMessageParameter.Offset)) {
					postMessages.Add (new GameMessage (GameMessageType.ANIM_CHANGE_VALUE, GameMessageParameter.Cards, messages [i].IntTableParameters [GameMessageParameter.Cards],
						GameMessageParameter.Value, messages [i].IntTableParameters [GameMessageParameter.Value],
						GameMessageParameter.OldValue, messages [i].IntTableParameters [GameMessageParameter.OldValue],
						GameMessageParameter.Offset, messages [i].IntParameters [GameMessageParameter.Offset]));
				}
				else {
					preMessages.Add (new GameMessage (GameMessageType.ANIM_CHANGE_VALUE, GameMessageParameter.Cards, messages [i].IntTableParameters [GameMessageParameter.Cards],
						GameMessageParameter.Value, messages [i].IntTableParameters [GameMessageParameter.Value],
						GameMessageParameter.OldValue, messages [i].IntTableParameters [GameMessageParameter.OldValue]));
				}
				break;
			case GameMessageType.CHANGE_SKILLS_STATE:
				// State changes without F1, such as the casting skill's own state change, are
				// skipped. F1 0 selects the disable animation and any other value the enable
				// animation.
				if (messages [i].IntParameters.ContainsKey (GameMessageParameter.F1)) {
					if (messages [i].IntParameters [GameMessageParameter.F1] == 0) {
						preMessages.Add (new GameMessage (GameMessageType.ANIM_DISABLE_SKILLS,
							GameMessageParameter.CardId, messages [i].IntTableParameters [GameMessageParameter.CardId],
							GameMessageParameter.SkillId, messages [i].IntTableParameters [GameMessageParameter.SkillId],
							GameMessageParameter.State, messages [i].IntTableParameters [GameMessageParameter.State],
							GameMessageParameter.OldValue, messages [i].IntTableParameters [GameMessageParameter.OldValue]
						));
					} else {
						preMessages.Add (new GameMessage (GameMessageType.ANIM_ENABLE_SKILLS,
							GameMessageParameter.CardId, messages [i].IntTableParameters [GameMessageParameter.CardId],
							GameMessageParameter.SkillId, messages [i].IntTableParameters [GameMessageParameter.SkillId],
							GameMessageParameter.State, messages [i].IntTableParameters [GameMessageParameter.State],
							GameMessageParameter.OldValue, messages [i].IntTableParameters [GameMessageParameter.OldValue]
						));
					}
				}
				break;
			case GameMessageType.COPY_SKILL:
				preMessages.Add (new GameMessage (GameMessageType.ANIM_COPY_SKILL, 
					GameMessageParameter.CardId0, messages [i].IntParameters [GameMessageParameter.CardId0],
					GameMessageParameter.Position, messages [i].IntParameters [GameMessageParameter.Position],
					GameMessageParameter.CardId1, messages [i].IntParameters [GameMessageParameter.CardId1],
					GameMessageParameter.SkillId, messages [i].IntParameters [GameMessageParameter.SkillId]
				));
				break;
			case GameMessageType.TURN_OFF_ACTIVATION:
				preMessages.Add (new GameMessage (GameMessageType.ANIM_SPECIAL_STEP, 
					GameMessageParameter.Cards, new int[]{ cardId },
					GameMessageParameter.SkillId, skillId,
					GameMessageParameter.User, messages [i].IntParameters [GameMessageParameter.User],
					GameMessageParameter.Value, messages [i].IntParameters [GameMessageParameter.Value]
				));
				break;
			case GameMessageType.ADD_ACTIVATION:
				preMessages.Add (new GameMessage (GameMessageType.ANIM_ADD_ACTIVATION, 
					GameMessageParameter.User, messages [i].IntParameters [GameMessageParameter.User],
					GameMessageParameter.Element, messages [i].IntParameters [GameMessageParameter.Element],
					GameMessageParameter.CardId, messages [i].IntParameters [GameMessageParameter.CardId],
					GameMessageParameter.SkillId, messages [i].IntParameters [GameMessageParameter.SkillId]
				));
				break;
			case GameMessageType.REMOVE_SCROLL:
				preMessages.Add (new GameMessage (GameMessageType.ANIM_REMOVE_SCROLL, 
					GameMessageParameter.User, messages [i].IntParameters [GameMessageParameter.User],
					GameMessageParameter.CardId0, messages [i].IntParameters [GameMessageParameter.CardId0],
					GameMessageParameter.CardId1, messages [i].IntParameters [GameMessageParameter.CardId1],
					GameMessageParameter.SkillId, messages [i].IntParameters [GameMessageParameter.SkillId]
				));
				break;
			case GameMessageType.COPY_CARDS:
				// Every copied card gets the casting skill id, so the SkillId table has the same
				// length as CardId0.
				int[] skillIds = new int[messages [i].IntTableParameters [GameMessageParameter.CardId0].Length];
				skillIds.Fill (skillId);
				preMessages.Add (new GameMessage (GameMessageType.ANIM_COPY_CARDS, GameMessageParameter.CardId0, messages [i].IntTableParameters [GameMessageParameter.CardId0],
					GameMessageParameter.CardId1, messages [i].IntTableParameters [GameMessageParameter.CardId1],
					GameMessageParameter.SkillId, skillIds
				));
				break;
			case GameMessageType.PLEDGE_CARDS:
				if (messages [i].IntParameters.ContainsKey (GameMessageParameter.SkillId)) {
					preMessages.Add (new GameMessage (GameMessageType.ANIM_PLEDGE_CARDS, GameMessageParameter.Cards, messages [i].IntTableParameters [GameMessageParameter.Cards],
						GameMessageParameter.SkillId, messages [i].IntParameters [GameMessageParameter.SkillId]
					));
				}
				else {
					preMessages.Add (new GameMessage (GameMessageType.ANIM_PLEDGE_CARDS, GameMessageParameter.Cards, messages [i].IntTableParameters [GameMessageParameter.Cards]));
				}
				break;
			case GameMessageType.HIDE_CARDS:
				preMessages.Add (new GameMessage (GameMessageType.ANIM_HIDE_CARDS, GameMessageParameter.Cards,  messages [i].IntTableParameters [GameMessageParameter.Cards],
					GameMessageParameter.Value, messages [i].IntTableParameters [GameMessageParameter.Value]
				));
				break;
			case GameMessageType.MOVE_MULTIPLIER:
				// Multiplier moves and upgrades are only animated while its value is not 1; the
				// state message is still sent either way.
				if (game.Data.Multiplier.Value != 1) {
					preMessages.Add (new GameMessage (GameMessageType.ANIM_MOVE_MULTIPLIER, GameMessageParameter.SlotId, messages [i].IntParameters [GameMessageParameter.SlotId]));
				}
				break;
			case GameMessageType.REVERSE_MULTIPLIER:
				preMessages.Add (new GameMessage (GameMessageType.ANIM_REVERSE_MULTIPLIER));
				break;
			case GameMessageType.UPGRADE_MULTIPLIER:
				if (game.Data.Multiplier.Value != 1) {
					preMessages.Add (new GameMessage (GameMessageType.ANIM_UPGRADE_MULTIPLIER, GameMessageParameter.Value, messages [i].IntParameters [GameMessageParameter.Value]));
				}
				break;
			case GameMessageType.HEAL_PLAYER:
				preMessages.Add (new GameMessage (GameMessageType.ANIM_HEAL_PLAYER, GameMessageParameter.User, messages [i].IntParameters [GameMessageParameter.User],
					GameMessageParameter.Power, messages [i].IntParameters [GameMessageParameter.Power],
					GameMessageParameter.CardId, messages [i].IntParameters [GameMessageParameter.CardId],
					GameMessageParameter.SkillId, messages [i].IntParameters [GameMessageParameter.SkillId]
				));
				break;
			case GameMessageType.SUBSTITUTE_CARD:
				preMessages.Add (new GameMessage (GameMessageType.ANIM_SUBSTITUTE_CARD, GameMessageParameter.CardId0, messages [i].IntTableParameters [GameMessageParameter.CardId0],
					GameMessageParameter.CardId1, messages [i].IntTableParameters [GameMessageParameter.CardId1]
				));
				break;
			case GameMessageType.ADD_CARD:
				preMessages.Add (new GameMessage (GameMessageType.ANIM_ADD_CARD, GameMessageParameter.User, messages [i].IntParameters [GameMessageParameter.User],
					GameMessageParameter.CardId0, messages [i].IntParameters [GameMessageParameter.CardId0],
					GameMessageParameter.CardId1, messages [i].IntParameters [GameMessageParameter.CardId1]
				));
				break;
			}
		}

		// Pre animations play as one block before the post block, so the exchange and offset-value
		// animations always run last.
		if (preMessages.Count > 0) {
			messages.Add (new GameMessage (GameMessageType.ANIM_BLOCK_BEGIN));
			messages.AddRange (preMessages);
			messages.Add (new GameMessage (GameMessageType.ANIM_BLOCK_END));
		}
		if (postMessages.Count > 0) {
			messages.Add (new GameMessage (GameMessageType.ANIM_BLOCK_BEGIN));
			messages.AddRange (postMessages);
			messages.Add (new GameMessage (GameMessageType.ANIM_BLOCK_END));
		}

	}
	#endregion

	#endregion

	#region Utils
	/// <summary>
	/// Resolves a trap on the card facing the new one. The new card's own value is dealt as damage
	/// to the player who put it. The trap card is then animated and may turn to element 0, and its
	/// self damage hits the trap's owner. Messages are appended to the caller's list as one hit and
	/// animation group.
	/// </summary>
	private static void CheckTrap(GameManager game, int player, SlotID slot, int cardId, ref List<GameMessage> messages) 
	{
		int oppCard = GameHelper.GetOppositeCard (game, cardId);
		if (oppCard >= 0) {
			CardData aCard = game.Data.GetCardDataForLocalId (oppCard);
			// Only the facing card's TRAP skill is used, and a new card with a value of 0 or less
			// does not spring it.
			if (aCard.ContainsSkillById (MechanicsId.TRAP)) {
				TrapSkill trap = aCard.GetSkillById (MechanicsId.TRAP) as TrapSkill;
				int dmg = game.Data.GetCardDataForLocalId (cardId).Value;
				if(dmg > 0) {
					// A lethal hit is capped at the placer's HP and records the other player as
					// winner. A placer with HP 5 against a card of value 7 takes 5.
					if (game.Data.Players [player].HP <= dmg) {
						messages.Add (new GameMessage(GameMessageType.HIT_FROM_SKILL, 
							GameMessageParameter.User, player, GameMessageParameter.Power, Mathf.Min(dmg, game.Data.Players [player].HP)));
						GameLogic.IsGameOver = (player + 1) % 2;
					} else {
						messages.Add (new GameMessage(GameMessageType.HIT_FROM_SKILL, 
							GameMessageParameter.User, player, GameMessageParameter.Power, dmg));
					}
					messages.Add (new GameMessage(GameMessageType.ANIM_BLOCK_BEGIN));
					// The trap skill is animated from old state 5 to state 3; no
					// CHANGE_SKILLS_STATE message is sent here.
					messages.Add (new GameMessage(GameMessageType.ANIM_CHANGE_SKILLS_STATE, 
						GameMessageParameter.CardId, new int[]{oppCard}, 
						GameMessageParameter.SkillId, new int[]{trap.Id},
						GameMessageParameter.State, new int[]{3},
						GameMessageParameter.OldValue, new int[]{5}
					));
					messages.Add (new GameMessage(GameMessageType.ANIM_ACTIVATE_TRAP, 
						GameMessageParameter.CardId, cardId,
						GameMessageParameter.User, player,
						GameMessageParameter.Power, dmg,
						GameMessageParameter.Time, game.Data.Players[player].HP <= dmg ? 13 : 1
					));
					// With TurnAsh the trap card goes to element 0, with its animation added
					// directly, since this path does not go through GenerateSkillAnimations.
					if (trap.TurnAsh == ParameterTurnToAsh.True) {
						messages.Add (new GameMessage(GameMessageType.CHANGE_ELEMENT, GameMessageParameter.Cards, new int[]{oppCard}, GameMessageParameter.Element, new int[]{ 0 }));
						messages.Add (new GameMessage(GameMessageType.ANIM_CHANGE_ELEMENT, GameMessageParameter.Cards, new int[]{oppCard}, GameMessageParameter.Element, new int[]{ 0 }));
					}

					// Trap self damage hits the trap owner, the other player from the placer. If
					// that hit is lethal and a winner was already recorded, IsGameOver becomes 2.
					if (trap.SelfDamage > 0) {
						if (game.Data.Players [(player + 1) % 2].HP <= trap.SelfDamage) {
							messages.Add (new GameMessage(GameMessageType.HIT_FROM_SKILL, 
								GameMessageParameter.User, (player + 1) % 2, GameMessageParameter.Power, Mathf.Min(trap.SelfDamage, game.Data.Players [(player + 1) % 2].HP)));

							GameLogic.IsGameOver = GameLogic.IsGameOver >= 0 ? 2 : GameHelper.GetPlayer(game.Data.GetCardPosition (cardId));
						} else {
							messages.Add (new GameMessage(GameMessageType.HIT_FROM_SKILL, 
								GameMessageParameter.User, (player + 1) % 2, GameMessageParameter.Power, trap.SelfDamage));
						}
						messages.Add (new GameMessage(GameMessageType.ANIM_HIT_FROM_SKILL, 
							GameMessageParameter.User, (player + 1) % 2, 
							GameMessageParameter.Power, trap.SelfDamage,
							GameMessageParameter.CardId, oppCard,
							GameMessageParameter.SkillId, trap.Id,
							GameMessageParameter.Time, game.Data.Players[(player + 1) % 2].HP <= trap.SelfDamage ? 13 : 1));
					}


					// The block closes after all trap animations, including the self-damage hit,
					// so they play together.
					messages.Add(new GameMessage(GameMessageType.ANIM_BLOCK_END));



				}
		
			}
		}
	}
	#endregion
}
