/*
 * Converts a user's daily quest state to and from a flat SFSObject. Pack writes each field under a
 * key built by Signature from the DAILY_QUEST group and a field id, and Parse reads the same keys
 * back into the User, then resets DailyQuestInterface. Most values are stored directly as ints,
 * bools or encoded strings. The per-tier picked card ids are flattened into one text string by
 * SerializeTierPickedCardIds and rebuilt by DeserializeTierPickedCardIds. The test region
 * round-trips random dictionaries through both methods to check that they agree.
 */
using UnityEngine;

namespace PlayerInfoParser
{
	using System;
	using System.Collections.Generic;
	using System.Text;
	using Sfs2X.Entities.Data;
	using Sfs2X.Util;

	public class DailyQuestPlayerInfoParser : SubParser
	{
		/// <summary>
		/// Text format of the picked card string: each tier ends with '|', its id is followed by
		/// ':', its slots are split by ';', and a filled slot holds its two ids split by ','.
		/// </summary>
		const char TIERS_SEPARATOR = '|';
		const char TIER_REWARD_SEPARATOR = ':';
		const char SLOTS_SEPARATOR = ';';
		const char REWARD_PICKED_ID_SEPARATOR = ',';
		/// <summary>
		/// An empty slot is written as no text between separators and read back as a null tuple, so
		/// these two constants map to each other in both directions.
		/// </summary>
		const string SLOT_WITHOUT_PICKED_CARD_STRING = "";
		const Tuple<int, int> SLOT_WITHOUT_PICKED_CARD_TUPLE = null;

		public DailyQuestPlayerInfoParser ()
			: base ()
		{

		}

		/// <summary>
		/// Sets nothing, so the daily quest fields keep whatever values the User already holds.
		/// </summary>
		public override void LoadDefault (ref User user)
		{
		}

		/// <summary>
		/// Every key written here must match the key Parse reads with the same value type, so a new
		/// field has to be added to both methods with the same signature pair.
		/// </summary>
		public override void Pack (User user, ref SFSObject playerInfo)
		{
			playerInfo.PutInt (Signature (DAILY_QUEST, DAILY_QUEST_CYCLEID), user.CurrentRewardCycleId);
			playerInfo.PutInt (Signature (DAILY_QUEST, DAILY_QUEST_REWARD_CLAIM_CYCLE_ID), user.ClaimRewardCycleId);
			playerInfo.PutBool (Signature (DAILY_QUEST, DAILY_QUEST_IS_CURRENCY_TO_CLAIM), user.IsCurrencyToClaim);
			playerInfo.PutBool (Signature (DAILY_QUEST, DAILY_QUEST_IS_REWARDS_TO_CLAIM), user.IsRewardsToClaim);
			playerInfo.PutBool (Signature (DAILY_QUEST, DAILY_QUEST_SHOULD_RESET_POINTS), user.ShouldResetPointsClaimed);
			// Dates travel as strings, so this encoding must stay paired with DecodeDateTime in
			// Parse.
			playerInfo.PutUtfString (Signature (DAILY_QUEST, DAILY_QUEST_CYCLE_BEGIN), StringEncoder.EncodeDateTime (user.RewardCycleBeginTime));
			playerInfo.PutUtfString (Signature (DAILY_QUEST, DAILY_QUEST_QUEST_BEGIN), StringEncoder.EncodeDateTime (user.DailyQuestsBeginTime));
			playerInfo.PutAndEncodeIntArray (Signature (DAILY_QUEST, DAILY_QUEST_USED_CYCLE_IDS), user.UsedRewardCycleIds.ToArray ());

			playerInfo.PutInt (Signature (DAILY_QUEST, DAILY_QUEST_POINTS_CURRENT), user.PointsClaimedForDailyQuests);
			playerInfo.PutAndEncodeIntArray (Signature (DAILY_QUEST, DAILY_QUEST_REWARD_TIERS_CLAIMED), user.RewardTiersClaimed.ToArray ());
			playerInfo.PutBool (Signature (DAILY_QUEST, DAILY_QUEST_CLAIMED_SPECIAL_REWARD), user.HasClaimedSpecialDailyQuestReward);
			playerInfo.PutBool (Signature (DAILY_QUEST, DAILY_QUESTS_STARTED), user.IsDailyQuestsStarted);
			playerInfo.PutAndEncodeString (Signature (DAILY_QUEST, DAILY_QUESTS_PICKED_CARDS), SerializeTierPickedCardIds(user.TierPickedCardIds));
			playerInfo.PutBool (Signature (DAILY_QUEST, DAILY_QUEST_ENTERED_TODAY), user.HasSeenDailyQuestsToday);
		}

		public override void Parse (SFSObject playerInfo, ref User user)
		{
			user.CurrentRewardCycleId = playerInfo.GetInt (Signature (DAILY_QUEST, DAILY_QUEST_CYCLEID));
			user.ClaimRewardCycleId = playerInfo.GetInt (Signature (DAILY_QUEST, DAILY_QUEST_REWARD_CLAIM_CYCLE_ID));
			user.IsCurrencyToClaim = playerInfo.GetBool (Signature (DAILY_QUEST, DAILY_QUEST_IS_CURRENCY_TO_CLAIM));
			user.IsRewardsToClaim = playerInfo.GetBool (Signature (DAILY_QUEST, DAILY_QUEST_IS_REWARDS_TO_CLAIM));
			user.ShouldResetPointsClaimed = playerInfo.GetBool (Signature (DAILY_QUEST, DAILY_QUEST_SHOULD_RESET_POINTS));
			user.RewardCycleBeginTime = StringEncoder.DecodeDateTime(playerInfo.GetUtfString(Signature(DAILY_QUEST, DAILY_QUEST_CYCLE_BEGIN)));
			user.DailyQuestsBeginTime = StringEncoder.DecodeDateTime(playerInfo.GetUtfString(Signature(DAILY_QUEST, DAILY_QUEST_QUEST_BEGIN)));
			// Wrapped in a new list so the User holds a List<int> built from the decoded array.
			user.UsedRewardCycleIds = new List<int>(playerInfo.GetAndDecodeIntArray (Signature (DAILY_QUEST, DAILY_QUEST_USED_CYCLE_IDS)));

			user.PointsClaimedForDailyQuests = playerInfo.GetInt (Signature (DAILY_QUEST, DAILY_QUEST_POINTS_CURRENT));
			user.RewardTiersClaimed = new List<int>(playerInfo.GetAndDecodeIntArray (Signature (DAILY_QUEST, DAILY_QUEST_REWARD_TIERS_CLAIMED)));
			user.HasClaimedSpecialDailyQuestReward = playerInfo.GetBool (Signature (DAILY_QUEST, DAILY_QUEST_CLAIMED_SPECIAL_REWARD));
			user.IsDailyQuestsStarted = playerInfo.GetBool (Signature (DAILY_QUEST, DAILY_QUESTS_STARTED));

			user.TierPickedCardIds = DeserializeTierPickedCardIds(playerInfo.GetAndDecodeString (Signature (DAILY_QUEST, DAILY_QUESTS_PICKED_CARDS)));
			user.HasSeenDailyQuestsToday = playerInfo.GetBool (Signature (DAILY_QUEST, DAILY_QUEST_ENTERED_TODAY));

			// just to be sure you don't get ticket in daily quest page because of server packings
			DailyQuestInterface.Reset();
		}

		#region Serialization/Deserialization
		/// <summary>
		/// Rebuilds the tier dictionary from the text format, returning an empty dictionary for
		/// null or empty input. For example "5:1,2;;3,4|" splits on '|' into "5:1,2;;3,4" and "".
		/// The empty piece has no ':' and is skipped. The other gives tier 5 with slots (1,2),
		/// null, (3,4). Text that is not a number makes int.Parse throw, and a repeated tier id
		/// makes Add throw.
		/// </summary>
		public static Dictionary<int, List<Tuple<int, int>>> DeserializeTierPickedCardIds(string encodedIds)
		{
			Dictionary<int, List<Tuple<int, int>>> dictionary = new Dictionary<int, List<Tuple<int, int>>>();
			if (encodedIds != null)
			{
				string[] tierAndSlots = encodedIds.Split(TIERS_SEPARATOR);
				for (int i = 0; i < tierAndSlots.Length; ++i)
				{
					string[] slots = tierAndSlots[i].Split(TIER_REWARD_SEPARATOR);
					// Pieces without exactly one ':' are ignored, which drops the empty piece left
					// after the final '|'.
					if (slots.Length == 2)
					{
						int tierInt = int.Parse(slots[0]);
						string thresholdSlotsString = slots[1];

						List<Tuple<int, int>> thresholdSlotsList = ParseThresholdSlots(thresholdSlotsString);
						dictionary.Add(tierInt, thresholdSlotsList);
					}
				}
			}
			return dictionary;
		}

		private static List<Tuple<int, int>> ParseThresholdSlots(string thresholdSlotsData)
		{
			// Starts with three null entries and fills them by position, so for up to three slots
			// the list always has three entries and any slot absent from the text stays null.
			List<Tuple<int, int>> thresholdSlotsList = new List<Tuple<int, int>>(new Tuple<int, int>[3]);
			string[] pickedCardIds = thresholdSlotsData.Split(SLOTS_SEPARATOR);
			for (int slotIndex = 0; slotIndex < pickedCardIds.Length; ++slotIndex)
			{
				string data = pickedCardIds[slotIndex];
				if (data == SLOT_WITHOUT_PICKED_CARD_STRING)
				{
					thresholdSlotsList[slotIndex] = SLOT_WITHOUT_PICKED_CARD_TUPLE;
				}
				else
				{
					// A filled slot must hold at least two comma-separated integers; only the
					// first two are read.
					string[] cardIdsString = data.Split(REWARD_PICKED_ID_SEPARATOR);
					int firstCardId = int.Parse(cardIdsString[0]);
					int secondCardId = int.Parse(cardIdsString[1]);

					Tuple<int, int> pickedCardsIdTuple = Tuple.Create(firstCardId, secondCardId);
					thresholdSlotsList[slotIndex] = pickedCardsIdTuple;
				}
			}
			return thresholdSlotsList;
		}

		/// <summary>
		/// Writes each tier as its id, ':', its slots and a closing '|', in the dictionary's
		/// enumeration order. An empty dictionary gives an empty string.
		/// </summary>
		public static string SerializeTierPickedCardIds(Dictionary<int, List<Tuple<int, int>>> pickedCardIds)
		{
			StringBuilder stringBuilder = new StringBuilder();
			foreach (int tier in pickedCardIds.Keys)
			{
				stringBuilder.Append(tier).Append(TIER_REWARD_SEPARATOR);

				List<Tuple<int, int>> tuples = pickedCardIds[tier];
				for (int i = 0; i < tuples.Count; ++i)
				{
					Tuple<int, int> tuple = tuples[i];

					// A null slot writes nothing, leaving an empty gap between separators that the
					// parser turns back into null.
					if (tuple != null)
					{
						stringBuilder.Append(tuple.Item1).Append(REWARD_PICKED_ID_SEPARATOR).Append(tuple.Item2);
					}
					
					// The separator goes only between slots, so three slots give two semicolons
					// even when some are empty, which keeps each slot at its position when parsed.
					if (i != tuples.Count - 1)
						stringBuilder.Append(SLOTS_SEPARATOR);
				}

				// Every tier, the last included, ends with '|', so the output always has an empty
				// trailing piece after splitting.
				stringBuilder.Append(TIERS_SEPARATOR);
			}
			return stringBuilder.ToString();
		}

		#endregion

		#region Tests
		/// <summary>
		/// Runs the round trip once on an empty dictionary, then testCount times on dictionaries of
		/// 1 to 9 random tiers, logging an error for each failed random run.
		/// </summary>
		public static void TestPickedCardSerialization(int testCount = 10)
		{
			// test empty
			TestPickedCardSerialization(new Dictionary<int, List<Tuple<int, int>>>());

			for (int i = 0; i < testCount; ++i)
			{
				Dictionary<int, List<Tuple<int, int>>> randomIdsDict = GetRandomPickedCardIds(UnityEngine.Random.Range(1, 10));
				bool testSuccess = TestPickedCardSerialization(randomIdsDict);
				if (!testSuccess)
				{
					TDebug.LogError("TestPickedCardSerialization: test failed!");
				}
			}
		}

		/// <summary>
		/// Serializes, parses and serializes again. The test passes only when the parsed dictionary
		/// matches the input and both strings are identical.
		/// </summary>
		private static bool TestPickedCardSerialization(Dictionary<int, List<Tuple<int, int>>> randomIdsDict)
		{
			string serialized = SerializeTierPickedCardIds(randomIdsDict);
			Dictionary<int, List<Tuple<int, int>>> deserialized = DeserializeTierPickedCardIds(serialized);
			string serializedAgain = SerializeTierPickedCardIds(deserialized);

			bool validateDictionary = IsPickedCardsDictionariesEqual(randomIdsDict, deserialized);
			bool validateStrings = serialized == serializedAgain;

			return validateDictionary && validateStrings;
		}

		/// <summary>
		/// Builds pickedIds tiers, each with exactly three slots. A random count from 0 to 3 picks
		/// how many of the leading slots are filled, and the rest are null, matching the fixed
		/// three-slot shape the parser produces.
		/// </summary>
		private static Dictionary<int, List<Tuple<int, int>>> GetRandomPickedCardIds(int pickedIds)
		{
			Dictionary<int, List<Tuple<int, int>>> dictionary = new Dictionary<int, List<Tuple<int, int>>>();
			for (int i = 0; i < pickedIds; ++i)
			{
				int slotsWithCards = UnityEngine.Random.Range(0, 4);
				List<Tuple<int, int>> thresholdsSlots = new List<Tuple<int, int>>(3);
				for (int slot = 0; slot < 3; ++slot)
				{
					if (slot < slotsWithCards)
					{
						int cardId = UnityEngine.Random.Range(1, Int32.MaxValue);
						int pickedId = UnityEngine.Random.Range(1, Int32.MaxValue);

						Tuple<int, int> tuple = Tuple.Create(cardId, pickedId);
						thresholdsSlots.Add(tuple);
					}
					else
					{
						thresholdsSlots.Add(SLOT_WITHOUT_PICKED_CARD_TUPLE);
					}
				}

				int thresholdId = UnityEngine.Random.Range(1, Int32.MaxValue);
				dictionary.Add(thresholdId, thresholdsSlots);
			}
			return dictionary;
		}

		/// <summary>
		/// Walks the keys and slot indices of dict1 and returns false at the first key missing from
		/// dict2, the first slot where only one side is null, or the first pair whose items differ;
		/// otherwise returns true.
		/// </summary>
		private static bool IsPickedCardsDictionariesEqual(Dictionary<int, List<Tuple<int, int>>> dict1, Dictionary<int, List<Tuple<int, int>>> dict2)
		{
			bool valid = true;

			foreach(int key in dict1.Keys)
			{
				if (!dict2.ContainsKey(key)) return false;

				List<Tuple<int, int>> list1 = dict1[key];
				List<Tuple<int, int>> list2 = dict2[key];

				for (int i = 0; i < list1.Count; ++i)
				{
					Tuple<int, int> one = list1[i];
					Tuple<int, int> two = list2[i];

					if ((one == null) != (two == null)) return false;

					if (one != null)
					{
						if (one.Item1 != two.Item1 || one.Item2 != two.Item2)
						return false;
					}
				}
			}
			return valid;
		}

		/// <summary>
		/// Formats a tuple as "(a,b)", or "null" when it is null.
		/// </summary>
		private static string TupleToString(Tuple<int, int> tuple)
		{
			if (tuple != null)
				return "(" + tuple.Item1 + "," + tuple.Item2 + ")";
			else return "null";
		}
		#endregion
	}
}
