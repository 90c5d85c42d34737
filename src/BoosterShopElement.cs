/// <summary>
/// A booster on sale in the marketplace's BoostersMenu: its data, which BoosterShopElementImage shows as a stack of
/// the booster's pictures.
/// </summary>
public class BoosterShopElement : DynamicTableElement
{
	/// <summary>The data of a booster's cell.</summary>
	public class DataType : DynamicTableElementData
	{
		public BoosterShopData Data;
	}
}

/// <summary>A booster that the shop sells.</summary>
public class BoosterShopData
{
	/// <summary>Whether the booster is sold for a limited time only; its picture shows a larger slice.</summary>
	public bool LimitedBooster;
}
