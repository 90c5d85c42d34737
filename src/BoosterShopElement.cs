using UnityEngine;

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

	/// <summary>The stack of the booster's pictures.</summary>
	public BoosterShopElementImage Image;

	/// <summary>Width of the booster's picture.</summary>
	public float ImageWidth = 1.2f;

	protected override void DoInitialize(DynamicTableElementData data)
	{
		DataType booster = (DataType)data;
		Image.Initialize(booster, Resources.Load<Texture2D>("Boosters/" + booster.Data.Id), 1, ImageWidth);
	}
}

/// <summary>A booster that the shop sells.</summary>
public class BoosterShopData
{
	/// <summary>Whether the booster is sold for a limited time only; its picture shows a larger slice.</summary>
	public bool LimitedBooster;

	/// <summary>The booster's id, which names its picture (Resources "Boosters/id").</summary>
	public int Id;

	public int GoldPrice;

	public int DiamondsPrice;
}
