/*
 * Reads the "balance.starter_pack" user resource from the Swrve resource manager and copies its
 * values into the static settings of UserStarterOffer. processStarterPack walks every attribute of
 * that resource, while getIntAttribute reads one integer from the same resource. Both return
 * without changing anything when the manager, its resource table or the resource is absent.
 */
using UnityEngine;
using System;
using Swrve;
using Swrve.ResourceManager;

public class StarterPackResource
{
	
	public const string STARTER_PACK_RESOURCE_UID = "balance.starter_pack";
	private const string STARTER_PACK_SKU = "sku";
	private const string STARTER_PACK_REWARD_ID = "rewards_id";
	private const string STARTER_PACK_TIME = "time";
	public const string STARTER_PACK_INIT_LEVEL = "init_level";
	
	/// <summary>
	/// Each recognised attribute is handled on its own, so a bad value only skips that attribute
	/// and the loop goes on with the others.
	/// </summary>
	public static void processStarterPack()
	{
		if (SwrveComponent.Instance.SDK.ResourceManager != null 
		    && SwrveComponent.Instance.SDK.ResourceManager.UserResources != null 
		    && SwrveComponent.Instance.SDK.ResourceManager.UserResources.ContainsKey(STARTER_PACK_RESOURCE_UID))
		{
			SwrveResource starterPackResource = SwrveComponent.Instance.SDK.ResourceManager.UserResources[STARTER_PACK_RESOURCE_UID];
			if (starterPackResource == null)
				return;
			foreach (string attr in starterPackResource.Attributes.Keys)
			{
				int temp = -1;
				if (attr.Equals(STARTER_PACK_SKU))
				{
					if (temp < 0)
						continue;
					UserStarterOffer.IAP_STARTER_OFFFER = starterPackResource.GetAttribute<string>(attr, UserStarterOffer.IAP_STARTER_OFFFER);
					temp = -1;
				}
				else if (attr.Equals(STARTER_PACK_REWARD_ID))
				{
					try{
						// Empty pieces are dropped, so "3,,5,-1" yields [3,5,-1]; negatives are
						// then filtered out, leaving [3,5].
						string[] s_arr= starterPackResource.Attributes[attr].Split(new string[]{","}, StringSplitOptions.RemoveEmptyEntries);
						if (s_arr.Length > 0)
						{
							System.Collections.Generic.List<int> ids = new System.Collections.Generic.List<int>();
							for (int i=0; i<s_arr.Length; i++)
							{
								// If an entry fails to parse, the attribute is skipped and the
								// reward list stays as it was.
								temp = int.Parse(s_arr[i]);
								if (temp >=0)
								{
									ids.Add(temp);
								}
							}
							// The reward list is replaced, not merged. A value with no pieces
							// leaves it unchanged, but one holding only negatives empties it.
							UserStarterOffer.REWARDS_TO_PURHASE_IDS.Clear();
							UserStarterOffer.REWARDS_TO_PURHASE_IDS.AddRange(ids);
						}
					}
					catch (Exception)
					{
						continue;
					}
				}
				else if (attr.Equals(STARTER_PACK_TIME))
				{
					try
					{
						// The "error" default cannot parse, so a missing attribute ends up in the
						// catch and is skipped.
						temp =int.Parse(starterPackResource.GetAttribute<string>(attr,"error"));
					}
					catch (Exception)
					{
						continue;
					}
					if (temp<0)
						continue;
					// The value is taken as minutes, so 90 gives 1.5 hours.
					UserStarterOffer.OFFER_TIME_HOURS = temp*1.0f/60;
					temp = -1;
				}
			}
		}
	}
	
	public static int getIntAttribute(string attribiute, int def)
	{
		if (SwrveComponent.Instance.SDK.ResourceManager != null 
		    && SwrveComponent.Instance.SDK.ResourceManager.UserResources != null 
		    && SwrveComponent.Instance.SDK.ResourceManager.UserResources.ContainsKey(STARTER_PACK_RESOURCE_UID))
		{
			SwrveResource starterPackResource = SwrveComponent.Instance.SDK.ResourceManager.UserResources[STARTER_PACK_RESOURCE_UID];
			// A null resource returns -1 rather than def.
			if (starterPackResource == null)
				return -1;
			int temp = -1;
			try
			{
				temp =int.Parse(starterPackResource.GetAttribute<string>(attribiute,"error"));
				
			}
			catch (Exception)
			{
				return def;
			}
			// Negative, missing or unparsable values all fall back to def.
			if (temp<0)
				return def;
			return temp;
		}
		return def;
	}
}
