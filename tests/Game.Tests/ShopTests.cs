using GameServer;
using UnityEngine;
using Xunit;

/// <summary>
/// The shop and the offers: the faction shop of the marketplace menu, the gold doubler's purchase, the gold cap, the
/// special offers and the boosters, from the start against the server stand-in.
/// </summary>
public class ShopTests : SceneTest
{
    private readonly Server server = Server.Start();

    public ShopTests()
    {
        BuildConfig.ReadFromFile();
        StartScene.Create();
        new GameObject("SwrveComponent", typeof(SwrveComponent));
        Engine.Frames(10);
        Assert.Empty(Engine.Exceptions);
    }

    public override void Dispose()
    {
        GoogleIAB.PurchasesSucceed = false;
        GoogleIAB.Products.Clear();
        base.Dispose();
    }

    private static DialogBox MessageDialog { get { return (DialogBox)MainMenuManager.Instance.dialogs[1]; } }

    private static FactionShop OpenFactionShop()
    {
        MainMenuManager.Instance.CreateDynamicMenu("MarketplaceMenu");
        CardMenuHelper.MarketplaceMenu.GetSubmenu("FactionsMenu").Enter();
        Engine.Frames(30);
        return CardMenuHelper.MarketplaceMenu.GetComponentInChildren<FactionShop>();
    }

    private static void Tap(GameObject target)
    {
        Vector3 screen = MainMenuManager.Instance.MenuCamera.WorldToScreenPoint(target.transform.position);
        Input.Tap(screen.x, screen.y);
        while (Input.HasQueuedInput) Engine.Frame();
        Engine.Frames(30);
    }

    /// <summary>Taps a faction's card, then the avatar's ensign button and the dialog's Yes.</summary>
    private static void BuyFaction(FactionShop shop, CardFraction faction)
    {
        FactionElement card = System.Array.Find(shop.Table.GetComponentsInChildren<FactionElement>(), element => element.faction == faction);
        Tap(card.transform.Find("FactionShopElementEnsign").gameObject);
        Tap(shop.GetComponent<ShopPart>().Avatar.MainButton.gameObject);
        Assert.True(MessageDialog.IsActive);
        Tap(MessageDialog.Buttons[1].gameObject);
        Engine.Frames(10);
    }

    [Fact]
    public void TheFactionShopSellsAFactionForDiamondsAndRefusesItWhenThePlayerCannotPay()
    {
        User user = UserInterface.CurrentUser;
        user.Faction = CardFraction.Enchanters;
        int cost = BalanceInterface.GetCurrentBalance().FactionChangeCost;
        user.Shards = cost;
        FactionShop shop = OpenFactionShop();
        Assert.Equal(3, shop.Table.GetComponentsInChildren<FactionElement>().Length);

        BuyFaction(shop, CardFraction.Warriors);
        Assert.Empty(Engine.Exceptions);
        Assert.Equal(CardFraction.Warriors, user.Faction);
        Assert.Equal(0, user.Shards);

        BuyFaction(shop, CardFraction.Rogues);
        Assert.Empty(Engine.Exceptions);
        Assert.Equal(CardFraction.Warriors, user.Faction);
        Assert.Equal(0, user.Shards);
    }
}
