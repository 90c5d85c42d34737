using GameServer;
using UnityEngine;
using Xunit;

/// <summary>
/// The gold doubler's purchases through the game's billing (InAppBillingAND on the store stand-in) and the
/// server's check, and purchases in the game's currencies (PurchaseFlow).
/// </summary>
public class GoldDoublerTests : SceneTest
{
    private readonly Server server = Server.Start();

    public GoldDoublerTests()
    {
        BuildConfig.ReadFromFile();
        StartScene.Create();
        new GameObject("SwrveComponent", typeof(SwrveComponent));
        Engine.Frames(10);
        LeaveTutorialBook();
        Assert.Empty(Engine.Exceptions);
    }

    public override void Dispose()
    {
        GoogleIAB.PurchasesSucceed = false;
        GoogleIAB.Products.Clear();
        base.Dispose();
    }

    private static DialogBox MessageDialog { get { return (DialogBox)MainMenuManager.Instance.dialogs[1]; } }

    [Fact]
    public void AGoldDoublerTheStoreDoesNotChargeForEndsInTheCancelDialogAndLeavesTheDoublerOff()
    {
        GoldDoublerItem item = new GameObject("GoldDoubler").AddComponent<GoldDoublerItem>();
        Assert.False(MessageDialog.IsActive);

        item.BuyGoldDoubler();
        Engine.Frames(10);

        Assert.Empty(Engine.Exceptions);
        Assert.True(MessageDialog.IsActive);
        Assert.False(GoldDoublerItem.GoldDoublerActive);
        Assert.False(Loading.Instance.IsEnabled);
    }

    [Fact]
    public void APaidGoldDoublerGoesToTheServersCheckWhichRefusesIt()
    {
        string product = BalanceInterface.GetCurrentBalance().GoldDoublerInAppID;
        GoogleIAB.Products.Add(new GoogleSkuInfo { productId = product, price = "5.99 USD", priceCurrencyCode = "USD", priceAmountMicros = 5990000 });
        GoogleIAB.PurchasesSucceed = true;
        SFSAPIExtensionInternal.IAP_VERIFICATION_STATUS? verdict = null;

        InAppBillingAND.Instance.PurchaseProduct(product, UserInterface.CurrentUser.UUID, delegate(GooglePurchase.GooglePurchaseState status, string token, string signature, string purchaseToken)
        {
            Assert.Equal(GooglePurchase.GooglePurchaseState.Purchased, status);
            PurchaseFlow.RegisterReceipt(purchaseToken, product, delegate(SFSAPIExtensionInternal.IAP_VERIFICATION_STATUS result)
            {
                verdict = result;
                PurchaseFlow.ShowInfoDialogAfterPayment(false, result);
            });
        });
        Engine.Frames(5);

        Assert.Empty(Engine.Exceptions);
        Assert.Equal(SFSAPIExtensionInternal.IAP_VERIFICATION_STATUS.NEGATIVE, verdict);
        Assert.True(MessageDialog.IsActive);
    }

    [Fact]
    public void APurchaseInDiamondsTakesThemOnlyWhenThePlayerHasEnough()
    {
        User user = UserInterface.CurrentUser;
        user.Shards = 5;
        int gold = user.Gold, paid = 0, refused = 0;

        PurchaseFlow.Start(PurchaseType.GoldDoubler, null, PurchaseCurrency.Diamonds, 3, () => paid++, () => refused++);
        PurchaseFlow.Start(PurchaseType.GoldDoubler, null, PurchaseCurrency.Diamonds, 3, () => paid++, () => refused++);

        Assert.Equal(new[] { 1, 1, 2, gold }, new[] { paid, refused, user.Shards, user.Gold });
    }
}
