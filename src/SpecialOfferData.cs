/*
 * Holds one offer's settings: store ids, duration, award ids, trigger, notification minutes and
 * the Currency-sheet text ids shown in its window. The constructor sets only id and type and
 * creates an empty award list; the caller fills in every other field, as the configuration parser
 * does one field at a time. The in-app id is worked out when read, so it depends on AwardType at
 * that moment. A static helper builds random offers for testing.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SpecialOfferData
{
    #region Fields
    public int Id;
    public OfferType Type;
    public TimeSpan Duration;
    public List<int> AwardIds;
    public OfferAwardType AwardType;
    public string LenovoInAppId;
    public SpecialOfferTrigger Trigger;
    public string OfferName;
    public int Notification1Minutes;
    public int Notification2Minutes;

    //Text Ids
    public SheetTextId WindowHeaderTextId;
    public SheetTextId HeaderTextId;
    public SheetTextId AboveTimerTextId;
    public SheetTextId BelowAwardTextId;
    public SheetTextId GetItNowTextId;

    //Private fields
    private string _inAppId;
    #endregion

    public enum OfferType
    {
        UpSell = 0,
        DownSell = 1,
        Starter = 2,
        Other = 3,
        HereAndNow = 4
    }

    public enum OfferAwardType
    {
        FromAwardList = 0,
        GoldDoublerForLife = 1
    }

    public SpecialOfferData(int id, OfferType type)
    {
        Id = id;
        Type = type;
        AwardIds = new List<int>();
    }

    /// <summary>
    /// Reads go through GetInAppId, so a value set here is returned only while AwardType is not
    /// GoldDoublerForLife.
    /// </summary>
    public string InAppId
    {
        get { return GetInAppId(); }
        set { _inAppId = value; }
    }

    /// <summary>
    /// Placeholders are numbered out of order, e.g. {7} puts OfferName second. Award ids print with
    /// a trailing comma, such as {3,7,}.
    /// </summary>
    public override string ToString()
    {
        string awardsIds = "{";
        for (int i = 0; i < AwardIds.Count; i++)
        {
            awardsIds += AwardIds[i] + ",";
        }
        awardsIds += "}";

        return string.Format("[SpecialOfferData]Id:{0},OfferName:{7},Type:{1},Duration:{2},AwardIds:{3},AwardType{4},InAppId:{5},Trigger:{6},Notif1:{8},Notif2:{9}", Id, Type, Duration, awardsIds, AwardType, InAppId, Trigger != null ? Trigger.ToString() : "null", OfferName, Notification1Minutes, Notification2Minutes);
    }

    public void FillWithStarterOfferDefaultTexts()
    {
        WindowHeaderTextId = new SheetTextId(Sheet.Currency, 24);
        HeaderTextId = new SheetTextId(Sheet.Currency, 25);
        AboveTimerTextId = new SheetTextId(Sheet.Currency, 26);
        BelowAwardTextId = new SheetTextId(Sheet.Currency, 28);
        GetItNowTextId = new SheetTextId(Sheet.Currency, 29);
    }

    public void FillWithGoldDoublerForLifeTexts()
    {
        WindowHeaderTextId = new SheetTextId(Sheet.Currency, 96);
        HeaderTextId = new SheetTextId(Sheet.Currency, 97);
        AboveTimerTextId = new SheetTextId(Sheet.Currency, 98);
        BelowAwardTextId = new SheetTextId(Sheet.Currency, 100);
        GetItNowTextId = new SheetTextId(Sheet.Currency, 29);
    }

    /// <summary>
    /// For GoldDoublerForLife, the promo id is fetched from the current balance on every call and
    /// _inAppId is ignored.
    /// </summary>
    public string GetInAppId()
    {
        string inAppId = _inAppId;

        if (this.AwardType == OfferAwardType.GoldDoublerForLife)
        {
            inAppId = BalanceInterface.GetCurrentBalance().GoldDoublerUnlimitedInAppIDPromo;
        }

        return inAppId;
    }

    /// <summary>
    /// NOTE: FOR TESTING PURPOSES ONLY
    /// </summary>
    /// <returns>The random special offer.</returns>
    public static SpecialOfferData GetRandomSpecialOffer(OfferType offerType = OfferType.Other)
    {
        SpecialOfferData specialOffer = new SpecialOfferData(TequilaRandom.Main.Range(0, 100), offerType);
        specialOffer.InAppId = "com.telralixgames.elementsfree.starterpack";

        // HereAndNow offers get the gold-doubler award type, so they receive no award ids below.
        if (offerType == SpecialOfferData.OfferType.HereAndNow)
        {
            specialOffer.AwardType = SpecialOfferData.OfferAwardType.GoldDoublerForLife;
        }
        else
        {
            specialOffer.AwardType = SpecialOfferData.OfferAwardType.FromAwardList;
        }

        if (specialOffer.AwardType == SpecialOfferData.OfferAwardType.FromAwardList)
        {
            int numAwards = TequilaRandom.Main.Range(1, 5);
            specialOffer.AwardIds = new List<int>();

            for (int i = 0; i < numAwards; i++)
            {
                // Each award id is drawn with Range from zero to the count of all awards.
                specialOffer.AwardIds.Add(TequilaRandom.Main.Range(0, AwardsInterface.GetAllAwards().Count));  
            }
        }
        
        specialOffer.FillWithStarterOfferDefaultTexts();
        specialOffer.Trigger = SpecialOfferTrigger.GetRandomTrigger();
        // Duration is given in seconds here, while parsed offers use minutes.
        specialOffer.Duration = TimeSpan.FromSeconds(TequilaRandom.Main.Range(10, 120));

        return specialOffer;
    }
}
