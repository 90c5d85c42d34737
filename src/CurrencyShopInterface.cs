using System;
using System.Collections.Generic;

/// <summary>
/// A set of the currency shop's items (diamond and gold packs): which item ids the shop shows. Swrve's user resources
/// may replace the ids (CurrencyConfigurationResource).
/// </summary>
public class CurrencyShopConfiguration
{
	public int ID;
	public List<int> ItemsID = new List<int>();
}

/// <summary>
/// The currency shop's configurations, from the configuration's "currencyShop" part: a list of {"id", "items"}.
/// </summary>
public static class CurrencyShopInterface
{
	private static readonly List<CurrencyShopConfiguration> configurations = new List<CurrencyShopConfiguration>();

	public static List<CurrencyShopConfiguration> GetAllConfigurations()
	{
		return configurations;
	}

	/// <summary>Replaces the configurations with these.</summary>
	public static void Load(List<object> entries)
	{
		configurations.Clear();
		foreach (Dictionary<string, object> entry in entries)
		{
			CurrencyShopConfiguration configuration = new CurrencyShopConfiguration();
			configuration.ID = Convert.ToInt32(entry["id"]);
			foreach (object item in (List<object>)entry["items"])
			{
				configuration.ItemsID.Add(Convert.ToInt32(item));
			}
			configurations.Add(configuration);
		}
	}
}
