/*
 * Copies daily task tuning values from the Swrve user resource "balance.daily_task" into the
 * game's daily quest collections. process looks the resource up in the SDK's ResourceManager,
 * walks its attribute names, and parses the value of each recognised name as a non-negative
 * integer. Orders attributes set Points and currency attributes set CurrencyValue on the
 * DailyQuestCollection of the Hard, Easy or Normal quest group. Unrecognised attributes, and
 * values that fail to parse or are negative, leave the collections unchanged.
 */
using System;

public class DailyTaskResource
{
    /// <summary>
    /// Key of the user resource looked up in the ResourceManager's UserResources dictionary; it is
    /// public so other code can refer to the same resource.
    /// </summary>
    public const string DAILY_TASK_RESOURCE_UID = "balance.daily_task";
    /// <summary>
    /// Attribute names for the points of each difficulty; each is a case label in process, so an
    /// attribute must match it exactly, case included.
    /// </summary>
    private const string DAILY_TASK_RESOURCE_ORDERS_HARD = "orders_hard";
    private const string DAILY_TASK_RESOURCE_ORDERS_EASY = "orders_easy";
    private const string DAILY_TASK_RESOURCE_ORDERS_NORMAL = "orders_normal";
    /// <summary>
    /// Attribute names for the currency value of each difficulty; they target the same three
    /// collections as the orders attributes but write CurrencyValue instead of Points.
    /// </summary>
    private const string DAILY_TASK_RESOURCE_CURRENCY_HARD = "currency_hard";
    private const string DAILY_TASK_RESOURCE_CURRENCY_EASY = "currency_easy";
    private const string DAILY_TASK_RESOURCE_CURRENCY_NORAMAL = "currency_normal";

    /// <summary>
    /// Static and stateless, so it can be called again whenever the user resources change; each
    /// call overwrites only the properties whose attributes are present with valid values.
    /// </summary>
    public static void process()
    {
        // Each link of the chain is checked before the next one is used, so the method does
        // nothing if the resource manager, its resource dictionary or the daily task entry is
        // missing.
        if (SwrveComponent.Instance.SDK.ResourceManager != null
            && SwrveComponent.Instance.SDK.ResourceManager.UserResources != null
            && SwrveComponent.Instance.SDK.ResourceManager.UserResources.ContainsKey(DAILY_TASK_RESOURCE_UID))
        {
            Swrve.ResourceManager.SwrveResource def
                = SwrveComponent.Instance.SDK.ResourceManager.UserResources[DAILY_TASK_RESOURCE_UID];
            // Attributes are handled one at a time in the dictionary's order; each recognised name
            // writes its own property, so the order does not change the outcome.
            foreach (string attribute in def.Attributes.Keys)
            {
                // -1 marks that no valid value has been read; each case overwrites it from the
                // attribute before using it.
                int parseRes = -1;
                switch (attribute)
                {
                    case DAILY_TASK_RESOURCE_ORDERS_HARD:
                        try
                        {
                            // Int32.Parse throws on non-numeric text such as the "error" default
                            // passed to GetAttribute, on null, and on values beyond the int range.
                            // For example, "15" parses to 15, while "abc" or "3000000000" throw.
                            parseRes = Int32.Parse(def.GetAttribute<string>(attribute, "error"));
                        }
                        catch (Exception)
                        {
                            // This break leaves the switch, not the foreach, so a bad value skips
                            // only this attribute and the loop moves on to the next one.
                            break;
                        }
                        // Zero is accepted; a negative number such as "-3" parses fine but is
                        // rejected here, leaving the previous Points value in place.
                        if (parseRes < 0)
                        {
                            break;
                        }
                        // The as cast yields null when the group has no collection or its
                        // collection is not a DailyQuestCollection, and the null check below then
                        // skips the write.
                        DailyQuestCollection dailyQuestCollectionHard = QuestInterface.GetQuestCollectionForQuestGroup(QuestGroup.DailyQuestHard, null) as DailyQuestCollection;
                        if (dailyQuestCollectionHard != null)
                        {
                            // Example: orders_hard = "20" sets Points of the DailyQuestHard
                            // collection to 20.
                            dailyQuestCollectionHard.Points = parseRes;
                        }
                        parseRes = -1;
                        break;
                    case DAILY_TASK_RESOURCE_ORDERS_EASY:
                        try
                        {
                            parseRes = Int32.Parse(def.GetAttribute<string>(attribute, "error"));
                        }
                        catch (Exception)
                        {
                            break;
                        }
                        if (parseRes < 0)
                        {
                            break;
                        }
                        DailyQuestCollection dailyQuestCollectionEasy = QuestInterface.GetQuestCollectionForQuestGroup(QuestGroup.DailyQuestEasy, null) as DailyQuestCollection;
                        if (dailyQuestCollectionEasy != null)
                        {
                            dailyQuestCollectionEasy.Points = parseRes;
                        }
                        parseRes = -1;
                        break;
                    case DAILY_TASK_RESOURCE_ORDERS_NORMAL:
                        try
                        {
                            parseRes = Int32.Parse(def.GetAttribute<string>(attribute, "error"));
                        }
                        catch (Exception)
                        {
                            break;
                        }
                        if (parseRes < 0)
                        {
                            break;
                        }
                        DailyQuestCollection dailyQuestCollectionNormal = QuestInterface.GetQuestCollectionForQuestGroup(QuestGroup.DailyQuestNormal, null) as DailyQuestCollection;
                        if (dailyQuestCollectionNormal != null)
                        {
                            dailyQuestCollectionNormal.Points = parseRes;
                        }
                        parseRes = -1;
                        break;
                    // The currency cases mirror the orders cases step for step; only the property
                    // written differs.
                    case DAILY_TASK_RESOURCE_CURRENCY_HARD:
                        try
                        {
                            parseRes = Int32.Parse(def.GetAttribute<string>(attribute, "error"));
                        }
                        catch (Exception)
                        {
                            break;
                        }
                        if (parseRes < 0)
                        {
                            break;
                        }
                        // This is the same DailyQuestHard collection as in the orders_hard case,
                        // so the two attributes together configure one collection.
                        DailyQuestCollection dailyQuestCollectionCurrencyHard = QuestInterface.GetQuestCollectionForQuestGroup(QuestGroup.DailyQuestHard, null) as DailyQuestCollection;
                        if (dailyQuestCollectionCurrencyHard != null)
                        {
                            dailyQuestCollectionCurrencyHard.CurrencyValue = parseRes;
                        }
                        parseRes = -1;
                        break;
                    case DAILY_TASK_RESOURCE_CURRENCY_EASY:
                        try
                        {
                            parseRes = Int32.Parse(def.GetAttribute<string>(attribute, "error"));
                        }
                        catch (Exception)
                        {
                            break;
                        }
                        if (parseRes < 0)
                        {
                            break;
                        }
                        DailyQuestCollection dailyQuestCollectionCurrencyEasy = QuestInterface.GetQuestCollectionForQuestGroup(QuestGroup.DailyQuestEasy, null) as DailyQuestCollection;
                        if (dailyQuestCollectionCurrencyEasy != null)
                        {
                            dailyQuestCollectionCurrencyEasy.CurrencyValue = parseRes;
                        }
                        parseRes = -1;
                        break;
                    case DAILY_TASK_RESOURCE_CURRENCY_NORAMAL:
                        try
                        {
                            parseRes = Int32.Parse(def.GetAttribute<string>(attribute, "error"));
                        }
                        catch (Exception)
                        {
                            break;
                        }
                        if (parseRes < 0)
                        {
                            break;
                        }
                        DailyQuestCollection dailyQuestCollectionCurrencyNormal = QuestInterface.GetQuestCollectionForQuestGroup(QuestGroup.DailyQuestNormal, null) as DailyQuestCollection;
                        if (dailyQuestCollectionCurrencyNormal != null)
                        {
                            // Example: currency_normal = "50" sets CurrencyValue of the
                            // DailyQuestNormal collection to 50, while "-1" or "50.5" would leave
                            // it as it was.
                            dailyQuestCollectionCurrencyNormal.CurrencyValue = parseRes;
                        }
                        parseRes = -1;
                        break;
                }
            }
        }
    }
    
}
