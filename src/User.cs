using System;
using System.Collections.Generic;

/// <summary>
/// A player: the one on this device (UserInterface.CurrentUser), whose profile PlayerInfoSynchronizer loads and
/// stores, or another one that a ranking or an event lists. A new User holds the empty state that a new account
/// starts from; the sub-parsers and LoadDefault fill it in.
/// </summary>
public class User
{
	public string UUID;
	public string Nick;
	public CardFraction Faction;
	public int AvatarID;
	public List<int> OwnedAvatars = new List<int>();
	private long experience;

	/// <summary>The player's experience; reaching the experience of the next level (ExperienceInterface) raises Level.</summary>
	public long Experience
	{
		get { return experience; }
		set
		{
			experience = value;
			while (ExperienceInterface.ExperienceForLevel(Level + 1) <= experience) Level++;
		}
	}
	public int Level;
	public int MMRPoints;
	public bool IsInMastersLeague;
	public bool RankingEntered;
	public bool InvitationEnabled;
	/// <summary>The friends that SFSAPIRequests.LoadFriendList last loaded.</summary>
	public List<User> FriendList = new List<User>();
	/// <summary>The friend invitations the player has sent and those waiting for the player's answer.</summary>
	public List<User> InvitationsSent = new List<User>();
	public List<User> InvitationsReceived = new List<User>();
	/// <summary>How many times the player has done each action that a one-time quest waits for.</summary>
	public UserActions Actions = new UserActions();

	public int Gold;
	public int Shards;
	public int Bars;

	public List<CardData> CardsAlbum = new List<CardData>();
	public List<DeckData> Decks = new List<DeckData>();
	public int ChosenDeckId;
	public CardData CardToForge;
	public CardData ForgeCardToClaim;
	public List<CardData> CardsToMelt = new List<CardData>();
	public int FusionLevel;
	public CardData FusionCardOut;

	public Dictionary<string, int> CampaignProgress = new Dictionary<string, int>();
	public FUFStatus FUF_Status = new FUFStatus();

	public int CurrentRewardCycleId;
	public int ClaimRewardCycleId;
	public bool IsCurrencyToClaim;
	public bool IsRewardsToClaim;
	public bool ShouldResetPointsClaimed;
	public DateTime RewardCycleBeginTime;
	public DateTime DailyQuestsBeginTime;
	public List<int> UsedRewardCycleIds = new List<int>();
	public int PointsClaimedForDailyQuests;
	public List<int> RewardTiersClaimed = new List<int>();
	public bool HasClaimedSpecialDailyQuestReward;
	public bool IsDailyQuestsStarted;
	public bool HasSeenDailyQuestsToday;
	/// <summary>For each reward tier, its slots: the (faction, card id) picked for each, or null.</summary>
	public Dictionary<int, List<Tuple<int, int>>> TierPickedCardIds = new Dictionary<int, List<Tuple<int, int>>>();

	public bool GoldDoublerCanClaim;
	/// <summary>An encoded date (StringEncoder), or "-1" while no doubling period runs.</summary>
	public string GoldDoublerExpirationDate = "-1";
	public string GoldDoublerRefreshDate = "-1";
	public int GoldDoublerNumRefreshes;
	public bool GoldDoublerUnlimited;
	/// <summary>The gold the doubler holds for the player to claim.</summary>
	public int GoldDoublerGoldValue;

	/// <summary>The player's entry in each event (EventInterface's ids) the player has one in.</summary>
	public Dictionary<int, UserEventData> EventsData = new Dictionary<int, UserEventData>();

	/// <summary>The counters that the player's analytics properties report.</summary>
	public SwrveData SwrveData = new SwrveData();

	public bool IsVassal;
	public bool IsVassalsRewardClaimed;
	public bool HasSeenVassalsList;
	public long VassalLastClaimExp;

	public int GoldDoublerGold
	{
		get { return GoldDoublerGoldValue; }
	}

	public DeckData ChoosenDeck
	{
		get { return Decks[ChosenDeckId]; }
	}

	public void AddCardToAlbum(CardData card)
	{
		CardsAlbum.Add(card);
	}

	/// <summary>
	/// A card's value depends on its owner's faction, so the cards of the album and of the decks are valued again
	/// after the faction changes.
	/// </summary>
	public void RecalculateCardsValues()
	{
		foreach (CardData card in CardsAlbum)
		{
			card.Value = card.GetCardValue(Faction);
		}
		foreach (DeckData deck in Decks)
		{
			foreach (CardData card in deck.Cards)
			{
				card.Value = card.GetCardValue(Faction);
			}
		}
	}

	/// <summary>The games won, by the faction the player had when winning them.</summary>
	public Dictionary<CardFraction, int> WinsByFaction = new Dictionary<CardFraction, int>();

	/// <summary>The hero cards of the album (mercenaries left out); a hero's number of skills is its level.</summary>
	public List<CardData> Heroes
	{
		get { return CardsAlbum.FindAll(card => card.Type == CardType.Hero); }
	}

	/// <summary>
	/// The games won with this faction; CardFraction.None gives the games won with any faction, factionless ones
	/// included.
	/// </summary>
	public int GetWinsByFaction(CardFraction faction)
	{
		int wins = 0;
		foreach (KeyValuePair<CardFraction, int> factionWins in WinsByFaction)
		{
			if (faction == CardFraction.None || factionWins.Key == faction)
			{
				wins += factionWins.Value;
			}
		}
		return wins;
	}

	/// <summary>The player's ranking games and unique heroes, as the statistics tabs show them.</summary>
	public UserStatistics statistics = new UserStatistics();
	/// <summary>The gold earned in the current gold-cap window (GoldCapParser).</summary>
	public UserGoldCap goldCap = new UserGoldCap();
	/// <summary>The special offers: the current one, its times, the ones used (SpecialOfferParser).</summary>
	public UserSpecialOffer SpecialOffer = new UserSpecialOffer();
	/// <summary>The starter offer's state (StarterOfferParser).</summary>
	public UserStarterOffer starterOffer;
}

/// <summary>A count for each UserAction; an action never done counts 0.</summary>
public class UserActions : Dictionary<UserAction, int>
{
	public int GetValue(UserAction action)
	{
		return this.SafeGet(action);
	}
}
