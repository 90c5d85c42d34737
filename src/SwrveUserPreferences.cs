/*
 * Collects player statistics into a static batch of Swrve user properties and sends them to the
 * SDK in one UserUpdate call. Each update method reads the current user, ranking, vassal, quest or
 * deck state, turns it into a string and stores it under a fixed key through updateProperties,
 * which overwrites any earlier value for that key. Nothing leaves the batch until commitProperties
 * sends and then clears it. updateUserPrefsAfterSync runs most updaters and commits at the end,
 * while updaters called on their own wait for a later commit. updatePropertiesImmediately bypasses
 * the batch and sends a single key at once.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Swrve.User;

using System.Linq;

public class SwrveUserPreferences
{
    /// <summary>
    /// These strings are sent verbatim as property keys, so changing one changes what is reported
    /// to the SDK.
    /// </summary>
    const string USER_PROP_KEY_LEVEL									= "level";
	const string USER_PROP_KEY_LOCATION									= "location";
	const string USER_PROP_KEY_FACTION									= "faction";
    public const string USER_PROP_KEY_GOLD_BALANCE                           = "gold_balance";
	public const string USER_PROP_KEY_DIAMONDS_BALANCE							= "diamonds_balance";
	const string USER_PROP_KEY_NUM_FRIENDS								= "num_friends";
	const string USER_PROP_KEY_LEAGUE									= "league";
	const string USER_PROP_KEY_DIVISION									= "division";
	const string USER_PROP_KEY_TOP_DIVISION									= "top_division";
	public const string USER_PROP_KEY_WIN_STREAK_SINGLEPLAYER						= "win_streak_singleplayer";
	public const string USER_PROP_KEY_LOSE_STREAK_SINGLEPLAYER							= "lose_streak_singleplayer";
	public const string USER_PROP_KEY_TOP_WIN_STREAK_SINGLEPLAYER					= "top_win_streak_singleplayer";
	public const string USER_PROP_KEY_TOP_LOSE_STREAK_SINGLEPLAYER						= "top_lose_streak_singleplayer";
	const string USER_PROP_KEY_HAS_HERO_CARDS_ALL								= "has_hero_cards_all";
	const string USER_PROP_KEY_HAS_HERO_CARDS_1ST_LVL						= "has_hero_cards_1st_lvl";
	const string USER_PROP_KEY_HAS_HERO_CARDS_2ST_LVL						= "has_hero_cards_2nd_lvl";
	const string USER_PROP_KEY_HAS_HERO_CARDS_3ST_LVL						= "has_hero_cards_3rd_lvl";
    const string USER_PROP_KEY_HAS_ALL_CARDS									= "has_all_cards";
    const string USER_PROP_KEY_HAS_UNIQUE_CARDS									= "has_unique_cards";
    public const string USER_PROP_KEY_LAST_SINGLEPLAYER_MISSION					= "last_singleplayer_mission";
	public const string USER_PROP_KEY_CARD_CRAFTING_ACTIVE						= "card_crafting_active";
	public const string USER_PROP_KEY_GOLD_DOUBLER_ACTIVE						= "gold_doubler_active";
	public const string USER_PROP_KEY_HAS_PERM_GOLD_DOUBLER						= "has_perm_gold_doubler";
	public const string USER_PROP_KEY_HAS_GOLD_DOUBLER						= "has_gold_doubler";
	public const string USER_PROP_KEY_GAMES_WON_ALL								= "games_won_all";
	public const string USER_PROP_KEY_GAMES_WON_FACTIONLESS							= "games_won_factionless";
	public const string USER_PROP_KEY_GAMES_WON_MAGES								= "games_won_mages";
	public const string USER_PROP_KEY_GAMES_WON_ROGUES							= "games_won_rogues";
	public const string USER_PROP_KEY_GAMES_WON_WARRIORS							= "games_won_warriors";
	public const string USER_PROP_KEY_FACTIONLESS_AVATARS_OWNED				= "avatars_owned_factionless";
	public const string USER_PROP_KEY_ALL_AVATARS_OWNED							= "avatars_owned_all";
	public const string USER_PROP_KEY_MAGES_AVATARS_OWNED							= "avatars_owned_mages";
	public const string USER_PROP_KEY_ROGUES_AVATARS_OWNED							= "avatars_owned_rogues";
	public const string USER_PROP_KEY_WARRIORS_AVATARS_OWNED						= "avatars_owned_warriors";
	public const string USER_PROP_KEY_OPENER_LEVEL = "opener_level";
	public const string USER_PROP_KEY_QUESTS_COMPLETED							= "quests_completed";
	public const string USER_PROP_KEY_QUESTS_COMPLETED_FUF						= "quests_completed_fuf";
	public const string USER_PROP_KEY_QUESTS_COMPLETED_GENERAL					= "quests_completed_general";
	public const string USER_PROP_KEY_QUESTS_COMPLETED_KILLER					= "quests_completed_killer";
	public const string USER_PROP_KEY_QUESTS_COMPLETED_EXPLORER					= "quests_completed_explorer";
	public const string USER_PROP_KEY_QUESTS_COMPLETED_ACHIEVER					= "quests_completed_achiever";
	public const string USER_PROP_KEY_QUESTS_COMPLETED_SOCIALIZER					= "quests_completed_socializer";
	public const string USER_PROP_KEY_QUESTS_COMPLETED_SPECIAL					= "quests_completed_special";
	public const string USER_PROP_KEY_QUESTS_COMPLETED_SPECRET						= "quests_completed_specret";
	public const string USER_PROP_KEY_DECK_ACTIVE_CARDS_ALL						= "deck_active_cards_all";
	public const string USER_PROP_KEY_DECK_ACTIVE_CARDS_FIRE						= "deck_active_cards_fire";
	public const string USER_PROP_KEY_DECK_ACTIVE_CARDS_WATER						= "deck_active_cards_water";
	public const string USER_PROP_KEY_DECK_ACTIVE_CARDS_EARTH						= "deck_active_cards_earth";
	public const string USER_PROP_KEY_DECK_ACTIVE_CARDS_DUST						= "deck_active_cards_dust";
	public const string USER_PROP_KEY_WIN_STREAK_MULTIPLAYER						= "win_streak_multiplayer";
	public const string USER_PROP_KEY_LOSE_STREAK_MULTIPLAYER							= "lose_streak_multiplayer";
	public const string USER_PROP_KEY_TOP_WIN_STREAK_MULTIPLAYER					= "top_win_streak_multiplayer";
	public const string USER_PROP_KEY_TOP_LOSE_STREAK_MULTIPLAYER						= "top_lose_streak_multiplayer";
	public const string USER_PROP_KEY_AFFILIATE_VASSALS							= "affiliate_vassals";
	public const string USER_PROP_KEY_AFFILIATE_GOLD							= "affiliate_gold";
	public const string USER_PROP_KEY_AFFILIATE_DIAMONDS							= "affiliate_diamonds";
	public const string USER_PROP_KEY_AFFILIATE_FULL_BAR							= "affiliate_vassals_full_bar";
	public const string USER_PROP_KEY_FRIENDS_PENDING_INVITATIONS					= "friends_pending_invitations";
	public const string USER_PROP_KEY_FRIENDS_PENDING_REQUESTS						= "friends_pending_requests";
	public const string USER_PROP_KEY_FRIENDS_INVITATIONS_ON						= "friends_invitations_on";
	const string USER_PROP_KEY_USER_UUID										= "user_uuid";

    /// <summary>
    /// The pending batch is static and shared by every caller. It maps each key to a string value,
    /// holds one entry per key, and is emptied by commitProperties.
    /// </summary>
    static Dictionary<string, string> attributesDict = new Dictionary<string, string>();

    /// <summary>
    /// When an instance is collected, this flushes whatever is pending. Because the batch is
    /// static, that includes properties queued by any caller, not just this instance.
    /// </summary>
    ~SwrveUserPreferences()
    {
        commitProperties();
    }

    /// <summary>
    /// The only ordering requirement is that commitProperties comes last, so every value set above
    /// goes out in one call. updateAffiliate and updateDeckCards are not run here, so their keys
    /// are sent only if they are called before some commit.
    /// </summary>
    public static void updateUserPrefsAfterSync()
    {
        updateLevel();
        updateLocation();
        updateFaction();
        updateGoldBalance();
        updateDiamondsBalance();
        updateNumOfFriends();
        updateLeague();
        updateDivision();
        updateTopDivision();
        updateStreak();
        updateHeroCardsAll();
        updateHeroCardsLvl1();
        updateHeroCardsLvl2();
        updateHeroCardsLvl3();
        updateAllCards();
        updateUniqueCards();
        updatelastSinglePlayerMission();
        updateCardCraftingActive();
        updateGoldDoublerActive();
        updateHasGoldDoubler();
        updateGamesWon();
        updateAvatarsOwned();
        updateOpenerLevel();
        updateAllQuest();
        updateUserUUID();
        updateFriendRequest();
        commitProperties();
    }

    public static void updateLevel()
    {
        updateProperties(USER_PROP_KEY_LEVEL, UserInterface.CurrentUser.Level);
    }

    public static void updateLocation()
    {
        // The locale comes from a static getLocale call on an Android Java helper class. The using
        // block disposes the Java class handle after the call.
        using (UnityEngine.AndroidJavaClass pluginClass = new UnityEngine.AndroidJavaClass("com.ixmero.unityplugins.IXMEROAndroidHelper"))
        {
            updateProperties(USER_PROP_KEY_LOCATION, pluginClass.CallStatic<string>("getLocale"));
        }
    }
    public static void updateFaction()
	{
		// The faction is stored as its translated name rather than as the raw enum value.
		updateProperties(USER_PROP_KEY_FACTION, SwrveWrapper._translateFactionName(UserInterface.CurrentUser.Faction));
	}

    public static void updateGoldBalance()
    {
        updateProperties(USER_PROP_KEY_GOLD_BALANCE, UserInterface.CurrentUser.Gold);
    }

    public static void updateDiamondsBalance()
    {
        updateProperties(USER_PROP_KEY_DIAMONDS_BALANCE, UserInterface.CurrentUser.Shards);
    }

    public static void updateNumOfFriends()
    {
        // With no friend list the key is not set, so any value already in the batch from an
        // earlier call stays in place.
        if(UserInterface.CurrentUser.FriendList != null)
        {
            updateProperties(USER_PROP_KEY_NUM_FRIENDS, UserInterface.CurrentUser.FriendList.Count);
        }
    }

    public static void updateLeague()
    {
        // League and division are re-read from player prefs on each call, unlike the multiplayer
        // streaks, which read RankingInterface.RankingData.
        updateProperties(USER_PROP_KEY_LEAGUE, RankingData.RankingDataFromPlayerPrefs().League);
    }

    public static void updateDivision()
    {
        updateProperties(USER_PROP_KEY_DIVISION, RankingData.RankingDataFromPlayerPrefs().Division);
    }

    public static void updateHeroCardsAll()
    {
        // Counts every hero whatever its level. The per-level counts below come from
        // countHeroCardsWithLevel.
        updateProperties(USER_PROP_KEY_HAS_HERO_CARDS_ALL, UserInterface.CurrentUser.Heroes.Count);
    }

    public static void updateHeroCardsLvl1()
    {
        updateProperties(USER_PROP_KEY_HAS_HERO_CARDS_1ST_LVL, countHeroCardsWithLevel(1));
    }

    public static void updateHeroCardsLvl2()
    {
        updateProperties(USER_PROP_KEY_HAS_HERO_CARDS_2ST_LVL, countHeroCardsWithLevel(2));
    }

    public static void updateHeroCardsLvl3()
    {
        updateProperties(USER_PROP_KEY_HAS_HERO_CARDS_3ST_LVL, countHeroCardsWithLevel(3));
    }

    public static void updateAllCards()
    {
        updateProperties(USER_PROP_KEY_HAS_ALL_CARDS, UserInterface.CurrentUser.CardsAlbum.Count);
    }

    public static void updateUniqueCards()
    {
        // Unique cards are counted by the album helper over the user's whole card album.
        updateProperties(USER_PROP_KEY_HAS_UNIQUE_CARDS, CardAlbumHelper.GetUniqueCardList(UserInterface.CurrentUser.CardsAlbum, null).Count);
    }

    public static void updatelastSinglePlayerMission()
    {
        updateProperties(USER_PROP_KEY_LAST_SINGLEPLAYER_MISSION, UserInterface.CurrentUser.SwrveData.current_mission);
    }

    public static void updateTopDivision()
    {
        updateProperties(USER_PROP_KEY_TOP_DIVISION, UserInterface.CurrentUser.SwrveData.topDivision);
    }

    public static void updateStreak()
    {
        // Single-player streaks and all top streaks are copied as stored. The current multiplayer
        // streaks both come from one signed WinningStreak value.
        updateProperties(USER_PROP_KEY_WIN_STREAK_SINGLEPLAYER, UserInterface.CurrentUser.SwrveData.win_streak_single);
        updateProperties(USER_PROP_KEY_LOSE_STREAK_SINGLEPLAYER, UserInterface.CurrentUser.SwrveData.lose_streak_single);
        updateProperties(USER_PROP_KEY_TOP_WIN_STREAK_SINGLEPLAYER, UserInterface.CurrentUser.SwrveData.top_win_streak_single);
        updateProperties(USER_PROP_KEY_TOP_LOSE_STREAK_SINGLEPLAYER, UserInterface.CurrentUser.SwrveData.top_lose_streak_single);

        // A positive WinningStreak is a win streak and a negative one is a lose streak; the other
        // key gets 0. For example, 4 gives win 4 and lose 0, while -3 gives win 0 and lose -3,
        // keeping the minus sign.
        updateProperties(USER_PROP_KEY_WIN_STREAK_MULTIPLAYER, RankingInterface.RankingData.WinningStreak > 0 ? RankingInterface.RankingData.WinningStreak : 0);
        updateProperties(USER_PROP_KEY_LOSE_STREAK_MULTIPLAYER, RankingInterface.RankingData.WinningStreak < 0 ? RankingInterface.RankingData.WinningStreak : 0);
        updateProperties(USER_PROP_KEY_TOP_WIN_STREAK_MULTIPLAYER, UserInterface.CurrentUser.SwrveData.top_win_streak_multi);
        updateProperties(USER_PROP_KEY_TOP_LOSE_STREAK_MULTIPLAYER, UserInterface.CurrentUser.SwrveData.top_lose_streak_multi);
    }

    /// <summary>
    /// Reports the vassal count, the gold and diamonds waiting to be claimed, and how many vassals
    /// have a full claim bar.
    /// </summary>
    public static void updateAffiliate()
	{
		updateProperties(USER_PROP_KEY_AFFILIATE_VASSALS, VassalsInterface.GetVassalsCount());
		updateProperties(USER_PROP_KEY_AFFILIATE_GOLD, VassalsInterface.GetTotalGoldToClaim());
		updateProperties(USER_PROP_KEY_AFFILIATE_DIAMONDS, VassalsInterface.GetTotalDiamondsToClaim());

		// We need to count the number of vassals that have full claim progress.
		int totalVassalsFullClaimProgress = 0;
		IEnumerable<VassalData> allVassals = VassalsInterface.GetAllVassals();
		foreach (VassalData vassalData in allVassals)
		{
			// A vassal counts as full at claim progress 1.0 or above. With no vassals the count
			// written is 0.
			if (vassalData.GetClaimProgress() >= 1.0f)
			{
				totalVassalsFullClaimProgress++;
			}
		}

		updateProperties(USER_PROP_KEY_AFFILIATE_FULL_BAR, totalVassalsFullClaimProgress);
	}

    public static void updateFriendRequest()
    {
        updateProperties(USER_PROP_KEY_FRIENDS_PENDING_INVITATIONS, UserInterface.CurrentUser.InvitationsSent.Count);
        updateProperties(USER_PROP_KEY_FRIENDS_PENDING_REQUESTS, UserInterface.CurrentUser.InvitationsReceived.Count);
        // Flags are sent as "1" or "0" strings, the same convention used by the other yes/no
        // properties in this class.
        updateProperties(USER_PROP_KEY_FRIENDS_INVITATIONS_ON, UserInterface.CurrentUser.InvitationEnabled  ? "1" : "0");
    }

    public static void updateCardCraftingActive()
    {
        // Crafting counts as active whenever the user has a fusion card out, judged only by it
        // being non-null.
        updateProperties(USER_PROP_KEY_CARD_CRAFTING_ACTIVE, UserInterface.CurrentUser.FusionCardOut != null ? "1" : "0");
    }

    public static void updateGoldDoublerActive()
    {
        updateProperties(USER_PROP_KEY_GOLD_DOUBLER_ACTIVE, GoldDoublerItem.GoldDoublerActive ? "1" : "0");
    }

    public static void updateHasGoldDoubler()
    {
		updateProperties(USER_PROP_KEY_HAS_GOLD_DOUBLER, UserInterface.CurrentUser.GoldDoublerCanClaim ? "1" : "0");
        updateProperties(USER_PROP_KEY_HAS_PERM_GOLD_DOUBLER, UserInterface.CurrentUser.GoldDoublerUnlimited ? "1" : "0");
    }

    public static void updateUserUUID()
	{
		updateProperties(USER_PROP_KEY_USER_UUID, UserInterface.CurrentUser.UUID);
	}

    public static void updateGamesWon()
    {
        // CardFraction.None supplies the overall win total, which is stored under games_won_all.
        updateProperties(USER_PROP_KEY_GAMES_WON_ALL, UserInterface.CurrentUser.GetWinsByFaction(CardFraction.None));
        updateProperties(USER_PROP_KEY_GAMES_WON_MAGES, UserInterface.CurrentUser.GetWinsByFaction(CardFraction.Enchanters));
        updateProperties(USER_PROP_KEY_GAMES_WON_ROGUES, UserInterface.CurrentUser.GetWinsByFaction(CardFraction.Rogues));
        updateProperties(USER_PROP_KEY_GAMES_WON_WARRIORS, UserInterface.CurrentUser.GetWinsByFaction(CardFraction.Warriors));
    }

    public static void updateAvatarsOwned()
    {
        // The total comes from the user's owned avatar list, while the per-faction counts come
        // from the shop avatar helper, so the two come from separate sources.
        updateProperties(USER_PROP_KEY_ALL_AVATARS_OWNED, UserInterface.CurrentUser.OwnedAvatars.Count);
        updateProperties(USER_PROP_KEY_MAGES_AVATARS_OWNED, AvatarHelper.GetShopAvatarsByFaction(CardFraction.Enchanters, true).Count);
        updateProperties(USER_PROP_KEY_ROGUES_AVATARS_OWNED, AvatarHelper.GetShopAvatarsByFaction(CardFraction.Rogues, true).Count);
        updateProperties(USER_PROP_KEY_WARRIORS_AVATARS_OWNED, AvatarHelper.GetShopAvatarsByFaction(CardFraction.Warriors, true).Count);
        updateProperties(USER_PROP_KEY_FACTIONLESS_AVATARS_OWNED, AvatarHelper.GetShopAvatarsByFaction(CardFraction.None, true).Count);
    }

	public static void updateOpenerLevel()
	{
		// The opener_level key holds whether the user has entered ranking, as "1" or "0", not a
		// numeric level.
		updateProperties(USER_PROP_KEY_OPENER_LEVEL, (UserInterface.CurrentUser.RankingEntered ? "1" : "0"));
	}

	/// <summary>
	/// Only a QuestPath collection is counted and written under id. Any other collection type, or
	/// null, writes nothing and adds 0 to the total.
	/// </summary>
	private static int _updateQuest(string id, QuestCollection collection)
	{
		int tot = 0;
		if(collection is QuestPath)
		{
			tot = ((QuestPath) collection).GetQuestsCompletedCount();
			updateProperties(id, tot);
		}
		return tot;

	}

	/// <summary>
	/// Sums the completed counts of eight quest groups into quests_completed. For example,
	/// first-user-flow 3 and general 5, with the rest not QuestPath, gives "8". The total is
	/// written even when every group contributes 0.
	/// </summary>
	public static void updateAllQuest()
	{
		int tot = 0;
		tot += _updateQuest(USER_PROP_KEY_QUESTS_COMPLETED_FUF, QuestInterface.GetQuestCollectionForQuestGroup(QuestGroup.FirstUserFlow, null));
		tot += _updateQuest(USER_PROP_KEY_QUESTS_COMPLETED_GENERAL, QuestInterface.GetQuestCollectionForQuestGroup(QuestGroup.General, null));
		tot += _updateQuest(USER_PROP_KEY_QUESTS_COMPLETED_KILLER, QuestInterface.GetQuestCollectionForQuestGroup(QuestGroup.Killer, null));
		tot += _updateQuest(USER_PROP_KEY_QUESTS_COMPLETED_EXPLORER, QuestInterface.GetQuestCollectionForQuestGroup(QuestGroup.Explorer, null));
		tot += _updateQuest(USER_PROP_KEY_QUESTS_COMPLETED_ACHIEVER, QuestInterface.GetQuestCollectionForQuestGroup(QuestGroup.Achiever, null));
		tot += _updateQuest(USER_PROP_KEY_QUESTS_COMPLETED_SOCIALIZER, QuestInterface.GetQuestCollectionForQuestGroup(QuestGroup.Socializer, null));
		tot += _updateQuest(USER_PROP_KEY_QUESTS_COMPLETED_SPECIAL, QuestInterface.GetQuestCollectionForQuestGroup(QuestGroup.Special, null));
		tot += _updateQuest(USER_PROP_KEY_QUESTS_COMPLETED_SPECRET, QuestInterface.GetQuestCollectionForQuestGroup(QuestGroup.Secret, null));

		updateProperties(USER_PROP_KEY_QUESTS_COMPLETED, tot);
	}

    public static void updateDeckCards()
    {
        // With no decks, all five deck keys get -1, which tells "no deck" apart from a chosen deck
        // with zero cards of an element.
        if (UserInterface.CurrentUser.Decks.Count == 0)
        {
			updateProperties(USER_PROP_KEY_DECK_ACTIVE_CARDS_ALL, -1);
            updateProperties(USER_PROP_KEY_DECK_ACTIVE_CARDS_FIRE, -1);
            updateProperties(USER_PROP_KEY_DECK_ACTIVE_CARDS_WATER, -1);
            updateProperties(USER_PROP_KEY_DECK_ACTIVE_CARDS_EARTH, -1);
            updateProperties(USER_PROP_KEY_DECK_ACTIVE_CARDS_DUST, -1);
        }
        else
        {
            // Counts are taken from the chosen deck. The earth key is filled from CardElement.Wood
            // and the dust key from CardElement.Ash.
            updateProperties(USER_PROP_KEY_DECK_ACTIVE_CARDS_ALL, UserInterface.CurrentUser.ChoosenDeck.Cards.Count);
            updateProperties(USER_PROP_KEY_DECK_ACTIVE_CARDS_FIRE, CardAlbumHelper.GetCardsByElement(CardElement.Fire, UserInterface.CurrentUser.ChoosenDeck.Cards).Count);
            updateProperties(USER_PROP_KEY_DECK_ACTIVE_CARDS_WATER, CardAlbumHelper.GetCardsByElement(CardElement.Water, UserInterface.CurrentUser.ChoosenDeck.Cards).Count);
            updateProperties(USER_PROP_KEY_DECK_ACTIVE_CARDS_EARTH, CardAlbumHelper.GetCardsByElement(CardElement.Wood, UserInterface.CurrentUser.ChoosenDeck.Cards).Count);
            updateProperties(USER_PROP_KEY_DECK_ACTIVE_CARDS_DUST, CardAlbumHelper.GetCardsByElement(CardElement.Ash, UserInterface.CurrentUser.ChoosenDeck.Cards).Count);
        }
    }

    /// <summary>
    /// A hero's level is taken to be its number of skills. A hero with exactly 2 skills counts only
    /// toward level 2, and one with 0 or more than 3 skills counts toward none of the three keys.
    /// </summary>
    public static int countHeroCardsWithLevel(int level)
    {
        int returnValue = 0;
        foreach (var hero in UserInterface.CurrentUser.Heroes)
        {
            if(hero.Skills.Count == level)
            {
                returnValue += 1;
            }
        }
        return returnValue;
    }

    /// <summary>
    /// Sends one key straight to the SDK without touching the batch. If ToString throws, for
    /// example on a null value, the error is logged and nothing is sent.
    /// </summary>
    public static void updatePropertiesImmediately<T>(string key, T value)
	{
        string stringValue;
        try{
             stringValue = value.ToString();
        }
        catch(Exception e)
        {
            UnityEngine.Debug.LogError("error in tostring function in updatePropertiesImmediately" + e.Message);
            return;
        }

        Dictionary<string, string> dict = new Dictionary<string, string> ();
        dict.Add (key, stringValue);
        SwrveComponent.Instance.SDK.UserUpdate (dict);

	}

    /// <summary>
    /// Ints are stored as text through the string overload, so both overloads feed the same batch.
    /// </summary>
    public static void updateProperties(string key, int value)
    {
        updateProperties(key, value.ToString());
    }

    public static void updateProperties(string key, string value)
    {
        if (attributesDict != null)
        {
            // An existing key is overwritten, so only the last value set before a commit is sent.
            if (attributesDict.ContainsKey(key))
            {
                attributesDict[key] = value;
            }
            else
            {
                attributesDict.Add(key, value);
            }
        }
    }

    public static void commitProperties()
    {
        // Nothing is sent for an empty batch, but the batch is cleared either way, so the next
        // round starts from an empty set.
        if (attributesDict != null && attributesDict.Count > 0)
        {
              SwrveComponent.Instance.SDK.UserUpdate(attributesDict);
        }

        attributesDict.Clear();
    }
    /// <summary>
    /// Calls through the class name get an empty string. Because this is static and does not
    /// override object.ToString, an instance viewed as object still uses the inherited method.
    /// </summary>
    public static new string ToString()
	{
		return string.Empty;
	}

}
