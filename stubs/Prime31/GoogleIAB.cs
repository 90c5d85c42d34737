// Stand-in for Prime31's Android in-app billing plug-in (GoogleIAB, GoogleIABManager, GooglePurchase, GoogleSkuInfo):
// no store is reached from here, so a purchase is never paid unless a test sets GoogleIAB.PurchasesSucceed; the store
// gives the details of each product it is asked about: the one a test puts in GoogleIAB.Products, else its title is
// the product's id at the stand-in's one list price.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;

/// <summary>A purchase as the store reports it.</summary>
public class GooglePurchase
{
    /// <summary>Both spellings of the paid state are the same value.</summary>
    public enum GooglePurchaseState
    {
        Purchased = 0,
        PURCHASED = Purchased,
        Canceled,
        Refunded
    }

    public string orderId;
    public string productId;
    public long purchaseTime;
    public GooglePurchaseState purchaseState;
    public string developerPayload;
    public string purchaseToken;
    /// <summary>The store's JSON of the purchase.</summary>
    public string originalJson;
    /// <summary>The store's signature of originalJson: null, as no store key signs here.</summary>
    public string signature;
}

/// <summary>A product of the store.</summary>
public class GoogleSkuInfo
{
    public string productId;
    public string title;
    /// <summary>The price as shown to the player, with its currency, e.g. "0,99 €".</summary>
    public string price;
    public string priceCurrencyCode;
    /// <summary>The price in millionths of the currency unit.</summary>
    public long priceAmountMicros;
}

/// <summary>Calls to the store. Each answer comes at once, as an event of GoogleIABManager.</summary>
public static class GoogleIAB
{
    private const int BILLING_RESPONSE_RESULT_USER_CANCELED = 1;
    private const int BILLING_RESPONSE_RESULT_ITEM_ALREADY_OWNED = 7;

    /// <summary>Products whose details a test gives; any other product asked about is listed at ListPrice.</summary>
    public static readonly List<GoogleSkuInfo> Products = new List<GoogleSkuInfo>();

    /// <summary>The stand-in's list price, in millionths of a US dollar.</summary>
    private const long ListPriceMicros = 990000;

    /// <summary>Whether a purchase is paid. False: the player is never charged, so each purchase fails as
    /// cancelled. Only a test sets it.</summary>
    public static bool PurchasesSucceed;

    private static readonly List<GooglePurchase> owned = new List<GooglePurchase>();

    /// <summary>Connects to the billing service with the app's public key.</summary>
    public static void init(string publicKey)
    {
        GoogleIABManager.RaiseBillingSupported();
    }

    /// <summary>Answers with the purchases owned and the product details among these SKUs.</summary>
    public static void queryInventory(string[] skus)
    {
        GoogleIABManager.RaiseQueryInventorySucceeded(
            owned.Where(p => skus.Contains(p.productId)).ToList(),
            skus.Select(sku => Products.FirstOrDefault(p => p.productId == sku) ?? new GoogleSkuInfo
            {
                productId = sku,
                title = sku,
                price = (ListPriceMicros / 1000000.0).ToString("0.00", System.Globalization.CultureInfo.InvariantCulture) + " USD",
                priceCurrencyCode = "USD",
                priceAmountMicros = ListPriceMicros
            }).ToList());
    }

    public static void purchaseProduct(string sku)
    {
        purchaseProduct(sku, string.Empty);
    }

    public static void purchaseProduct(string sku, string developerPayload)
    {
        if (!PurchasesSucceed)
        {
            GoogleIABManager.RaisePurchaseFailed("User canceled: nothing is paid in this stand-in", BILLING_RESPONSE_RESULT_USER_CANCELED);
            return;
        }
        if (owned.Any(p => p.productId == sku))
        {
            GoogleIABManager.RaisePurchaseFailed("Item already owned: " + sku, BILLING_RESPONSE_RESULT_ITEM_ALREADY_OWNED);
            return;
        }

        var purchase = new GooglePurchase
        {
            orderId = "GPA." + Guid.NewGuid().ToString("N"),
            productId = sku,
            purchaseTime = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds(),
            purchaseState = GooglePurchase.GooglePurchaseState.Purchased,
            developerPayload = developerPayload,
            purchaseToken = Guid.NewGuid().ToString("N")
        };
        purchase.originalJson = JsonSerializer.Serialize(new
        {
            purchase.orderId,
            purchase.productId,
            purchase.purchaseTime,
            purchaseState = (int)purchase.purchaseState,
            purchase.developerPayload,
            purchase.purchaseToken
        });
        owned.Add(purchase);
        GoogleIABManager.RaisePurchaseSucceeded(purchase);
    }
}

/// <summary>The store's answers.</summary>
public static class GoogleIABManager
{
    public static event Action billingSupportedEvent;
    /// <summary>Owned purchases and product details.</summary>
    public static event Action<List<GooglePurchase>, List<GoogleSkuInfo>> queryInventorySucceededEvent;
    public static event Action<GooglePurchase> purchaseSucceededEvent;
    /// <summary>The error message and the store's response code.</summary>
    public static event Action<string, int> purchaseFailedEvent;

    internal static void RaiseBillingSupported() { billingSupportedEvent?.Invoke(); }
    internal static void RaiseQueryInventorySucceeded(List<GooglePurchase> purchases, List<GoogleSkuInfo> skus) { queryInventorySucceededEvent?.Invoke(purchases, skus); }
    internal static void RaisePurchaseSucceeded(GooglePurchase purchase) { purchaseSucceededEvent?.Invoke(purchase); }
    internal static void RaisePurchaseFailed(string error, int response) { purchaseFailedEvent?.Invoke(error, response); }
}
