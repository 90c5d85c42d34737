/*
 * Holds one cycle of daily-quest reward tiers keyed by the points needed to reach them, plus a
 * copy of the tiers sorted by points in OrderedTiers. AddRewardTier gives each new tier its rank
 * and rebuilds the sorted list. Adding straight to the public dictionary would leave OrderedTiers
 * and Index stale. CreateRandomRewardCycle builds test cycles from generated tiers.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Sfs2X.Util;


public class DailyQuestRewardsCycle
{
    public int Index;
    public int Id;
    public bool IsRotable;
    public double DurationInMs;
    /// <summary>
    /// Keyed by tier Points, so two tiers with the same points cannot coexist.
    /// </summary>
    public Dictionary<int, DailyQuestRewardsTier> RewardTiers;
    public List<DailyQuestRewardsTier> OrderedTiers;

    //--------------------------------------------------------------------------
    public DailyQuestRewardsCycle(bool isRotable, double durationMs)
    {
        IsRotable = isRotable;
        DurationInMs = durationMs;
        RewardTiers = new Dictionary<int, DailyQuestRewardsTier>();
        OrderedTiers = new List<DailyQuestRewardsTier>();
    }

    //--------------------------------------------------------------------------
    public override string ToString()
    {
        string tiersStr = "|";
        // Follows the dictionary's key order, not sorted point order.
        foreach (int key in RewardTiers.Keys)
        {
            tiersStr += RewardTiers[key].ToString() + "|";
        }
        string result = String.Format(
            "[Id:{0}, isRotable:{1}, duration:{2}, tiers:{3}]",
            Id,
            IsRotable,
            DurationInMs,
            tiersStr);
        return result;
    }

    //--------------------------------------------------------------------------
    public void AddRewardTier(DailyQuestRewardsTier rewardsTier)
    {
        // A tier with the same Points replaces the earlier one. Index is the rank at insert time:
        // with tiers at 1 and 21, adding 11 gives it index 1, while tiers already present keep the
        // Index they got when added.
        RewardTiers[rewardsTier.Points] = rewardsTier;

        List<int> orderedKeys = new List<int>(RewardTiers.Keys);
        orderedKeys.Sort();

        rewardsTier.Index = orderedKeys.IndexOf(rewardsTier.Points);
        UpdateOrderedTierList();
    }

    //--------------------------------------------------------------------------
    public DailyQuestRewardsTier GetRewardTierAtIndex(int index)
    {
        List<int> orderedKeys = new List<int>(RewardTiers.Keys);
        orderedKeys.Sort();
        // The index is a rank in ascending points; an index at or past the count returns null.
        if (index < orderedKeys.Count)
        {
            return RewardTiers[orderedKeys[index]];
        }
        return null;
    }

    //--------------------------------------------------------------------------
    public DailyQuestRewardsCycle Clone()
    {
        DailyQuestRewardsCycle cycle = new DailyQuestRewardsCycle(IsRotable, DurationInMs);
        cycle.Index = Index;
        cycle.Id = Id;
        foreach (DailyQuestRewardsTier rewardsTier in RewardTiers.Values)
        {
            // Re-adding through AddRewardTier rebuilds OrderedTiers and recomputes each clone's
            // Index in the order the dictionary yields the tiers.
            cycle.AddRewardTier(rewardsTier.Clone());
        }
        return cycle;
    }

    //--------------------------------------------------------------------------
    private void UpdateOrderedTierList()
    {
        OrderedTiers.Clear();
        List<int> orderedKeys = new List<int>(RewardTiers.Keys);
        orderedKeys.Sort();
        for (int n = 0; n < orderedKeys.Count; ++n)
        {
            OrderedTiers.Add(RewardTiers[orderedKeys[n]]);
        }
    }

    //--------------------------------------------------------------------------
    // HELPER
    private static int randomCycleId = 1;
    public static DailyQuestRewardsCycle CreateRandomRewardCycle(
        int rewardsCount,
        bool isRotable = false,
        double durationMs = 2592000000.0)
    {
        DailyQuestRewardsCycle cycle = new DailyQuestRewardsCycle(isRotable, durationMs);
        // A static counter shared by all calls, so generated ids run 1, 2, 3 and so on.
        cycle.Id = randomCycleId++;
        Dictionary<int, DailyQuestRewardsTier> rewards = new Dictionary<int, DailyQuestRewardsTier>();

        for (int n = 0; n < rewardsCount; ++n)
        {
            // Tier n needs n*10+1 points (1, 11, 21, ...), so tiers arrive in ascending order and
            // each gets Index n.
            DailyQuestRewardsTier rewardTier = DailyQuestRewardsTier.CreateRandomTier(n, n * 10 + 1);
            cycle.AddRewardTier(rewardTier);
        }

        return cycle;
    }
}
