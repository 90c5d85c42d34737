using System.Collections.Generic;

/// <summary>
/// The game's in-app billing on Android, through Prime31's Google billing plug-in (GoogleIAB): it connects to the
/// store on first use, asks it for the details (price, currency) of the balance's store products, and buys a
/// product, answering with the store's purchase.
/// </summary>
public class InAppBillingAND
{
	/// <summary>
	/// The store's answer to a purchase: its state, the purchase data as the store signed it (token), the store's
	/// signature of it, and the purchase token that the server checks. A purchase that fails or that the player
	/// cancels comes as Canceled, with no data.
	/// </summary>
	public delegate void PurchaseDelegate(GooglePurchase.GooglePurchaseState status, string token, string signature, string purchaseToken);

	/// <summary>The app's licence key of Google Play, which the store checks purchases with; not in the code.</summary>
	private const string PublicKey = "<GOOGLE_PLAY_PUBLIC_KEY>";

	private static InAppBillingAND instance;

	private readonly Dictionary<string, GoogleSkuInfo> products = new Dictionary<string, GoogleSkuInfo>();
	private string[] productIds;
	private PurchaseDelegate onPurchase;

	public static InAppBillingAND Instance
	{
		get
		{
			if (instance == null)
			{
				instance = new InAppBillingAND();
			}
			return instance;
		}
	}

	/// <summary>True once the store has given the details of every product asked for.</summary>
	public bool IsInfoRetrieved { get; private set; }

	private InAppBillingAND()
	{
		GoogleIABManager.billingSupportedEvent += OnBillingSupported;
		GoogleIABManager.queryInventorySucceededEvent += OnQueryInventorySucceeded;
		GoogleIABManager.purchaseSucceededEvent += OnPurchaseSucceeded;
		GoogleIABManager.purchaseFailedEvent += OnPurchaseFailed;
		GoogleIAB.init(PublicKey);
	}

	/// <summary>The store's details of the product, or null when the store has not given them.</summary>
	public GoogleSkuInfo GetInfoById(string productId)
	{
		GoogleSkuInfo info;
		products.TryGetValue(productId, out info);
		return info;
	}

	/// <summary>The product's price as the store shows it, with its currency, e.g. "5.99 USD".</summary>
	public string GetPrice(string productId)
	{
		return GetInfoById(productId).price;
	}

	/// <summary>The product's price in its currency, e.g. 5.99.</summary>
	public double GetPriceDouble(string productId)
	{
		return GetInfoById(productId).priceAmountMicros / 1000000.0;
	}

	/// <summary>The product's currency, e.g. "USD".</summary>
	public string GetCurrencyCode(string productId)
	{
		return GetInfoById(productId).priceCurrencyCode;
	}

	/// <summary>
	/// Buys the product; payload goes with the purchase (the game gives the player's UUID). onFinish gets the
	/// store's answer.
	/// </summary>
	public void PurchaseProduct(string productId, string payload, PurchaseDelegate onFinish)
	{
		onPurchase = onFinish;
		GoogleIAB.purchaseProduct(productId, payload);
	}

	private void OnBillingSupported()
	{
		Balance balance = BalanceInterface.GetCurrentBalance();
		List<string> ids = new List<string> { balance.GoldDoublerInAppID, balance.GoldDoublerUnlimitedInAppID, balance.GoldDoublerUnlimitedInAppIDPromo, UserStarterOffer.IAP_STARTER_OFFFER };
		foreach (SpecialOfferData offer in SpecialOfferInterface.GetAllSpecialOffers())
		{
			ids.Add(offer.InAppId);
		}
		productIds = ids.ToArray();
		GoogleIAB.queryInventory(productIds);
	}

	private void OnQueryInventorySucceeded(List<GooglePurchase> purchases, List<GoogleSkuInfo> skus)
	{
		foreach (GoogleSkuInfo sku in skus)
		{
			products[sku.productId] = sku;
		}
		IsInfoRetrieved = System.Array.TrueForAll(productIds, id => products.ContainsKey(id));
	}

	private void OnPurchaseSucceeded(GooglePurchase purchase)
	{
		Answer(purchase.purchaseState, purchase.originalJson, purchase.signature, purchase.purchaseToken);
	}

	private void OnPurchaseFailed(string error, int response)
	{
		Answer(GooglePurchase.GooglePurchaseState.Canceled, null, null, null);
	}

	private void Answer(GooglePurchase.GooglePurchaseState status, string token, string signature, string purchaseToken)
	{
		PurchaseDelegate answer = onPurchase;
		onPurchase = null;
		if (answer != null)
		{
			answer(status, token, signature, purchaseToken);
		}
	}
}
