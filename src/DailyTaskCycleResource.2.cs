using UnityEngine;
using System;

public class DailyTaskCycleResource
{
	/// <summary>
	/// Keys such as "cycle.12" select rewards cycle 12, so the text after this prefix must parse as
	/// an int.
	/// </summary>
	public const string DAILY_TASK_CYCLE_RESOURCE_UID_PREFIX = "cycle.";
	
	private const string DAILY_TASK_CYCLE_AWARDS_PREFIX = "rewards_";

	/// <summary>
	/// Walks every Swrve user resource and hands each one whose key names a known rewards cycle to
	/// _process; with no resource manager or no user resources, nothing happens.
	/// </summary>
	public static void process()
	{
		if (SwrveComponent.Instance.SDK.ResourceManager != null)
		{
			if (SwrveComponent.Instance.SDK.ResourceManager.UserResources != null)
			{
				foreach (string resource_key in SwrveComponent.Instance.SDK.ResourceManager.UserResources.Keys)
				{
					if (resource_key.StartsWith(DAILY_TASK_CYCLE_RESOURCE_UID_PREFIX))
					{
						// get daily quest rewards cycle id
						string cycle_id_string =  resource_key.Substring(DAILY_TASK_CYCLE_RESOURCE_UID_PREFIX.Length);
						int cycle_id;
						try
						{
							cycle_id = Int32.Parse(cycle_id_string);
						}
						catch (Exception e)
						{
							TDebug.LogError("error in swrve daily cycle processing id " + e.Message);
							// Keys with a non-numeric suffix are logged and skipped, so the other
							// cycles are still processed.
							continue;
						}

						DailyQuestRewardsCycle cycle = DailyQuestInterface.GetDailyQuestRewardsCycleById(cycle_id);
						if (cycle != null)
						{
							_process(cycle, SwrveComponent.Instance.SDK.ResourceManager.GetResource(resource_key));
						}
					}
				}
			}
		}

	}
	
	/// <summary>
	/// Each attribute "rewards_N" replaces the award ids of the cycle's tier at index N with a
	/// comma-separated list; for example, "rewards_2" = "5,,7" gives tier 2 the ids 5 and 7.
	/// </summary>
	private static void _process(DailyQuestRewardsCycle cycle, Swrve.ResourceManager.SwrveResource resource)
	{
		// reward ids
		foreach (string attribute in resource.Attributes.Keys)
		{
			int val = -1;
			if (attribute.StartsWith(DAILY_TASK_CYCLE_AWARDS_PREFIX))
			{
				try
				{
					int pos_index = Int32.Parse(attribute.Substring(DAILY_TASK_CYCLE_AWARDS_PREFIX.Length));
					if (pos_index < 0)
						continue;
					DailyQuestRewardsTier tier = cycle.GetRewardTierAtIndex(pos_index);
					if (tier == null)
						continue;
					string[] award_ids = resource.Attributes[attribute].Split(new string[1]{","}, StringSplitOptions.RemoveEmptyEntries);
					// A list with no ids or more than three ids leaves the tier unchanged.
					if (award_ids.Length <= 0 || award_ids.Length > 3)
						continue;
					
					// The ids are cleared before parsing, so a bad id part way through keeps the
					// ids before it and drops the rest; negative ids are skipped.
					tier.AwardIds.Clear();
					for (int i = 0; i < award_ids.Length && i < award_ids.Length; i++)
					{
						val = Int32.Parse(award_ids[i]);
						if (val >= 0)
						{
							tier.AwardIds.Add(val);
						}
					}
				}
				catch(Exception)
				{}
			}
		}
	}
	
}
