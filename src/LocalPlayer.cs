/*
 * Turns game messages for this seat into offers on the seat's interface, and the choice made there
 * into a message for the game. Two fields carry state between calls: request holds a skill's
 * pending REQUEST_CARD or REQUEST_SLOT message, and inRound is true from BEGIN_ROUND_DONE to
 * END_ROUND_DONE. While a request is held, its listed elements are offered instead of the round's
 * choices. Every choice comes back through OnChoice, which builds the matching message and hands
 * it to game.ProcessMessage; only a cancel offers choices again directly.
 */
using System.Collections.Generic;

/// <summary>
/// A seat played on this device: in its rounds it offers its interface (Options.Interfaces of the
/// same seat) what it may do - put a hand card into a free slot, use a skill, end the round, or
/// pick what a skill asks for - and turns the choice made into the game's message.
/// </summary>
public class LocalPlayer : Player
{
	private GameMessage request;
	/// <summary>From the start of this seat's round to its end: a put or skill done then is followed by the next choices.</summary>
	private bool inRound;

	private PlayerInterface Interface(GameManager game)
	{
		return game.Options.Interfaces[PlayerNumber];
	}

	public override void OnGameMessage(GameManager game, GameMessage msg)
	{
		// Messages for other seats, and every message once the game has finished, are ignored.
		if (game.IsFinished || msg.Player != PlayerNumber)
			return;
		switch (msg.Type)
		{
			case GameMessageType.BEGIN_ROUND_DONE:
				request = null;
				inRound = true;
				// The round's choices are offered only when the interface calls back from its
				// pre-round step.
				Interface(game).BeforeMyRound(game, delegate { OfferChoices(game); });
				break;
			case GameMessageType.REQUEST_CARD:
			case GameMessageType.REQUEST_SLOT:
				request = msg;
				OfferRequest(game);
				break;
			case GameMessageType.CARD_PUT_DONE:
			case GameMessageType.SKILL_DONE:
				// A finished put or skill offers choices again only when no request is held, this
				// seat is active and its round is open; a held request keeps its own offer on
				// screen.
				if (request == null && game.Data.ActivePlayer == PlayerNumber && inRound)
					OfferChoices(game);
				break;
			case GameMessageType.END_ROUND_DONE:
				inRound = false;
				break;
		}
	}

	public override void OnGameFinished(GameManager game, GameMessage msg, GameResult result)
	{
		Interface(game).Clear();
	}

	/// <summary>Puts, skills and the end of the round, as the rules allow them now.</summary>
	private void OfferChoices(GameManager game)
	{
		PlayerInterface face = Interface(game);
		face.Clear();
		GameData.PlayerData me = game.Data.Players[PlayerNumber];
		List<int> putCards = new List<int>(), skillCards = new List<int>();
		foreach (int card in me.CardsHand)
		{
			CardData data = game.Data.GetCardDataForLocalId(card);
			if (data.IsScroll())
			{
				// A scroll goes only to the scroll slot, and only while that slot is empty (-1)
				// and no scroll was put this turn; other cards go to each empty game slot, unless
				// a card was already put this round.
				if (me.ScrollCard == -1 && !me.WasScrollPutInThisTurn)
					EnablePut(game, putCards, card, me.ScrollSlot.Id);
			}
			else if (!game.Data.WasCardPutInThisRound)
			{
				foreach (GameSlotData slot in me.GameSlots)
				{
					if (slot.TopCard == -1)
						EnablePut(game, putCards, card, slot.Id);
				}
			}
		}
		// SkillsUsage is read by the round counter modulo its length: with a length of 2 and round
		// 5 the entry at index 1 is read, and a true entry blocks skills as a skill already used
		// does.
		if (!game.Data.WasSkillUsedInThisRound && !game.Data.SkillsUsage[game.Data.RoundCounter % game.Data.SkillsUsage.Length])
		{
			foreach (int card in GameLogicHelper.GetCardsTable(game))
			{
				// Only table cards whose position belongs to this seat's player can offer skills.
				if (GameHelper.GetPlayer(game.Data.GetCardPosition(card)) != PlayerNumber)
					continue;
				foreach (int skill in game.Data.GetCardDataForLocalId(card).GetSkillsCanBeActivated())
				{
					// A card with two activatable skills is added twice, one choice per skill.
					skillCards.Add(card);
					face.EnableChoice(game, new PlayerChoiceInfo { Type = ChoiceType.Skill, Subtype = ChoiceSubtype.SkillActivation, InitialCard = card, InitialSkill = skill, ElementID = card });
				}
			}
		}
		face.EnableChoice(game, new PlayerChoiceInfo { Type = ChoiceType.Button, Subtype = ChoiceSubtype.EndRound });
		face.BeforeAcceptChoices(game, putCards.ToArray(), skillCards.ToArray(), true);
		face.Choose(game, OnChoice);
	}

	private void EnablePut(GameManager game, List<int> putCards, int card, SlotID slot)
	{
		// putCards holds each card once even when several slots fit it; each slot still gets its
		// own choice, with the slot id as ElementID.
		if (!putCards.Contains(card))
			putCards.Add(card);
		Interface(game).EnableChoice(game, new PlayerChoiceInfo { Type = ChoiceType.Element, Subtype = ChoiceSubtype.Put, InitialCard = card, ElementID = (int)slot });
	}

	/// <summary>The cards or slots that the skill's request lists, and cancelling.</summary>
	private void OfferRequest(GameManager game)
	{
		PlayerInterface face = Interface(game);
		face.Clear();
		int card = request.IntParameters[GameMessageParameter.CardId];
		int skill = request.IntParameters[GameMessageParameter.SkillId];
		ChoiceType type = request.Type == GameMessageType.REQUEST_CARD ? ChoiceType.Card : ChoiceType.Slot;
		foreach (int choice in request.IntTableParameters[GameMessageParameter.Choices])
			face.EnableChoice(game, new PlayerChoiceInfo { Type = type, Subtype = ChoiceSubtype.ParameterRequest, InitialCard = card, InitialSkill = skill, ElementID = choice });
		face.EnableChoice(game, PlayerChoiceInfo.Cancel);
		face.Choose(game, OnChoice);
	}

	private void OnChoice(GameManager game, PlayerChoiceInfo info)
	{
		if (info.Type == ChoiceType.Cancel)
		{
			// The held request is cleared before the cancel is processed; with or without a
			// request, the round's choices are offered again.
			if (request != null)
			{
				GameMessage cancel = new GameMessage(GameMessageType.CANCEL_REQUEST, GameMessageParameter.Player, PlayerNumber,
					GameMessageParameter.CardId, request.IntParameters[GameMessageParameter.CardId], GameMessageParameter.SkillId, request.IntParameters[GameMessageParameter.SkillId]);
				request = null;
				game.ProcessMessage(cancel);
			}
			OfferChoices(game);
			return;
		}
		switch (info.Subtype)
		{
			case ChoiceSubtype.Put:
				game.ProcessMessage(new GameMessage(GameMessageType.ON_CARD_PUT, GameMessageParameter.Player, PlayerNumber,
					GameMessageParameter.CardId, info.InitialCard, GameMessageParameter.SlotId, info.ElementID));
				break;
			case ChoiceSubtype.SkillActivation:
				game.ProcessMessage(new GameMessage(GameMessageType.ON_SKILL, GameMessageParameter.Player, PlayerNumber,
					GameMessageParameter.CardId, info.InitialCard, GameMessageParameter.SkillId, info.InitialSkill));
				break;
			case ChoiceSubtype.EndRound:
				game.ProcessMessage(new GameMessage(GameMessageType.ON_END_ROUND, GameMessageParameter.Player, PlayerNumber));
				break;
			case ChoiceSubtype.ParameterRequest:
				// The chosen element is set as the request's parameter before ON_SKILL sends the
				// same card and skill again.
				request = null;
				game.ProcessMessage(new GameMessage(GameMessageType.SET_REQUEST_PARAMETER, GameMessageParameter.Player, PlayerNumber,
					GameMessageParameter.CardId, info.InitialCard, GameMessageParameter.SkillId, info.InitialSkill, GameMessageParameter.Element, info.ElementID));
				game.ProcessMessage(new GameMessage(GameMessageType.ON_SKILL, GameMessageParameter.Player, PlayerNumber,
					GameMessageParameter.CardId, info.InitialCard, GameMessageParameter.SkillId, info.InitialSkill));
				break;
		}
	}
}
