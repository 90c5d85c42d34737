/*
 * Holds one shop entry as public fields that a store list reads. The constructor copies every
 * argument straight into its matching field with no checks or parsing, so prices stay as text
 * exactly as given.
 */
using UnityEngine;


public class HandyItemData : DynamicTableElementData
{
	public bool promotion = false;
    public string ElementId = "X";
	public int ShardCount = 700;
    public int ShardCountDiscount = 699;
	public string Name = "Bucket of Shards";
	public string Price = "3.99";
	public string PriceFormatted = "3.99$";
	public string OldPrice = "5.99";
	public string OldPriceFormatted = "5.99$";
	public int DiscountPercent = -1;
	public string ProductIdentifier = "com.oblenex.elementsfree.diamonds.xxx";
	/// <summary>
	/// The default is DateTime.MinValue, and omitting the constructor's end argument gives the same
	/// value.
	/// </summary>
	public System.DateTime endPromotion = new System.DateTime();
	/// <summary>
	/// The constructor never assigns this, so it stays false unless it is set on the instance
	/// afterward.
	/// </summary>
	public bool IsVideo = false;
	public string ImageID = "com.oblenex.elementsfree.diamonds.xxx";
	public string CurrencyCode = "USD";

	/// <summary>
	/// Positional arguments follow this order, so the discounted shard count comes thirteenth,
	/// after imageID, not beside count.
	/// </summary>
	public HandyItemData (string elementID = "X", bool prom = false, string name = "Bucket of Shards", int count = 700, string price = "3.99", string priceFormatted = "3.99$", string oldPrice = "5.99", string oldPriceFormatted = "5.99$", int discountPercent = -1, string productIdentifier = "com.oblenex.elementsfree.diamonds.xxx", System.DateTime end = new System.DateTime(), string imageID = "com.oblenex.elementsfree.diamonds.xxx", int dicountDiamonds = 699, string currencyCode = "USD") {
        ElementId = elementID;
		promotion = prom;
		Name = name;
		ShardCount = count;
		Price = price;
		PriceFormatted = priceFormatted;
		OldPrice = oldPrice;
		OldPriceFormatted = oldPriceFormatted;
		DiscountPercent = discountPercent;
		ProductIdentifier = productIdentifier;
		endPromotion = end;
		ImageID = imageID;
        ShardCountDiscount = dicountDiamonds;
		CurrencyCode = currencyCode;
	}
}
