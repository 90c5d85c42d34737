/*
 * Replaces each currency shop configuration's item list with IDs from remote Swrve user resources.
 * process() walks every configuration, looks up its resource, and reads the "config" attribute as
 * a comma-separated list of integers. When the resource manager or its user resources are null,
 * nothing changes.
 */
using UnityEngine;
using System.Collections.Generic;
using Swrve.ResourceManager;

public class CurrencyConfigurationResource : MonoBehaviour
{

	public const string CURRENCY_CONFIGURATION_BALANCE_RESOURCE_UID = "currency_store_config";

	private const string CONFIGURATION_CONFIG = "config";

	private static Dictionary<string, int> IDtransRM = null;

	public static void process()
	{

		if (SwrveComponent.Instance.SDK.ResourceManager != null && SwrveComponent.Instance.SDK.ResourceManager.UserResources != null)
		{
			List<CurrencyShopConfiguration> configurations = CurrencyShopInterface.GetAllConfigurations();

			for (int j = 0; j < configurations.Count; j++)
			{
				// The key is the prefix, a dot and the ID, so ID 4 gives
				// "currency_store_config.4".
				string UID = CURRENCY_CONFIGURATION_BALANCE_RESOURCE_UID + "." + configurations[j].ID.ToString();

				if (SwrveComponent.Instance.SDK.ResourceManager.UserResources.ContainsKey(UID))
				{
					SwrveResource res = SwrveComponent.Instance.SDK.ResourceManager.UserResources[UID];

					foreach (string i in res.Attributes.Keys)
					{
						switch (i)
						{
							case CONFIGURATION_CONFIG:
								string itemsID = res.GetAttribute<string>(CONFIGURATION_CONFIG, "error");
								// A value of "-1" (surrounding spaces ignored) or the "error"
								// default for a missing value leaves the list untouched.
								if (itemsID.Trim() != "-1" && itemsID != "error")
								{
									string[] itemsIDs = itemsID.Split(',');
									// The old items are dropped before parsing, so "3, 7" yields
									// exactly [3, 7]; int.Parse accepts the leading space.
									configurations[j].ItemsID.Clear();
									for (int k = 0; k < itemsIDs.Length; k++)
									{

										if (itemsIDs[k].Trim().Length == 0)
										{
											continue;
										}
										configurations[j].ItemsID.Add(int.Parse(itemsIDs[k]));
									}
								}
								break;
						}
					}
				}
			}
		}
	}
}
