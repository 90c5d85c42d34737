/*
 * Keeps one shared, process-wide list of special offers: callers fill it with AddSpecialOffer or
 * AddSpecialOffers, empty it with Reset, and then query it. Lookups scan the list in insertion
 * order and return the first hit or null. Filtering checks the current user's used offer ids.
 * Matching asks one or more checker delegates which trigger conditions are met and keeps offers
 * whose conditions are all covered. The builder methods only return new offers, so callers must
 * add them to the list themselves before lookups can find them.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public static class SpecialOfferInterface {

	/// <summary>
	/// Fixed id stamped on every offer built by CreateGoldDoublerForLifeOffer, so
	/// GetSpecialOfferById can find that offer once it has been added.
	/// </summary>
	public const int GOLD_DOUBLER_4_LIFE_ID = 1234567;

	/// <summary>
	/// Static state shared by all callers and never locked. Insertion order decides which offer
	/// wins when two of them share an id or qualify for the same lookup.
	/// </summary>
	private static List<SpecialOfferData> allSpecialOffers = new List<SpecialOfferData>();

    /// <summary>
    /// Linear scan that returns the first offer with this id. If two offers share an id, the one
    /// added first wins; an empty list or a missing id gives null.
    /// </summary>
    public static SpecialOfferData GetSpecialOfferById(int offerId)
    {
        for (int specialOfferIndex = 0; specialOfferIndex < allSpecialOffers.Count; specialOfferIndex++)
        {
            if (allSpecialOffers[specialOfferIndex].Id == offerId)
            {
                return allSpecialOffers[specialOfferIndex];
            }
        }

        return null;
    }

    /// <summary>
    /// Returns the first offer that is both HereAndNow and GoldDoublerForLife, or null. An offer
    /// from CreateGoldDoublerForLifeOffer qualifies once it has been added.
    /// </summary>
    public static SpecialOfferData GetGoldDoublerHereAndNow() {
        for (int specialOfferIndex = 0; specialOfferIndex < allSpecialOffers.Count; specialOfferIndex++)
        {
            if (allSpecialOffers[specialOfferIndex].Type == SpecialOfferData.OfferType.HereAndNow &&
                allSpecialOffers[specialOfferIndex].AwardType == SpecialOfferData.OfferAwardType.GoldDoublerForLife)
            {
                return allSpecialOffers[specialOfferIndex];
            }
        }
        return null;
    }

	public static List<SpecialOfferData> GetAllSpecialOffers() {
		// Copies the list, so adding or removing items on the result leaves the stored list
		// unchanged, but the offer objects themselves are shared.
		return new List<SpecialOfferData>(allSpecialOffers);
	}

	public static void AddSpecialOffer(SpecialOfferData offerData) {
		allSpecialOffers.Add(offerData);
	}

	public static void AddSpecialOffers(List<SpecialOfferData> offerDataList) {
		allSpecialOffers.AddRange(offerDataList);
	}

	public static void Reset() {
		allSpecialOffers.Clear();
	}

	/// <summary>
	/// Requires UserInterface.CurrentUser to be set. Any offer whose Id appears in the user's
	/// UsedOffersIds is dropped, and the rest keep their stored order.
	/// </summary>
	public static List<SpecialOfferData> GetAllUnifinishedOffers() {
		List<SpecialOfferData> unfinishedOffers = new List<SpecialOfferData>();
		for (int i = 0; i < allSpecialOffers.Count; i++) {
			if (!UserInterface.CurrentUser.SpecialOffer.UsedOffersIds.Contains(allSpecialOffers[i].Id)) {
				unfinishedOffers.Add(allSpecialOffers[i]);
			}
		}
		return unfinishedOffers;
	}

	/// <summary>
	/// Groups the list it is given, not the stored list. A type with no offers gets no key, and
	/// each group keeps the input order.
	/// </summary>
	public static Dictionary<SpecialOfferData.OfferType, List<SpecialOfferData>> GetOffersByType(List<SpecialOfferData> offersList) {
		Dictionary<SpecialOfferData.OfferType, List<SpecialOfferData>> offersByType = new Dictionary<SpecialOfferData.OfferType, List<SpecialOfferData>>();
		for (int i = 0; i < offersList.Count; i++) {
			SpecialOfferData currentOffer = offersList[i];

			if (!offersByType.ContainsKey(currentOffer.Type)) {
				offersByType.Add(currentOffer.Type, new List<SpecialOfferData>());
			}
			offersByType[currentOffer.Type].Add(currentOffer);
		}
		return offersByType;
	}

    /// <summary>
    /// Wraps the single checker in a one-item list and passes it to the list overload.
    /// </summary>
    public static List<SpecialOfferData> GetMatchingOffers(SpecialOfferTrigger.CheckConditions conditionsChecker) {
        return GetMatchingOffers(new List<SpecialOfferTrigger.CheckConditions>{ conditionsChecker });
    }

	public static List<SpecialOfferData> GetMatchingOffers(List<SpecialOfferTrigger.CheckConditions> conditionsCheckerList) {
		List<SpecialOfferData> matchingOffers = new List<SpecialOfferData>();
		// An offer matches when the number of distinct condition types reported by all checkers is
		// at least the number of conditions in its trigger. For example, a trigger with
		// XPercentMultiGamesConsidered and XPercentMultiGamesLost has 2 conditions: if one checker
		// reports Considered and another reports Lost, the union is 2 and the offer matches; if
		// only one is reported, 1 < 2 and it does not. An offer with a null Trigger never matches,
		// and a trigger with no conditions always matches because 0 >= 0.
		foreach (SpecialOfferData specialOffer in allSpecialOffers) {
            // A new set is made for each offer so results from one offer don't carry into the
            // next. Because it is a set, a type reported by two checkers counts only once.
            HashSet<SpecialOfferTrigger.ConditionType> matchingConditions = new HashSet<SpecialOfferTrigger.ConditionType>();
            for (int i = 0; i < conditionsCheckerList.Count; i++) {
                if (specialOffer.Trigger != null) {
                    HashSet<SpecialOfferTrigger.ConditionType> conditionsMet = conditionsCheckerList[i](specialOffer.Trigger);
                    matchingConditions.UnionWith(conditionsMet);
                }
            }
            if (specialOffer.Trigger != null && matchingConditions.Count >= specialOffer.Trigger.Conditions.Count) {
                matchingOffers.Add(specialOffer);
            }
        }

        return matchingOffers;
	}

    /// <summary>
    /// Builds a HereAndNow offer with an empty trigger, which GetMatchingOffers accepts under any
    /// checkers. Its in-app id comes from the balance current at call time. The offer is not added
    /// to the stored list.
    /// </summary>
    public static SpecialOfferData CreateGoldDoublerForLifeOffer() {
        SpecialOfferData specialOffer = new SpecialOfferData(GOLD_DOUBLER_4_LIFE_ID, SpecialOfferData.OfferType.HereAndNow);
        specialOffer.AwardType = SpecialOfferData.OfferAwardType.GoldDoublerForLife;
        specialOffer.FillWithGoldDoublerForLifeTexts();
        SpecialOfferTrigger trigger = new SpecialOfferTrigger();
        specialOffer.Trigger = trigger;
        specialOffer.InAppId = BalanceInterface.GetCurrentBalance().GoldDoublerUnlimitedInAppIDPromo;
        return specialOffer;
    }

	/// <summary>
	/// Builds a fixed test set with ids 0, 1, 2 and 4 to 9, plus the gold doubler offer at the end.
	/// The first three trigger at ExpLevelReached with the long value 3, and the others use bool or
	/// int values. Nothing is added to the stored list.
	/// </summary>
	public static List<SpecialOfferData> GetTestSpecialOffers() {
		List<SpecialOfferData> specialOffers = new List<SpecialOfferData>();
		SpecialOfferData testUpsellSpecialOffer = SpecialOfferData.GetRandomSpecialOffer(SpecialOfferData.OfferType.UpSell);
		testUpsellSpecialOffer.Id = 1;
		SpecialOfferTrigger testTriggerU = new SpecialOfferTrigger();
		testTriggerU.Conditions.Add(SpecialOfferTrigger.ConditionType.ExpLevelReached, 3L);
		testUpsellSpecialOffer.Trigger = testTriggerU;
		// The up-sell and starter test offers last one day; all the other test offers last one
		// hour.
		testUpsellSpecialOffer.Duration = TimeSpan.FromDays(1);
		specialOffers.Add(testUpsellSpecialOffer);

		SpecialOfferData testStarterSpecialOffer = SpecialOfferData.GetRandomSpecialOffer(SpecialOfferData.OfferType.Starter);
        // Only the starter test offer has its texts replaced with the default starter texts.
        testStarterSpecialOffer.FillWithStarterOfferDefaultTexts();
		testStarterSpecialOffer.Id = 0;
		SpecialOfferTrigger testTriggerS = new SpecialOfferTrigger();
		testTriggerS.Conditions.Add(SpecialOfferTrigger.ConditionType.ExpLevelReached, 3L);
		testStarterSpecialOffer.Trigger = testTriggerS;
		testStarterSpecialOffer.Duration = TimeSpan.FromDays(1);
		specialOffers.Add(testStarterSpecialOffer);

		SpecialOfferData testDownsellSpecialOffer = SpecialOfferData.GetRandomSpecialOffer(SpecialOfferData.OfferType.DownSell);
		testDownsellSpecialOffer.Id = 2;
		SpecialOfferTrigger testTriggerD = new SpecialOfferTrigger();
		testTriggerD.Conditions.Add(SpecialOfferTrigger.ConditionType.ExpLevelReached, 3L);
		testDownsellSpecialOffer.Trigger = testTriggerD;
		testDownsellSpecialOffer.Duration = TimeSpan.FromHours(1);
		specialOffers.Add(testDownsellSpecialOffer);
        
        SpecialOfferData offer1 = SpecialOfferData.GetRandomSpecialOffer(SpecialOfferData.OfferType.Other);
        offer1.Id = 4;
        SpecialOfferTrigger trigger1 = new SpecialOfferTrigger();
        trigger1.Conditions.Add(SpecialOfferTrigger.ConditionType.FinishedAllSPBooks, true);
        offer1.Trigger = trigger1;
        offer1.Duration = TimeSpan.FromHours(1);
        specialOffers.Add(offer1);


		SpecialOfferData offer2 = SpecialOfferData.GetRandomSpecialOffer(SpecialOfferData.OfferType.Other);
		offer2.Id = 5;
		SpecialOfferTrigger trigger2 = new SpecialOfferTrigger();
		trigger2.Conditions.Add(SpecialOfferTrigger.ConditionType.EnteredMastersLeague, true);
		offer2.Trigger = trigger2;
		offer2.Duration = TimeSpan.FromHours(1);
		specialOffers.Add(offer2);

		SpecialOfferData offer3 = SpecialOfferData.GetRandomSpecialOffer(SpecialOfferData.OfferType.Other);
		offer3.Id = 6;
		SpecialOfferTrigger trigger3 = new SpecialOfferTrigger();
		trigger3.Conditions.Add(SpecialOfferTrigger.ConditionType.XMultiGamesLosingStreak, 2);
		offer3.Trigger = trigger3;
		offer3.Duration = TimeSpan.FromHours(1);
		specialOffers.Add(offer3);

		SpecialOfferData offer4 = SpecialOfferData.GetRandomSpecialOffer(SpecialOfferData.OfferType.UpSell);
		offer4.Id = 7;
		SpecialOfferTrigger trigger4 = new SpecialOfferTrigger();
		trigger4.Conditions.Add(SpecialOfferTrigger.ConditionType.XMultiGamesLosingStreak, 2);
		offer4.Trigger = trigger4;
		offer4.Duration = TimeSpan.FromHours(1);
		specialOffers.Add(offer4);

		SpecialOfferData offer5 = SpecialOfferData.GetRandomSpecialOffer(SpecialOfferData.OfferType.DownSell);
		offer5.Id = 8;
		SpecialOfferTrigger trigger5 = new SpecialOfferTrigger();
		trigger5.Conditions.Add(SpecialOfferTrigger.ConditionType.XMultiGamesLosingStreak, 2);
		offer5.Trigger = trigger5;
		offer5.Duration = TimeSpan.FromHours(1);
		specialOffers.Add(offer5);

        SpecialOfferData offer6 = SpecialOfferData.GetRandomSpecialOffer(SpecialOfferData.OfferType.Other);
        offer6.Id = 9;
        SpecialOfferTrigger trigger6 = new SpecialOfferTrigger();
        // This offer has two conditions, so GetMatchingOffers needs both condition types reported
        // before it matches.
        trigger6.Conditions.Add(SpecialOfferTrigger.ConditionType.XPercentMultiGamesConsidered, 3);
        trigger6.Conditions.Add(SpecialOfferTrigger.ConditionType.XPercentMultiGamesLost, 30);
        offer6.Trigger = trigger6;
        offer6.Duration = TimeSpan.FromHours(1);
        specialOffers.Add(offer6);

        SpecialOfferData goldDoublerOffer = CreateGoldDoublerForLifeOffer();
        specialOffers.Add(goldDoublerOffer);

		return specialOffers;
	}

    /// <summary>
    /// Builds that many offers of type Other, with ids left as GetRandomSpecialOffer sets them. A
    /// count of zero or less returns an empty list.
    /// </summary>
    public static List<SpecialOfferData> GetRandomSpecialOffers(int randomOffersCount) {
         List<SpecialOfferData> randomOffers = new List<SpecialOfferData>();

        for (int randomOfferIndex = 0; randomOfferIndex < randomOffersCount; randomOfferIndex++)
        {
            randomOffers.Add(SpecialOfferData.GetRandomSpecialOffer(SpecialOfferData.OfferType.Other));
        }

        return randomOffers;
    }

	/// <summary>
	/// Logs a header, then each stored offer's ToString in order, then the current user's special
	/// offer state. The last step needs UserInterface.CurrentUser to be set.
	/// </summary>
	public static void PrintAll() {
		Debug.Log("--- Special offers ---");
		for (int offerIndex = 0; offerIndex < allSpecialOffers.Count; offerIndex++) {
			Debug.Log (allSpecialOffers[offerIndex].ToString ());
		}
		Debug.Log ("--- Current offer ---" + UserInterface.CurrentUser.SpecialOffer.ToString());
	}
}
