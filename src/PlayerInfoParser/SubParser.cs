namespace PlayerInfoParser
{
    using System.Collections.Generic;
    using Sfs2X.Entities.Data;

    /// <summary>
    /// One part of the player's profile: Pack writes its fields of a User into the profile object under keys that
    /// Signature builds, and Parse reads them back. PlayerInfoSynchronizer runs Clear, then Parse for a stored
    /// profile or LoadDefault for a new one, then AfterParsePlayerInfo once every part is read.
    /// </summary>
    public abstract class SubParser
    {
        /// <summary>The first part of each key: one letter a section, so that no two parts share a key.</summary>
        public const string DAILY_QUEST = "q";
        public const string FORGE = "f";
        public const string GOLD_CAP = "g";
        public const string SPECIAL_OFFER = "o";
        public const string STARTER_OFFER = "s";

        public const string DAILY_QUEST_CYCLEID = "c";
        public const string DAILY_QUEST_REWARD_CLAIM_CYCLE_ID = "rc";
        public const string DAILY_QUEST_IS_CURRENCY_TO_CLAIM = "cc";
        public const string DAILY_QUEST_IS_REWARDS_TO_CLAIM = "rw";
        public const string DAILY_QUEST_SHOULD_RESET_POINTS = "rp";
        public const string DAILY_QUEST_CYCLE_BEGIN = "cb";
        public const string DAILY_QUEST_QUEST_BEGIN = "qb";
        public const string DAILY_QUEST_USED_CYCLE_IDS = "u";
        public const string DAILY_QUEST_POINTS_CURRENT = "p";
        public const string DAILY_QUEST_REWARD_TIERS_CLAIMED = "t";
        public const string DAILY_QUEST_CLAIMED_SPECIAL_REWARD = "sr";
        public const string DAILY_QUESTS_STARTED = "st";
        public const string DAILY_QUESTS_PICKED_CARDS = "pc";
        public const string DAILY_QUEST_ENTERED_TODAY = "e";

        public const string GOLD_CAP_EXPIRATION_TIME = "e";
        public const string GOLD_CAP_GOLD_EARNED = "g";
        public const string GOLD_CAP_GOLD_CAP_EXTENDED = "x";

        public const string SPECIAL_OFFER_CURRENT_ID = "i";
        public const string SPECIAL_OFFER_EXPIRATION_TIME = "e";
        public const string SPECIAL_OFFER_LAST_EXPIRATION_TIME = "l";
        public const string SPECIAL_OFFER_START_TIME = "s";
        public const string SPECIAL_OFFER_STARTER_SEEN = "ss";
        public const string SPECIAL_OFFER_USED_OFFER_IDS = "u";

        public const string STARTER_OFFER_EXPIRATION_TIME = "e";
        public const string STARTER_OFFER_OFFER_AVAILABLE = "a";
        public const string STARTER_OFFER_OFFER_FINISHED = "f";
        public const string STARTER_OFFER_OFFER_INITIALIZED = "i";
        public const string STARTER_OFFER_STARTING_TIME = "s";

        /// <summary>The key of a field: its parts joined by '_', for example ("k", "d", 2, "n") gives "k_d_2_n".</summary>
        public static string Signature(params object[] parts)
        {
            return string.Join("_", parts);
        }

        /// <summary>Empties the part's fields before a profile is read into the user.</summary>
        public virtual void Clear(ref User user)
        {
        }

        /// <summary>Fills the part's fields of a new player, whose profile is empty.</summary>
        public abstract void LoadDefault(ref User user);

        public abstract void Pack(User user, ref SFSObject playerInfo);

        /// <summary>version: the version of PlayerInfoSynchronizer that packed the profile.</summary>
        public abstract void Parse(SFSObject playerInfo, ref User user, int version);

        /// <summary>Runs once all parts are read; isMainUser is true for the player of this device.</summary>
        public virtual void AfterParsePlayerInfo(User user, bool isMainUser)
        {
        }

        /// <summary>The dictionary of keys[i] to values[i].</summary>
        protected static Dictionary<K, V> CreateDictionary<K, V>(List<K> keys, List<V> values)
        {
            Dictionary<K, V> dictionary = new Dictionary<K, V>();
            for (int i = 0; i < keys.Count; ++i)
            {
                dictionary.Add(keys[i], values[i]);
            }
            return dictionary;
        }

        /// <summary>The keys and values of dictionary, in the same order, for CreateDictionary to join again.</summary>
        protected static void SplitDictionary<K, V>(Dictionary<K, V> dictionary, out List<K> keys, out List<V> values)
        {
            keys = new List<K>(dictionary.Keys);
            values = new List<V>(dictionary.Values);
        }
    }
}
