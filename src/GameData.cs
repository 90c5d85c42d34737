using System.Collections.Generic;

/// <summary>
/// The state of a match: both players' sides, the multiplier, the counters and phase, and the
/// cards of the match by local id (the index into AllLocalCards). A card of the match is a copy of
/// the CardData that the options hold; GetOryginal gives the copy as it came into the match.
/// </summary>
public class GameData
{
	/// <summary>The multiplier: its value and the table slot it lies on.</summary>
	public class MultiplierData
	{
		public int Value = 2;
		public SlotID Position = SlotID.Player1_Slot2;
	}

	/// <summary>One player's side: HP, stack, hand, three table slots, the scroll slot and the activations that skills add.</summary>
	public class PlayerData
	{
		public int HP;
		public List<int> FullDeck = new List<int>();
		public List<int> CardsStack = new List<int>();
		public List<int> CardsHand = new List<int>();
		public GameSlotData[] GameSlots;
		public GameSlotData ScrollSlot;
		public List<CardElement> AdditionalActivations = new List<CardElement>();
		public List<bool> AdditionalSkillsUsage = new List<bool>();
		public bool WasScrollPutInThisTurn;
		public bool WasScrollUsedInThisTurn;
		public bool CanTakeDamage = true;

		public PlayerData(int player)
		{
			GameSlots = new GameSlotData[3];
			for (int i = 0; i < 3; i++)
				GameSlots[i] = new GameSlotData((SlotID)(player * 3 + i));
			ScrollSlot = new GameSlotData(player == 0 ? SlotID.Player1_Scroll : SlotID.Player2_Scroll);
		}

		/// <summary>The card in the scroll slot, -1 when there is none.</summary>
		public int ScrollCard
		{
			get { return ScrollSlot.TopCard; }
			set { ScrollSlot.TopCard = value; }
		}

		/// <summary>The table or scroll slot of the id.</summary>
		public GameSlotData GetGameSlot(SlotID id)
		{
			if (GameHelper.IsScrollSlot(id))
				return ScrollSlot;
			return GameSlots[(int)id % 3];
		}

		/// <summary>The index of an unused added activation of the element, or -1.</summary>
		public int GetAddidtionalActivation(CardElement element)
		{
			for (int i = 0; i < AdditionalActivations.Count; i++)
			{
				if (AdditionalActivations[i] == element && !AdditionalSkillsUsage[i])
					return i;
			}
			return -1;
		}
	}

	public PlayerData[] Players = new PlayerData[] { new PlayerData(0), new PlayerData(1) };
	public MultiplierData Multiplier = new MultiplierData();
	public int TurnCounter;
	public int RoundCounter;
	public int ActivePlayer;
	public int LastTurnStarter;
	public BattlePhase Phase;
	public bool IsDuringBattle;
	public bool WasSkillUsedInThisRound;
	public bool WasCardPutInThisRound;
	/// <summary>Per round of a turn: whether skill activation is turned off in it.</summary>
	public bool[] SkillsUsage = new bool[8];
	public GameResult Result = GameResult.NotSpecified;
	public GameResultReason ResultReason;
	public List<CardData> AllLocalCards = new List<CardData>();

	private List<CardData> originals = new List<CardData>();
	private List<CardData> sources = new List<CardData>();

	/// <summary>Adds a card to the match (a copy of it) and returns its local id.</summary>
	public int RegisterCard(CardData card)
	{
		sources.Add(card);
		originals.Add(card.Clone());
		AllLocalCards.Add(card.Clone());
		return AllLocalCards.Count - 1;
	}

	/// <summary>The card of the local id; null for an id of no card (-1, an empty slot).</summary>
	public CardData GetCardDataForLocalId(int id)
	{
		return id >= 0 && id < AllLocalCards.Count ? AllLocalCards[id] : null;
	}

	/// <summary>The local id of a card of the match, or of the CardData it was registered from; -1 for another card.</summary>
	public int GetLocalIdForCardData(CardData card)
	{
		int id = AllLocalCards.IndexOf(card);
		return id >= 0 ? id : sources.IndexOf(card);
	}

	/// <summary>The card as it came into the match.</summary>
	public CardData GetOryginal(int id)
	{
		return originals[id];
	}

	/// <summary>Turns the card back into its form as it came into the match (skills, element, value).</summary>
	public void ResetCard(int id)
	{
		AllLocalCards[id].ResetToData(originals[id]);
	}

	/// <summary>Where the card lies: a table, scroll, hand or stack slot; None when it is out of the match.</summary>
	public SlotID GetCardPosition(int id)
	{
		for (int p = 0; p < 2; p++)
		{
			PlayerData player = Players[p];
			for (int i = 0; i < player.GameSlots.Length; i++)
			{
				if (player.GameSlots[i].TopCard == id)
					return player.GameSlots[i].Id;
			}
			if (player.ScrollCard == id)
				return player.ScrollSlot.Id;
			if (player.CardsHand.Contains(id))
				return p == 0 ? SlotID.Player1_Hand : SlotID.Player2_Hand;
			if (player.CardsStack.Contains(id))
				return p == 0 ? SlotID.Player1_Stack : SlotID.Player2_Stack;
		}
		return SlotID.None;
	}
}
