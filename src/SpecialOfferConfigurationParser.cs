/*
 * Turns the server's list of offer entries, each a string-keyed dictionary, into SpecialOfferData
 * objects and hands the whole batch to SpecialOfferInterface. Parse walks the list and calls
 * ParseJSONOffer for each entry. ParseJSONOffer reads every offer field and passes the triggers
 * sub-dictionary to ParseTriggerJson. ParseTriggerJson always tries the experience-level
 * condition, then uses the numeric triggerType to pick further conditions, which
 * AddTriggerConditionIfExistsInJson and GetJsonKeyForCondition look up and store. Parse and
 * conversion errors are logged through TDebug rather than rethrown.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SpecialOfferConfigurationParser
{
    #region JSON Keys
    private const string JsonKeyOfferId = "offerId";
    private const string JsonKeyOfferType = "offerType";
    private const string JsonKeyStoreId = "storeId";
    private const string JsonKeyLenovoStoreId = "lenovoStoreId";
    private const string JsonKeyDuration = "durationMinutes";
    private const string JsonKeyNotif1Time = "notif1Minutes";
    private const string JsonKeyNotif2Time = "notif2Minutes";
    private const string JsonKeyHeaderTxt = "headerTxt";
    private const string JsonKeyWindowHeaderTxt = "windowHeaderTxt";
    private const string JsonKeyAboveTxt = "aboveTimerTxt";
    private const string JsonKeyBelowAwardsTxt = "belowAwardsTxt";
    private const string JsonKeyGetItNowTxt = "getItNowTxt";
    private const string JsonKeyRewards = "rewards";
    private const string JsonKeyOfferName = "offerName";
    private const string JsonKeyTriggers = "triggers";
    private const string JsonKeyExpLevel = "expLevel";
    private const string JsonKeyTriggerType = "triggerType";
    private const string JsonKeyGamesLostStreak = "gamesLostStreak";
    private const string JsonKeyPercentLost = "percentLost";
    private const string JsonKeyPercentLostGames = "percentLostLastGames";
    #endregion

    /// <summary>
    /// Numeric codes the server sends under triggerType. They are numbered apart from
    /// SpecialOfferTrigger.ConditionType, so each code is translated in the switch of
    /// ParseTriggerJson and never cast straight to a condition.
    /// </summary>
    private enum TriggerType
    {
        GamesLostStreak = 0,
        PercentLost = 1,
        EnteredMasters = 2,
        FinishedAllBooks = 3
    }

    public SpecialOfferConfigurationParser() {}

    public void Parse(List<object> starterOffers)
    {
        List<SpecialOfferData> parsedOffers = new List<SpecialOfferData>();
        for (int i = 0; i < starterOffers.Count; i++)
        {
            // Each element must be a Dictionary<string, object>. Any other type throws
            // InvalidCastException here, outside any catch, so Parse exits before Reset. Entries
            // for which ParseJSONOffer returns null are left out.
            SpecialOfferData starterOffer = ParseJSONOffer((Dictionary<string, object>)starterOffers[i]);

            if (starterOffer != null)
            {
                parsedOffers.Add(starterOffer);
            }
        }

        // Reset runs only after every entry has been read, and before the new batch is added.
        SpecialOfferInterface.Reset();
        SpecialOfferInterface.AddSpecialOffers(parsedOffers);
    }

    /// <summary>
    /// Every key is read with the indexer, so a missing key throws KeyNotFoundException and a
    /// non-numeric value throws FormatException, both ending in the catch below. Values go through
    /// ToString and then int.Parse, so numbers and numeric strings are both accepted: 30 or "30"
    /// under durationMinutes gives a 30-minute Duration.
    /// </summary>
    private SpecialOfferData ParseJSONOffer(Dictionary<string, object> specialOfferDataJson)
    {
        SpecialOfferData parsedOffer = null;

        try
        {
            int offerId = int.Parse(specialOfferDataJson[JsonKeyOfferId].ToString());
            SpecialOfferData.OfferType offerType = (SpecialOfferData.OfferType)int.Parse(specialOfferDataJson[JsonKeyOfferType].ToString());
            parsedOffer = new SpecialOfferData(offerId, offerType);
            parsedOffer.InAppId = specialOfferDataJson[JsonKeyStoreId].ToString();
            parsedOffer.LenovoInAppId = specialOfferDataJson[JsonKeyLenovoStoreId].ToString();
            parsedOffer.Duration = TimeSpan.FromMinutes(int.Parse(specialOfferDataJson[JsonKeyDuration].ToString()));
            // All text ids point into the Currency sheet; the JSON carries only the numeric id.
            parsedOffer.HeaderTextId = new SheetTextId(Sheet.Currency, int.Parse(specialOfferDataJson[JsonKeyHeaderTxt].ToString()));
            parsedOffer.WindowHeaderTextId = new SheetTextId(Sheet.Currency, int.Parse(specialOfferDataJson[JsonKeyWindowHeaderTxt].ToString()));
            parsedOffer.AboveTimerTextId = new SheetTextId(Sheet.Currency, int.Parse(specialOfferDataJson[JsonKeyAboveTxt].ToString()));
            parsedOffer.BelowAwardTextId = new SheetTextId(Sheet.Currency, int.Parse(specialOfferDataJson[JsonKeyBelowAwardsTxt].ToString()));
            parsedOffer.GetItNowTextId = new SheetTextId(Sheet.Currency, int.Parse(specialOfferDataJson[JsonKeyGetItNowTxt].ToString()));
            parsedOffer.Trigger = ParseTriggerJson((Dictionary<string, object>)specialOfferDataJson[JsonKeyTriggers]);
            // Offers read here always use the award list; GoldDoublerForLife is never set from
            // server data.
            parsedOffer.AwardType = SpecialOfferData.OfferAwardType.FromAwardList;
            parsedOffer.OfferName = specialOfferDataJson[JsonKeyOfferName].ToString();
            parsedOffer.Notification1Minutes = int.Parse(specialOfferDataJson[JsonKeyNotif1Time].ToString());
            parsedOffer.Notification2Minutes = int.Parse(specialOfferDataJson[JsonKeyNotif2Time].ToString());

            // rewards must be a List<object>; each element is parsed to an int award id and
            // appended in order.
            List<object> awardsIds = (List<object>)specialOfferDataJson[JsonKeyRewards];
            for (int i = 0; i < awardsIds.Count; i++)
            {
                parsedOffer.AwardIds.Add(int.Parse(awardsIds[i].ToString()));
            }
        }
        catch (Exception ex)
        {
            TDebug.LogError("SpecialOfferConfigurationParser::ParseJSONOffer ex:" + ex);
            parsedOffer = null;
        }

        return parsedOffer;
    }

    /// <summary>
    /// Returns a trigger even when parsing stops partway, keeping the conditions added before the
    /// exception. Without a triggerType key, only the experience-level condition, if present, is
    /// stored.
    /// </summary>
    private SpecialOfferTrigger ParseTriggerJson(Dictionary<string, object> triggerJson)
    {
        SpecialOfferTrigger parsedTrigger = new SpecialOfferTrigger();

        try
        {
            // Read for every trigger type, so the experience level is stored alongside whichever
            // type-specific condition follows.
            AddTriggerConditionIfExistsInJson(SpecialOfferTrigger.ConditionType.ExpLevelReached, triggerJson, parsedTrigger);

            if (triggerJson.ContainsKey(JsonKeyTriggerType))
            {
                // A code with no matching case, such as 7, adds nothing further.
                TriggerType type = (TriggerType)int.Parse(triggerJson[JsonKeyTriggerType].ToString());
                switch (type)
                {
                    // These two conditions take no threshold from the JSON; the stored true only
                    // marks them present for the predicates in SpecialOfferTrigger.
                    case TriggerType.EnteredMasters:
                    {
                        parsedTrigger.Conditions.Add(SpecialOfferTrigger.ConditionType.EnteredMastersLeague, true);
                        break;
                    }
                    case TriggerType.FinishedAllBooks:
                    {
                        parsedTrigger.Conditions.Add(SpecialOfferTrigger.ConditionType.FinishedAllSPBooks, true);
                        break;
                    }
                    case TriggerType.GamesLostStreak:
                    {
                        AddTriggerConditionIfExistsInJson(SpecialOfferTrigger.ConditionType.XMultiGamesLosingStreak, triggerJson, parsedTrigger);
                        break;
                    }
                    case TriggerType.PercentLost:
                    {
                        // ConditionLostGamesPercent in SpecialOfferTrigger tests nothing unless
                        // both of these keys were stored.
                        AddTriggerConditionIfExistsInJson(SpecialOfferTrigger.ConditionType.XPercentMultiGamesLost, triggerJson, parsedTrigger);
                        AddTriggerConditionIfExistsInJson(SpecialOfferTrigger.ConditionType.XPercentMultiGamesConsidered, triggerJson, parsedTrigger);
                        break;
                    }
                }
            }
        }
        catch (Exception ex)
        {
            TDebug.LogError("SpecialOfferConfigurationParser::ParseTriggerJson ex:" + ex);
        }

        return parsedTrigger;
    }

    /// <summary>
    /// Stores a condition only when its key is present, the value parses and the condition is not
    /// yet set, so the first value wins and bad values are skipped silently. The experience level
    /// is boxed as long and every other threshold as int. The predicates in SpecialOfferTrigger
    /// unbox with exactly those types, so changing either one makes their casts throw. Example:
    /// "expLevel": "12" stores 12L.
    /// </summary>
    private void AddTriggerConditionIfExistsInJson(SpecialOfferTrigger.ConditionType condition, Dictionary<string, object> triggerJson, SpecialOfferTrigger offerTrigger)
    {
        if (offerTrigger != null && triggerJson.ContainsKey(GetJsonKeyForCondition(condition)))
        {
            string conditionValue = triggerJson[GetJsonKeyForCondition(condition)].ToString();

            if (condition == SpecialOfferTrigger.ConditionType.ExpLevelReached)
            {
                long valueLong;
                if (long.TryParse(conditionValue, out valueLong) && !offerTrigger.Conditions.ContainsKey(condition))
                {
                    offerTrigger.Conditions.Add(condition, valueLong);
                }
            }
            else
            {
                int value;
                if (int.TryParse(conditionValue, out value) && !offerTrigger.Conditions.ContainsKey(condition))
                {
                    offerTrigger.Conditions.Add(condition, value);
                }
            }
        }
    }

    /// <summary>
    /// Conditions with no case here, such as EnteredMastersLeague or FinishedAllSPBooks, get
    /// string.Empty.
    /// </summary>
    private string GetJsonKeyForCondition(SpecialOfferTrigger.ConditionType condition)
    {
        string jsonKeyForCondition = string.Empty;

        switch (condition)
        {
            case SpecialOfferTrigger.ConditionType.ExpLevelReached:
            {
                jsonKeyForCondition = JsonKeyExpLevel;
                break;
            }
            case SpecialOfferTrigger.ConditionType.XMultiGamesLosingStreak:
            {
                jsonKeyForCondition = JsonKeyGamesLostStreak;
                break;
            }
            case SpecialOfferTrigger.ConditionType.XPercentMultiGamesLost:
            {
                jsonKeyForCondition = JsonKeyPercentLost;
                break;
            }
            case SpecialOfferTrigger.ConditionType.XPercentMultiGamesConsidered:
            {
                jsonKeyForCondition = JsonKeyPercentLostGames;
                break;
            }
        }

        return jsonKeyForCondition;
    }
}
