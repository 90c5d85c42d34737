/*
 * Copies starter-offer settings from a parsed JSON dictionary into UserStarterOffer's static
 * fields: the store id, two notification times, the offer duration and the list of reward ids.
 * Parse only forwards to ParseJSONOffer.
 */
using System.Collections.Generic;

public class StarterOfferConfigurationParser
{
	string durationKey = "duration";
	string notif1TimeKey = "notif1Time";
	string notif2Timeey = "notif2Time";
	string storeIdKey = "storeId";
	string rewardsKey = "rewards";

	public void Parse(Dictionary<string,object> starterOfferData)
	{
			//JSON parsing

			ParseJSONOffer(starterOfferData);
	}


	public void ParseJSONOffer(Dictionary<string,object> starterOfferData)
	{

		
		// Every key must be present, since the dictionary indexer throws on a missing key; numeric
		// values go through ToString and then float.Parse.
		UserStarterOffer.IAP_STARTER_OFFFER = starterOfferData[storeIdKey].ToString();

		UserStarterOffer.FIRST_PUSH_TIME_BEFORE_FINISH_HOURS = float.Parse (starterOfferData[notif1TimeKey].ToString());
		UserStarterOffer.SECOND_PUSH_TIME_BEFORE_FINISH_HOURS = float.Parse (starterOfferData[notif2Timeey].ToString());

		UserStarterOffer.OFFER_TIME_HOURS = float.Parse (starterOfferData[durationKey].ToString());


		// The reward list is cleared before it is refilled, so a second parse replaces the ids
		// rather than appending to them; each entry is parsed as an int.
		List<object> rewards = (List<object>)starterOfferData[rewardsKey];

		UserStarterOffer.REWARDS_TO_PURHASE_IDS.Clear ();

		for (int i=0;i <rewards.Count;i++)
		{
			UserStarterOffer.REWARDS_TO_PURHASE_IDS.Add(int.Parse( rewards[i].ToString()));
		}
	}
}
