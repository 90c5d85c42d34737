/*
 * Builds a DailyTaskCycle message for the CardBalance stream from a cycle id, the player's points
 * and the milestone those points reach.
 */
using SimpleJSON;


public class DailyTaskMessageHelperForKinesis
{
	public DailyTaskMessageHelperForKinesis ()
	{
	}

	public static JSONNode prepareMessage(int cycle_id, int points){
		JSONClass data = new JSONClass ();
		
		data ["cycle_id"] = new JSONData (cycle_id);
		data ["points"] = new JSONData (points);
		data ["milestone"] = new JSONData (getMilestoneFromCycle(cycle_id, points));

		data.Merge (StandardUserInfoForKinesisMessage.prepareUserInfo ());
		
		return BasicKinesisMessage.getBasicMessageStruct (BasicKinesisMessage.KinesisStreamTypes.CardBalance, 
		                                                  BasicKinesisMessage.KinesisMessageTypes.DailyTaskCycle, 
		                                                  data);
	}

	/// <summary>
	/// Counts tiers in OrderedTiers order until it meets the first tier whose Points exceed the
	/// given points. With tiers at 10, 20 and 30 and 25 points, the result is 2. Reaching every
	/// tier returns the tier count.
	/// </summary>
	private static int getMilestoneFromCycle(int cycle_id, int points){
		DailyQuestRewardsCycle cycle = DailyQuestInterface.GetDailyQuestRewardsCycleById(cycle_id);
		int i = 0;
		foreach (DailyQuestRewardsTier tier in cycle.OrderedTiers) {
			if (tier.Points > points)
				return i;
			i++;	
		}
		return i;
	}


}
