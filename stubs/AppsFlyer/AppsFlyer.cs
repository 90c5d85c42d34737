// Stand-in for the AppsFlyer SDK (AppsFlyer, AFInAppEvents): events are accepted and sent nowhere, as no AppsFlyer
// server is reached from here.
using System.Collections.Generic;

public class AppsFlyer
{
    /// <summary>Reports an in-app event with its values; the stand-in drops it.</summary>
    public static void trackRichEvent(string eventName, Dictionary<string, string> eventValues) { }
}

/// <summary>AppsFlyer's names of in-app events and of their values.</summary>
public class AFInAppEvents
{
    public const string PURCHASE = "af_purchase";
    public const string CURRENCY = "af_currency";
    public const string REVENUE = "af_revenue";
    public const string QUANTITY = "af_quantity";
}
