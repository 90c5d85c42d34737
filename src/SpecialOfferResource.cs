/*
 * Overrides local special offers with remote resources named "special_offer." plus the offer id.
 * ProcessSpecialOffers walks the locally known offers and passes each one that has a matching
 * resource to ProcessSpecialOffer, so remote resources with no local offer are ignored.
 * ProcessSpecialOffer changes the offer's purchase id, reward list and duration in place as it
 * meets those keys. It collects the trigger keys into a fresh condition dictionary, which replaces
 * the offer's trigger conditions only when at least one condition was read. Unparsable or negative
 * values are skipped key by key.
 */
using UnityEngine;
using Swrve.ResourceManager;
using System.Collections.Generic;

public class SpecialOfferResource
{
	public const string SPECIAL_OFFER_UID_PREFIX = "special_offer.";
	private const string SPECIAL_OFFER_SKU = "sku";
	private const string SPECIAL_OFFER_REWARD_IDS = "rewards_id";
	private const string SPECIAL_OFFER_TIME = "time";
	private const string SPECIAL_OFFER_EXP_LEVEL = "player_level";
	private const string SPECIAL_OFFER_LOST_FIGHTS_INT = "lost_fights_int";
	private const string SPECIAL_OFFER_LOST_FIGHTS_PERCENT = "lost_fights_pct";
	private const string SPECIAL_OFFER_ENTERED_MASTERS = "masters";
	private const string SPECIAL_OFFER_ALL_SP_BOOKS_FINISHED = "sp_finished";

	public static void ProcessSpecialOffers()
	{
		if (SwrveComponent.Instance.SDK.ResourceManager != null && SwrveComponent.Instance.SDK.ResourceManager.UserResources != null)
		{
			List<SpecialOfferData> all_special_offers = SpecialOfferInterface.GetAllSpecialOffers();

			for(int i = 0; i < all_special_offers.Count; i++)
			{
				string specialOfferID = SPECIAL_OFFER_UID_PREFIX + all_special_offers[i].Id;

				if(SwrveComponent.Instance.SDK.ResourceManager.UserResources.ContainsKey(specialOfferID))
				{
					SwrveResource swrveResource = SwrveComponent.Instance.SDK.ResourceManager.UserResources[specialOfferID];
					
					ProcessSpecialOffer(swrveResource, all_special_offers[i]);
				}
			}
		}
	}

	public static void ProcessSpecialOffer(SwrveResource resource, SpecialOfferData specialOfferData)
	{
		if(resource == null)
		{
			return;
		}

		// Built anew for each call; every attribute key maps to at most one condition type, so the
		// Add calls below never meet a repeated key.
		Dictionary<SpecialOfferTrigger.ConditionType, object> conditions = new Dictionary<SpecialOfferTrigger.ConditionType, object>();

		foreach (string key in resource.Attributes.Keys)
		{
			int value = -1;

			if(key.Equals(SPECIAL_OFFER_SKU))
			{
				string InAppID = string.Empty;
				try
				{
					//Check result string from swrve
					InAppID = resource.GetAttribute<string>(key, "error");
				}
				catch(System.Exception)
				{
					continue;
				}
				// InAppId is replaced only when the remote text differs from
				// SwrveTextProcessor.DEFAULT_TEXT_ID, and the read below uses the current InAppId
				// as its default.
				if(InAppID != SwrveTextProcessor.DEFAULT_TEXT_ID)
				{
					specialOfferData.InAppId = resource.GetAttribute<string>(key, specialOfferData.InAppId);
				}
				value = -1;
			}
			else if(key.Equals(SPECIAL_OFFER_REWARD_IDS))
			{
				try
				{
					string reward_id_string;
					//Check result string from swrve
					reward_id_string = resource.GetAttribute<string>(key, "-1");

					// -1 means no override and leaves the reward list as it is.
					if(reward_id_string == "-1")
					{
						continue;
					}

					// Splits on commas and drops empty pieces: "3,,7,-2" clears the list and then
					// adds 3 and 7, skipping the negative id. A non-numeric piece skips the key
					// through the catch and leaves the reward list as it is.
					string[] reawrds = resource.Attributes[key].Split(new string[]{","}, System.StringSplitOptions.RemoveEmptyEntries);
					if(reawrds.Length > 0)
					{
						List<int> parsedIds = new List<int>();

						for(int i = 0; i < reawrds.Length; i++)
						{
							value = int.Parse(reawrds[i]);

							if(value >= 0)
							{
								parsedIds.Add(value);
							}
						}

						specialOfferData.AwardIds.Clear();
						specialOfferData.AwardIds.AddRange(parsedIds);
					}
				}
				catch(System.Exception)
				{
					continue;
				}
			}
			else if(key.Equals(SPECIAL_OFFER_TIME))
			{
				try
				{
					//Check result string from swrve
					value = int.Parse(resource.GetAttribute<string>(key, "error"));             
				}
				catch(System.Exception)
				{
					continue;
				}
				if(value < 0)
				{	
					continue;
				}
				// The value is in minutes, so 90 gives a duration of 1 hour 30 minutes; 0 is
				// accepted.
				specialOfferData.Duration = System.TimeSpan.FromMinutes(value);
				value = -1;
			}	
			else if(key.Equals(SPECIAL_OFFER_EXP_LEVEL))
			{
				try
				{
					//Check result string from swrve
					value = int.Parse(resource.GetAttribute<string>(key, "error"));             
				}
				catch(System.Exception)
				{
					continue;
				}
				if (value < 0)
				{
					continue;
				}

				// Stored as a long, unlike the other numeric conditions, which are stored as ints.
				conditions.Add(SpecialOfferTrigger.ConditionType.ExpLevelReached, (long)value);
				value = -1;			
			}
			else if(key.Equals(SPECIAL_OFFER_LOST_FIGHTS_INT) && !resource.Attributes.ContainsKey(SPECIAL_OFFER_LOST_FIGHTS_PERCENT))
			{
				try
				{
					//Check result string from swrve
					value = int.Parse(resource.GetAttribute<string>(key, "error"));             
				}
				catch(System.Exception)
				{
					continue;
				}
				if (value < 0)
				{
					continue;
				}
				
				// Without lost_fights_pct, lost_fights_int is read as the length of a losing
				// streak.
				conditions.Add(SpecialOfferTrigger.ConditionType.XMultiGamesLosingStreak, value);
				value = -1;			
			}
			else if(key.Equals(SPECIAL_OFFER_LOST_FIGHTS_INT) && resource.Attributes.ContainsKey(SPECIAL_OFFER_LOST_FIGHTS_PERCENT))
			{
				try
				{
					//Check result string from swrve
					value = int.Parse(resource.GetAttribute<string>(key, "error"));             
				}
				catch(System.Exception)
				{
					continue;
				}
				if (value < 0)
				{
					continue;
				}
				
				// With lost_fights_pct present, the same key is stored as
				// XPercentMultiGamesConsidered instead, paired with XPercentMultiGamesLost read
				// from lost_fights_pct below.
				conditions.Add(SpecialOfferTrigger.ConditionType.XPercentMultiGamesConsidered, value);
				value = -1;			
			}
			else if(key.Equals(SPECIAL_OFFER_LOST_FIGHTS_PERCENT))
			{
				try
				{
					//Check result string from swrve
					value = int.Parse(resource.GetAttribute<string>(key, "error"));             
				}
				catch(System.Exception)
				{
					continue;
				}
				if (value < 0)
				{
					continue;
				}
				
				conditions.Add(SpecialOfferTrigger.ConditionType.XPercentMultiGamesLost, value);
				value = -1;			
			}
			else if(key.Equals(SPECIAL_OFFER_ENTERED_MASTERS))
			{
				try
				{
					//Check result string from swrve
					value = int.Parse(resource.GetAttribute<string>(key, "error"));             
				}
				catch(System.Exception)
				{
					continue;
				}
				if (value < 0)
				{
					continue;
				}

				// Only 1 adds the flag; 0 or any other non-negative value adds no condition.
				if (value == 1)
				{
					conditions.Add(SpecialOfferTrigger.ConditionType.EnteredMastersLeague, true);
				}
				value = -1;
			}
			else if(key.Equals(SPECIAL_OFFER_ALL_SP_BOOKS_FINISHED))
			{
				try
				{
					//Check result string from swrve
					value = int.Parse(resource.GetAttribute<string>(key, "error"));             
				}
				catch(System.Exception)
				{
					continue;
				}
				if (value < 0)
				{
					continue;
				}

				if (value == 1)
				{
					conditions.Add(SpecialOfferTrigger.ConditionType.FinishedAllSPBooks, true);
				}
				value = -1;
			}
		}

		// When no condition was read, the offer keeps its existing trigger conditions.
		if(conditions.Count > 0)
		{
			specialOfferData.Trigger.Conditions = conditions;
		}
	}
}
