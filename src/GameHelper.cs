/// <summary>
/// Slot arithmetic and card moves on the match data. Table slots 0-2 are player 0's, 3-5 player
/// 1's; slot i of one side faces slot i of the other.
/// </summary>
public static class GameHelper
{
	public static bool IsTableSlot(SlotID slot)
	{
		return (int)slot >= 0 && (int)slot < 6;
	}

	public static bool IsHandSlot(SlotID slot)
	{
		return slot == SlotID.Player1_Hand || slot == SlotID.Player2_Hand;
	}

	public static bool IsStack(SlotID slot)
	{
		return slot == SlotID.Player1_Stack || slot == SlotID.Player2_Stack;
	}

	public static bool IsScrollSlot(SlotID slot)
	{
		return slot == SlotID.Player1_Scroll || slot == SlotID.Player2_Scroll;
	}

	/// <summary>The player whose side the slot is on.</summary>
	public static int GetPlayer(SlotID slot)
	{
		switch (slot)
		{
			case SlotID.Player1_Hand:
			case SlotID.Player1_Stack:
			case SlotID.Player1_Scroll:
				return 0;
			case SlotID.Player2_Hand:
			case SlotID.Player2_Stack:
			case SlotID.Player2_Scroll:
				return 1;
		}
		return (int)slot / 3;
	}

	/// <summary>The player and the index of a table slot in the player's GameSlots.</summary>
	public static void GetTableSlotInfo(SlotID slot, out int player, out int index)
	{
		player = GetPlayer(slot);
		index = (int)slot % 3;
	}

	/// <summary>The slot facing the slot: the same place on the other side.</summary>
	public static SlotID GetOppositeSlot(SlotID slot)
	{
		if (IsTableSlot(slot))
			return (SlotID)(((int)slot + 3) % 6);
		switch (slot)
		{
			case SlotID.Player1_Hand: return SlotID.Player2_Hand;
			case SlotID.Player2_Hand: return SlotID.Player1_Hand;
			case SlotID.Player1_Stack: return SlotID.Player2_Stack;
			case SlotID.Player2_Stack: return SlotID.Player1_Stack;
			case SlotID.Player1_Scroll: return SlotID.Player2_Scroll;
			case SlotID.Player2_Scroll: return SlotID.Player1_Scroll;
		}
		return slot;
	}

	/// <summary>The card facing a card on the table, or -1.</summary>
	public static int GetOppositeCard(GameManager game, int cardId)
	{
		SlotID slot = game.Data.GetCardPosition(cardId);
		if (!IsTableSlot(slot))
			return -1;
		int p, s;
		GetTableSlotInfo(GetOppositeSlot(slot), out p, out s);
		return game.Data.Players[p].GameSlots[s].TopCard;
	}

	public static GameResult GetGameResult(GameMessage msg)
	{
		return (GameResult)msg.IntParameters[GameMessageParameter.User];
	}

	/// <summary>Takes the card from where it lies and puts it into the slot.</summary>
	public static void MoveCard(GameManager game, int cardId, SlotID slot)
	{
		RemoveCardFromSlot(game, cardId);
		AddCardToSlot(game, slot, cardId);
	}

	/// <summary>Puts the card into a slot: on a table or scroll slot, into the hand, or under the stack.</summary>
	public static void AddCardToSlot(GameManager game, SlotID slot, int cardId)
	{
		GameData.PlayerData player = game.Data.Players[GetPlayer(slot)];
		if (IsHandSlot(slot))
			player.CardsHand.Add(cardId);
		else if (IsStack(slot))
			player.CardsStack.Add(cardId);
		else
			player.GetGameSlot(slot).TopCard = cardId;
	}

	/// <summary>Takes the card out of wherever it lies (table, scroll, pledge, hand or stack).</summary>
	public static void RemoveCardFromSlot(GameManager game, int cardId)
	{
		foreach (GameData.PlayerData player in game.Data.Players)
		{
			player.CardsHand.Remove(cardId);
			player.CardsStack.Remove(cardId);
			if (player.ScrollCard == cardId)
				player.ScrollCard = -1;
			foreach (GameSlotData slot in player.GameSlots)
			{
				if (slot.TopCard == cardId)
					slot.TopCard = -1;
				slot.Cards.Remove(cardId);
			}
		}
	}

	/// <summary>The card on a table slot becomes the slot's pledge and leaves the slot free.</summary>
	public static void PledgeTopCard(GameManager game, int cardId)
	{
		SlotID position = game.Data.GetCardPosition(cardId);
		GameSlotData slot = game.Data.Players[GetPlayer(position)].GetGameSlot(position);
		slot.Cards.Add(cardId);
		slot.TopCard = -1;
	}

	/// <summary>The slot's pledged cards leave the match.</summary>
	public static void ClearPledge(GameManager game, SlotID slot)
	{
		game.Data.Players[GetPlayer(slot)].GetGameSlot(slot).Cards.Clear();
	}
}
