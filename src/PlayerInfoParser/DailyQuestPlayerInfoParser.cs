/*
 * Saves and restores a user's daily quest and reward cycle state: cycle ids, claim flags, begin
 * times, used cycle ids, points, claimed tiers and the cards picked for each reward tier. Parse
 * reads every field back under the same keys that Pack writes and then calls
 * DailyQuestInterface.Reset. A pair of static methods turns the picked cards, a map from tier to
 * up to three (faction, card id) slots, into text and back. The remaining static methods check
 * that this text survives a round trip on random data and log an error when it does not.
 */
namespace PlayerInfoParser
{
    using System.Collections.Generic;
    using System.Text;
    using Sfs2X.Entities.Data;

    public class DailyQuestPlayerInfoParser : SubParser
    {
        /// <summary>
        /// Layout of the picked-card text: each tier ends with '|', a tier's number and its slots
        /// are split by ':', slots by ';', and a slot's faction and card id by ','.
        /// </summary>
        private const char TIERS_SEPARATOR = '|';
        private const char TIER_REWARD_SEPARATOR = ':';
        private const char SLOTS_SEPARATOR = ';';
        private const char REWARD_PICKED_ID_SEPARATOR = ',';

        private const string SLOT_WITHOUT_PICKED_CARD_STRING = "";
        private const Tuple<int, int> SLOT_WITHOUT_PICKED_CARD_TUPLE = null;

        public override void LoadDefault(ref User user)
        {
        }

        public override void Pack(User user, ref SFSObject playerInfo)
        {
            playerInfo.PutInt(Signature(DAILY_QUEST, DAILY_QUEST_CYCLEID), user.CurrentRewardCycleId);
            playerInfo.PutInt(Signature(DAILY_QUEST, DAILY_QUEST_REWARD_CLAIM_CYCLE_ID), user.ClaimRewardCycleId);
            playerInfo.PutBool(Signature(DAILY_QUEST, DAILY_QUEST_IS_CURRENCY_TO_CLAIM), user.IsCurrencyToClaim);
            playerInfo.PutBool(Signature(DAILY_QUEST, DAILY_QUEST_IS_REWARDS_TO_CLAIM), user.IsRewardsToClaim);
            playerInfo.PutBool(Signature(DAILY_QUEST, DAILY_QUEST_SHOULD_RESET_POINTS), user.ShouldResetPointsClaimed);
            // Times are stored as UTF strings through StringEncoder and come back through
            // DecodeDateTime in Parse.
            playerInfo.PutUtfString(Signature(DAILY_QUEST, DAILY_QUEST_CYCLE_BEGIN), StringEncoder.EncodeDateTime(user.RewardCycleBeginTime));
            playerInfo.PutUtfString(Signature(DAILY_QUEST, DAILY_QUEST_QUEST_BEGIN), StringEncoder.EncodeDateTime(user.DailyQuestsBeginTime));
            playerInfo.PutAndEncodeIntArray(Signature(DAILY_QUEST, DAILY_QUEST_USED_CYCLE_IDS), user.UsedRewardCycleIds.ToArray());
            playerInfo.PutInt(Signature(DAILY_QUEST, DAILY_QUEST_POINTS_CURRENT), user.PointsClaimedForDailyQuests);
            playerInfo.PutAndEncodeIntArray(Signature(DAILY_QUEST, DAILY_QUEST_REWARD_TIERS_CLAIMED), user.RewardTiersClaimed.ToArray());
            playerInfo.PutBool(Signature(DAILY_QUEST, DAILY_QUEST_CLAIMED_SPECIAL_REWARD), user.HasClaimedSpecialDailyQuestReward);
            playerInfo.PutBool(Signature(DAILY_QUEST, DAILY_QUESTS_STARTED), user.IsDailyQuestsStarted);
            // All picked cards are stored as one encoded string in the format that
            // DeserializeTierPickedCardIds reads.
            playerInfo.PutAndEncodeString(Signature(DAILY_QUEST, DAILY_QUESTS_PICKED_CARDS), SerializeTierPickedCardIds(user.TierPickedCardIds));
            playerInfo.PutBool(Signature(DAILY_QUEST, DAILY_QUEST_ENTERED_TODAY), user.HasSeenDailyQuestsToday);
        }

        public override void Parse(SFSObject playerInfo, ref User user, int version)
        {
            user.CurrentRewardCycleId = playerInfo.GetInt(Signature(DAILY_QUEST, DAILY_QUEST_CYCLEID));
            user.ClaimRewardCycleId = playerInfo.GetInt(Signature(DAILY_QUEST, DAILY_QUEST_REWARD_CLAIM_CYCLE_ID));
            user.IsCurrencyToClaim = playerInfo.GetBool(Signature(DAILY_QUEST, DAILY_QUEST_IS_CURRENCY_TO_CLAIM));
            user.IsRewardsToClaim = playerInfo.GetBool(Signature(DAILY_QUEST, DAILY_QUEST_IS_REWARDS_TO_CLAIM));
            user.ShouldResetPointsClaimed = playerInfo.GetBool(Signature(DAILY_QUEST, DAILY_QUEST_SHOULD_RESET_POINTS));
            user.RewardCycleBeginTime = StringEncoder.DecodeDateTime(playerInfo.GetUtfString(Signature(DAILY_QUEST, DAILY_QUEST_CYCLE_BEGIN)));
            user.DailyQuestsBeginTime = StringEncoder.DecodeDateTime(playerInfo.GetUtfString(Signature(DAILY_QUEST, DAILY_QUEST_QUEST_BEGIN)));
            user.UsedRewardCycleIds = new List<int>(playerInfo.GetAndDecodeIntArray(Signature(DAILY_QUEST, DAILY_QUEST_USED_CYCLE_IDS)));
            user.PointsClaimedForDailyQuests = playerInfo.GetInt(Signature(DAILY_QUEST, DAILY_QUEST_POINTS_CURRENT));
            user.RewardTiersClaimed = new List<int>(playerInfo.GetAndDecodeIntArray(Signature(DAILY_QUEST, DAILY_QUEST_REWARD_TIERS_CLAIMED)));
            user.HasClaimedSpecialDailyQuestReward = playerInfo.GetBool(Signature(DAILY_QUEST, DAILY_QUEST_CLAIMED_SPECIAL_REWARD));
            user.IsDailyQuestsStarted = playerInfo.GetBool(Signature(DAILY_QUEST, DAILY_QUESTS_STARTED));
            user.TierPickedCardIds = DeserializeTierPickedCardIds(playerInfo.GetAndDecodeString(Signature(DAILY_QUEST, DAILY_QUESTS_PICKED_CARDS)));
            user.HasSeenDailyQuestsToday = playerInfo.GetBool(Signature(DAILY_QUEST, DAILY_QUEST_ENTERED_TODAY));

            // Runs last, after every field above has been assigned.
            DailyQuestInterface.Reset();
        }

        /// <summary>
        /// Example: "5:2,40;;3,7|" gives tier 5 with the slots (2,40), null and (3,7).
        /// </summary>
        public static Dictionary<int, List<Tuple<int, int>>> DeserializeTierPickedCardIds(string encodedIds)
        {
            Dictionary<int, List<Tuple<int, int>>> pickedCardIds = new Dictionary<int, List<Tuple<int, int>>>();

            // A null string gives an empty map, and so does an empty string, because its single
            // empty part has no ':' and is skipped.
            if (encodedIds != null)
            {
                string[] thresholds = encodedIds.Split(TIERS_SEPARATOR);

                for (int i = 0; i < thresholds.Length; i++)
                {
                    string[] thresholdData = thresholds[i].Split(TIER_REWARD_SEPARATOR);

                    // The trailing '|' leaves an empty last part; any part without exactly one ':'
                    // is dropped here rather than failing.
                    if (thresholdData.Length == 2)
                    {
                        // The tier number must be an integer, and a repeated tier number makes Add
                        // throw.
                        int threshold = int.Parse(thresholdData[0]);
                        string thresholdSlotsData = thresholdData[1];
                        // A tier written with no slots, as in "5:", still gets three null slots.
                        List<Tuple<int, int>> thresholdSlots = ParseThresholdSlots(thresholdSlotsData);
                        pickedCardIds.Add(threshold, thresholdSlots);
                    }
                }
            }

            return pickedCardIds;
        }

        private static List<Tuple<int, int>> ParseThresholdSlots(string thresholdSlotsData)
        {
            // Starts with three null slots, so slots that are absent from the text stay null; text
            // with more than three slots throws when index 3 is set.
            List<Tuple<int, int>> thresholdSlots = new List<Tuple<int, int>>(new Tuple<int, int>[3]);
            string[] slotsData = thresholdSlotsData.Split(SLOTS_SEPARATOR);

            for (int i = 0; i < slotsData.Length; i++)
            {
                string slot = slotsData[i];
                string[] faction_card_ids = slot.Split(REWARD_PICKED_ID_SEPARATOR);

                // Matches what the serializer writes for a null slot, which is nothing between the
                // separators.
                if (slot == SLOT_WITHOUT_PICKED_CARD_STRING)
                {
                    thresholdSlots[i] = null;
                }
                else
                {
                    string[] values = slot.Split(REWARD_PICKED_ID_SEPARATOR);
                    // A filled slot needs both numbers; a part such as "2" has no values[1] and
                    // throws.
                    int factionValue = int.Parse(values[0]);
                    int factionCardId = int.Parse(values[1]);

                    Tuple<int, int> tuple = Tuple.Create<int, int>(factionValue, factionCardId);

                    thresholdSlots[i] = tuple;
                }
            }

            return thresholdSlots;
        }

        /// <summary>
        /// Example: {5: [(2,40), null, (3,7)]} becomes "5:2,40;;3,7|"; an empty map becomes an
        /// empty string, which reads back as an empty map.
        /// </summary>
        public static string SerializeTierPickedCardIds(System.Collections.Generic.Dictionary<int, List<Tuple<int, int>>> pickedCardIds)
        {
            StringBuilder result = new StringBuilder();

            foreach (int threshold in pickedCardIds.Keys)
            {
                result
                    .Append(threshold)
                    .Append(TIER_REWARD_SEPARATOR);
                List<Tuple<int, int>> slots = pickedCardIds[threshold];

                for (int i = 0; i < slots.Count; i++)
                {
                    Tuple<int, int> factionCardTuple = slots[i];
                    if (factionCardTuple != null)
                    {
                        result
                            .Append(factionCardTuple.Item1) // faction
                            .Append(REWARD_PICKED_ID_SEPARATOR) // ,
                            .Append(factionCardTuple.Item2); // card id
                    }

                    // ';' goes only between slots, so three slots give two separators even when
                    // some slots are null, which keeps slot positions when the text is read.
                    if (i != slots.Count - 1)
                    {
                        result.Append(SLOTS_SEPARATOR);
                    }
                }

                // Every tier, including the last, ends with '|'; the reader drops the empty part
                // that this leaves.
                result.Append(TIERS_SEPARATOR);
            }

            return result.ToString();
        }



        /// <summary>
        /// Checks the empty map first, then testCount random maps of 1 to 9 tiers, logging an error
        /// for each random map whose round trip fails.
        /// </summary>
        public static void TestPickedCardSerialization(int testCount = 10)
        {
            TestPickedCardSerialization(new Dictionary<int, List<Tuple<int, int>>>());

            for (int i = 0; i < testCount; i++)
            {
                Dictionary<int, List<Tuple<int, int>>> randomIdsDict = GetRandomPickedCardIds(UnityEngine.Random.Range(1, 10));

                bool testResult = TestPickedCardSerialization(randomIdsDict);

                if (!testResult)
                {
                    TDebug.LogError("TestPickedCardSerialization: test failed!");
                }
            }
        }

        private static bool TestPickedCardSerialization(Dictionary<int, List<Tuple<int, int>>> randomIdsDict)
        {
            // Passes only if the decoded map matches the input and encoding that map again gives
            // the same text.
            string pickedIdsString = SerializeTierPickedCardIds(randomIdsDict);
            Dictionary<int, List<Tuple<int, int>>> pickedIdsDict = DeserializeTierPickedCardIds(pickedIdsString);
            string pickedIdsStringBackwards = SerializeTierPickedCardIds(pickedIdsDict);

            bool areDictionariesEqualForwards = IsPickedCardsDictionariesEqual(randomIdsDict, pickedIdsDict);
            bool areDictionariesEqualBackwards = pickedIdsString == pickedIdsStringBackwards;

            return areDictionariesEqualForwards
                && areDictionariesEqualBackwards;
        }

        /// <summary>
        /// Each tier gets three slots: the first 0 to 3 are filled with random positive faction and
        /// card ids, and the rest are null, matching the layout the reader rebuilds.
        /// </summary>
        private static Dictionary<int, List<Tuple<int, int>>> GetRandomPickedCardIds(int pickedIds)
        {
            Dictionary<int, List<Tuple<int, int>>> dict = new Dictionary<int, List<Tuple<int, int>>>();

            for (int i = 0; i < pickedIds; i++)
            {
                int cardCount = UnityEngine.Random.Range(0, 4);

                List<Tuple<int, int>> slots = new List<Tuple<int, int>>(3);
                for (int j = 0; j < 3; j++)
                {
                    if (j < cardCount)
                    {
                        int faction = UnityEngine.Random.Range(1, int.MaxValue);
                        int cardId = UnityEngine.Random.Range(1, int.MaxValue);
                        Tuple<int, int> tuple = Tuple.Create<int, int>(faction, cardId);
                        slots.Add(tuple);
                    }
                    else
                    {
                        slots.Add(null);
                    }
                }

                int key = UnityEngine.Random.Range(1, int.MaxValue);
                dict.Add(key, slots);
            }

            return dict;
        }

        /// <summary>
        /// Walks only dict1's keys and dict1's slot counts, and returns false at the first key
        /// missing from dict2 or the first slot whose null state or values differ.
        /// </summary>
        private static bool IsPickedCardsDictionariesEqual(Dictionary<int, List<Tuple<int, int>>> dict1, Dictionary<int, List<Tuple<int, int>>> dict2)
        {
            bool result = true;

            foreach (int key1 in dict1.Keys)
            {
                if (!dict2.ContainsKey(key1))
                {
                    return false;
                }

                List<Tuple<int, int>> slots1 = dict1[key1];
                List<Tuple<int, int>> slots2 = dict2[key1];
                for (int i = 0; i < slots1.Count; i++)
                {
                    Tuple<int, int> slot1 = slots1[i];
                    Tuple<int, int> slot2 = slots2[i];

                    if ((slot1 == null) != (slot2 == null))
                    {
                        return false;
                    }
                    else if (slot1 != null)
                    {
                        if (slot1.Item1 != slot2.Item1
                            || slot1.Item2 != slot2.Item2)
                        {
                            return false;
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Formats a slot as "(Item1,Item2)" and an empty slot as "null".
        /// </summary>
        private static string TupleToString(Tuple<int, int> tuple)
        {
            if (tuple != null)
            {
                return "(" + tuple.Item1.ToString() + "," + tuple.Item2.ToString() + ")";
            }

            return "null";
        }
    }
}
