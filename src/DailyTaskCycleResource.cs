/*
 * Loads reward ids for numbered daily reward cycles from remote resources. process scans user
 * resources whose id starts with "cycle." and parses the rest as a cycle number. It then hands the
 * resource and its existing cycle to _process, which replaces the award ids of the tiers named by
 * "rewards_N" attributes. Cycles and tiers that don't already exist are ignored.
 */
using System;
using Swrve.ResourceManager;
using UnityEngine;

public class DailyTaskCycleResource
{
    public const string DAILY_TASK_CYCLE_RESOURCE_UID_PREFIX = "cycle.";
    private const string DAILY_TASK_CYCLE_AWARDS_PREFIX = "rewards_";

    public static void process()
    {
        if (SwrveComponent.Instance.SDK.ResourceManager != null &&
            SwrveComponent.Instance.SDK.ResourceManager.UserResources != null)
        {
            foreach (string resource_key in SwrveComponent.Instance.SDK.ResourceManager.UserResources.Keys)
            {
                // For "cycle.3" the remainder is "3", so cycle 3 is looked up; "cycle.x" fails to
                // parse and is logged and skipped.
                if (resource_key.StartsWith(DAILY_TASK_CYCLE_RESOURCE_UID_PREFIX))
                {
                    string cycleIdRemainder = resource_key.Substring(DAILY_TASK_CYCLE_RESOURCE_UID_PREFIX.Length);
                    int cycleId;

                    try
                    {
                        cycleId = Int32.Parse(cycleIdRemainder);
                    }
                    catch(Exception ex)
                    {
                        TDebug.LogError("error in swrve daily cycle processing id " + ex.Message);
                        continue;
                    }

                    DailyQuestRewardsCycle cycle = DailyQuestInterface.GetDailyQuestRewardsCycleById(cycleId);

                    if (cycle != null)
                    {
                        _process(cycle, SwrveComponent.Instance.SDK.ResourceManager.GetResource(resource_key));
                    }
                }
            }
        }
    }

    private static void _process(DailyQuestRewardsCycle cycle, SwrveResource resource)
    {
        foreach (string resource_attribute_key in resource.Attributes.Keys)
        {
            int index = -1;

            if (resource_attribute_key.StartsWith(DAILY_TASK_CYCLE_AWARDS_PREFIX))
            {
                try
                {

                    // "rewards_2" gives tier index 2. A suffix that is not a number throws, and
                    // the outer catch skips that attribute.
                    index = Int32.Parse(resource_attribute_key.Substring(DAILY_TASK_CYCLE_AWARDS_PREFIX.Length));

                    if (index < 0)
                    {
                        continue;
                    }

                    DailyQuestRewardsTier tier = cycle.GetRewardTierAtIndex(index);

                    if (tier == null)
                    {
                        continue;
                    }

                    // "101,,102" yields two ids because empty entries are removed, and Int32.Parse
                    // tolerates spaces, so "101, 102" also works.
                    string[] rewardarray = resource.Attributes[resource_attribute_key].Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);

                    // Only one to three ids are accepted. The check runs before clearing, so a
                    // value with four ids leaves the tier's existing ids in place.
                    if (rewardarray.Length <= 0 || rewardarray.Length > 3)
                    {
                        continue;
                    }

                    // If any id is not numeric, the throw reaches the catch before clearing and
                    // leaves the tier's existing ids in place.
                    int[] parsedIds = new int[rewardarray.Length];
                    for (int i = 0; i < rewardarray.Length; ++i)
                    {
                        parsedIds[i] = Int32.Parse(rewardarray[i]);
                    }

                    tier.AwardIds.Clear();
                 
                    for (int i = 0; i < rewardarray.Length && i < rewardarray.Length; ++i)
                    {
                        index = parsedIds[i];

                        // A negative id is dropped on its own while the rest are kept, so "-1,7"
                        // stores only 7.
                        if (index < 0)
                        {
                            continue;
                        }

                        tier.AwardIds.Add(index);
                    }
                }
                catch (Exception)
                {
                    continue;
                }
            }
        }
    }
}
