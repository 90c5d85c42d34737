/*
 * Copies six remotely configured integers from the daily task resource into the easy, normal and
 * hard daily quest collections. The three order values become each collection's Points, and the
 * three currency values become its CurrencyValue. process reads the resource once and walks its
 * attribute keys. It sends each known key through the same steps: parse, reject negatives, look up
 * the collection, assign. Unknown keys are ignored, and each key is handled on its own, so one bad
 * value leaves the others applied.
 */
using UnityEngine;
using System;
using Swrve;
using Swrve.ResourceManager;

/// <summary>
/// Holds the resource id and the attribute keys that process matches against the remote
/// configuration.
/// </summary>
public class DailyTaskResource 
{
    public const string DAILY_TASK_RESOURCE_UID = "balance.daily_task";

    private const string DAILY_TASK_RESOURCE_ORDERS_HARD = "orders_hard";
    private const string DAILY_TASK_RESOURCE_ORDERS_EASY = "orders_easy";
    private const string DAILY_TASK_RESOURCE_ORDERS_NORMAL = "orders_normal";

	private const string DAILY_TASK_RESOURCE_CURRENCY_HARD = "currency_hard";
	private const string DAILY_TASK_RESOURCE_CURRENCY_EASY = "currency_easy";
	private const string DAILY_TASK_RESOURCE_CURRENCY_NORAMAL = "currency_normal";

    /// <summary>
    /// Each recognised value is written as soon as it is parsed, so a second call overwrites it
    /// with the current remote value. Fields whose key is absent keep whatever the collections
    /// already held.
    /// </summary>
    public static void process()
    {
        // Each check guards the next one. Without the ContainsKey test, the indexer on the
        // following line would throw for a missing id.
        if (SwrveComponent.Instance.SDK.ResourceManager != null
            && SwrveComponent.Instance.SDK.ResourceManager.UserResources != null
            && SwrveComponent.Instance.SDK.ResourceManager.UserResources.ContainsKey(DAILY_TASK_RESOURCE_UID))
        {
            SwrveResource urlResource = SwrveComponent.Instance.SDK.ResourceManager.UserResources[DAILY_TASK_RESOURCE_UID];

            foreach (string key in urlResource.Attributes.Keys)
            {
                // Reinitialised for every key, so a value from an earlier attribute can never
                // carry into the next case.
                int currencyValue = -1;

                // Keys match exactly and case-sensitively, and any other attribute passes through
                // the switch untouched.
                switch (key)
                {
                    case DAILY_TASK_RESOURCE_ORDERS_HARD:

                        try
                        {
                            // Int32.Parse accepts surrounding whitespace and a sign, so " 25 "
                            // gives 25, and "-3" parses but is rejected below. Text such as "2.5",
                            // an empty value, a number beyond the int range, or the "error"
                            // fallback throws instead.
                            currencyValue = Int32.Parse(urlResource.GetAttribute<string>(key, "error"));
                        }
                        catch (Exception)
                        {
                                // Inside a switch case, break leaves the whole switch, so an
                                // unparsable value skips this key and the loop moves on to the
                                // next attribute.
                                break;
                        }

                        // Zero is accepted and stored; only negative values are skipped.
                        if (currencyValue < 0)
                        {
                            break;
                        }

                        // The as cast yields null when the group's collection is absent or is not
                        // a DailyQuestCollection, and the value is then dropped without a log.
                        DailyQuestCollection dailyQuestHard = QuestInterface.GetQuestCollectionForQuestGroup(QuestGroup.DailyQuestHard, null) as DailyQuestCollection;

                        if (dailyQuestHard != null)
                        {
                            dailyQuestHard.Points = currencyValue;
                        }

                        currencyValue = -1;
                        break;

                    case DAILY_TASK_RESOURCE_ORDERS_EASY:

                        try
                        {
                            currencyValue = Int32.Parse(urlResource.GetAttribute<string>(key, "error"));
                        }
                        catch (Exception)
                        {
                                break;
                        }

                        if (currencyValue < 0)
                        {
                            break;
                        }

                        DailyQuestCollection dailyQuestEasy = QuestInterface.GetQuestCollectionForQuestGroup(QuestGroup.DailyQuestEasy, null) as DailyQuestCollection;

                        if (dailyQuestEasy != null)
                        {
                            dailyQuestEasy.Points = currencyValue;
                        }

                        currencyValue = -1;
                        break;

                    case DAILY_TASK_RESOURCE_ORDERS_NORMAL:

                        try
                        {
                            currencyValue = Int32.Parse(urlResource.GetAttribute<string>(key, "error"));
                        }
                        catch (Exception)
                        {
                                break;
                        }

                        if (currencyValue < 0)
                        {
                            break;
                        }

                        DailyQuestCollection dailyQuestNormal = QuestInterface.GetQuestCollectionForQuestGroup(QuestGroup.DailyQuestNormal, null) as DailyQuestCollection;

                        if (dailyQuestNormal != null)
                        {
                            dailyQuestNormal.Points = currencyValue;
                        }

                        currencyValue = -1;
                        break;

                    // The currency cases repeat the order cases step for step, but they write
                    // CurrencyValue instead of Points for the same three quest groups.
                    case DAILY_TASK_RESOURCE_CURRENCY_HARD:

                        try
                        {
                            currencyValue = Int32.Parse(urlResource.GetAttribute<string>(key, "error"));
                        }
                        catch (Exception)
                        {
                            break;
                        }

                        if (currencyValue < 0)
                        {
                            break;
                        }

                        DailyQuestCollection dailyCurrencyQuestHard = QuestInterface.GetQuestCollectionForQuestGroup(QuestGroup.DailyQuestHard, null) as DailyQuestCollection;

                        if (dailyCurrencyQuestHard != null)
                        {
                            dailyCurrencyQuestHard.CurrencyValue = currencyValue;
                        }

                        currencyValue = -1;
                        break;

                    case DAILY_TASK_RESOURCE_CURRENCY_EASY:

                        
                        try
                        {
                            currencyValue = Int32.Parse(urlResource.GetAttribute<string>(key, "error"));
                        }
                        catch (Exception)
                        {
                                break;
                        }

                        if (currencyValue < 0)
                        {
                            break;
                        }

                        DailyQuestCollection dailyCurrencyEasyHard = QuestInterface.GetQuestCollectionForQuestGroup(QuestGroup.DailyQuestEasy, null) as DailyQuestCollection;

                        if (dailyCurrencyEasyHard != null)
                        {
                            dailyCurrencyEasyHard.CurrencyValue = currencyValue;
                        }

                        currencyValue = -1;
                        break;

                    case DAILY_TASK_RESOURCE_CURRENCY_NORAMAL:

                        try
                        {
                            currencyValue = Int32.Parse(urlResource.GetAttribute<string>(key, "error"));
                        }
                        catch (Exception)
                        {
                                break;
                        }

                        if (currencyValue < 0)
                        {
                            break;
                        }

                        DailyQuestCollection dailyCurrencyQuestNormal = QuestInterface.GetQuestCollectionForQuestGroup(QuestGroup.DailyQuestNormal, null) as DailyQuestCollection;

                        if (dailyCurrencyQuestNormal != null)
                        {
                            dailyCurrencyQuestNormal.CurrencyValue = currencyValue;
                        }

                        currencyValue = -1;
                        break;
                }
            }

            
        }
        else
        {
            // Logged only when the manager, its dictionary or the resource id is missing.
            // Malformed or negative individual values are skipped silently.
            DQDebug.LogMessage("Dailyquestmanager - fetching orders - no resource for daily task orders");
        }

    }
}
