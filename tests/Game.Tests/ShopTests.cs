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
        Engine.Frames(10);
        Assert.Empty(Engine.Exceptions);
    }

    public override void Dispose()
    {
        // These GoogleIAB members are static, so they are reset here; otherwise a later test would
        // meet purchases that succeed and products it never added.
        GoogleIAB.PurchasesSucceed = false;
        GoogleIAB.Products.Clear();
        base.Dispose();
    }

    /// <summary>
    /// The message dialog, where refusals and the store's answers appear.
    /// </summary>
    private static DialogBox MessageDialog { get { return (DialogBox)MainMenuManager.Instance.dialogs[1]; } }

    private static FactionShop OpenFactionShop()
    {
        // The marketplace is created on demand and its factions submenu entered; thirty frames
        // finish the transition before the shop is looked up.
        MainMenuManager.Instance.CreateDynamicMenu("MarketplaceMenu");
        CardMenuHelper.MarketplaceMenu.GetSubmenu("FactionsMenu").Enter();
        Engine.Frames(30);
        return CardMenuHelper.MarketplaceMenu.GetComponentInChildren<FactionShop>();
    }

    private static void Tap(GameObject target)
    {
        // Thirty frames after each tap cover the menus' animations.
        Tap(target, 30);
    }

    /// <summary>The player leaves the tutorial book and the game starts again: the login ends in the city.</summary>
    private static void StartAgainPastTheBook()
    {
        // IsFinished is synchronized before the reset, so the second login reads it, skips the
        // book and ends in the city.
        UserInterface.CurrentUser.FUF_Status.IsFinished = true;
        PlayerInfoSynchronizer.Synchronize(delegate() { });
        Engine.Frames(5);
        Engine.Reset();
        StartScene.Create();
        Engine.Frames(30);
    }

    /// <summary>Taps a faction's card, then the avatar's ensign button and the dialog's Yes.</summary>
    private static void BuyFaction(FactionShop shop, CardFraction faction)
    {
        // The faction's card is found by its faction field, and its ensign child is what gets
        // tapped.
        FactionElement card = System.Array.Find(shop.Table.GetComponentsInChildren<FactionElement>(), element => element.faction == faction);
        Tap(card.transform.Find("FactionShopElementEnsign").gameObject);
        // The avatar's main button asks to buy the faction, and the dialog's first button is Yes.
        Tap(shop.GetComponent<ShopPart>().Avatar.MainButton.gameObject);
        Assert.True(MessageDialog.IsActive);
        Tap(MessageDialog.Buttons[0].gameObject);
        Engine.Frames(10);
    }

    [Fact]
    public void TheFactionShopSellsAFactionForDiamondsAndRefusesItWhenThePlayerCannotPay()
    {
        User user = UserInterface.CurrentUser;
        // With Enchanters chosen, the shop lists three factions.
        user.Faction = CardFraction.Enchanters;
        int cost = BalanceInterface.GetCurrentBalance().FactionChangeCost;
        // Exactly the cost, so the first purchase leaves 0 and the second cannot be paid.
        user.Shards = cost;
        FactionShop shop = OpenFactionShop();
        Assert.Equal(3, shop.Table.GetComponentsInChildren<FactionElement>().Length);

        BuyFaction(shop, CardFraction.Warriors);
        Assert.Empty(Engine.Exceptions);
        Assert.Equal(CardFraction.Warriors, user.Faction);
        Assert.Equal(0, user.Shards);
        // The server's account holds the faction as the enum's int.
        Assert.Equal((int)CardFraction.Warriors, Assert.Single(server.Accounts).Faction);

        BuyFaction(shop, CardFraction.Rogues);
        Assert.Empty(Engine.Exceptions);
        // The refused purchase leaves Warriors and 0 diamonds, the button reads Enlist, and the
        // dialog shows currency text 42.
        Assert.Equal(CardFraction.Warriors, user.Faction);
        Assert.Equal(0, user.Shards);
        Assert.Equal("Enlist", shop.Button.GetComponentInChildren<TextMesh>().text);
        Assert.True(MessageDialog.IsActive);
        Assert.Equal(LanguageManager.Instance.Text[Sheet.Currency, 42], MessageDialog.Message.Text);
    }

    [Fact]
    public void TheGoldCapStopsEarningAtCapXAndAWatchedVideoRaisesItToCapY()
    {
        Balance balance = BalanceInterface.GetCurrentBalance();
        UserGoldCap cap = UserInterface.CurrentUser.goldCap;

        // Adding CapX - 1 and then 100 crosses the cap, yet that add is still accepted, so
        // GoldEarned is CapX + 99. The third add, made at the cap, is refused and adds nothing.
        Assert.True(cap.AddEarnedGold(balance.LimitedGoldCapX - 1));
        Assert.True(cap.AddEarnedGold(100));
        Assert.False(cap.AddEarnedGold(100));
        Assert.Equal(balance.LimitedGoldCapX + 99, cap.GoldEarned);
        Assert.True(cap.HasReachedLimitedGoldCap());
        // No video counts as loaded until SponsorPayInitializer.isLoaded is set.
        Assert.False(cap.IsVideoAdLoaded());

        SponsorPayInitializer.isLoaded = true;
        Assert.True(cap.IsVideoAdLoaded());
        // Playing the video lifts the limit to CapY, so the gold left is CapY minus what was
        // earned. Adding CapY fills it, the next single gold is refused, and 0 is left.
        cap.PlayVideo();
        Assert.False(cap.HasReachedLimitedGoldCap());
        Assert.Equal(balance.LimitedGoldCapY - cap.GoldEarned, cap.GoldLeftToCapX());
        Assert.True(cap.AddEarnedGold(balance.LimitedGoldCapY));
        Assert.False(cap.AddEarnedGold(1));
        Assert.Equal(0, cap.GoldLeftToCapX());
    }

    [Fact]
    public void TheGoldCapsWindowStartsAtTheLoginEndsOnTheServersClockAndStartsAFreshOne()
    {
        UserGoldCap cap = UserInterface.CurrentUser.goldCap;
        // The expiry is kept as an encoded string on the server's clock.
        Assert.NotEqual(UserGoldCap.LIMITED_GOLD_EXPIRATION_TIME_NONE, cap.ExpirationTime); // started at the login
        // The end is moved to two seconds away and then armed with
        // SetLimitedGoldExpirationTime(null). After thirty frames the 500 is still counted; after
        // sixty more the end has passed, the count is 0 and a new window starts.
        cap.ExpirationTime = StringEncoder.EncodeDateTime(SFSAPIData.ServerTime.AddSeconds(2));
        cap.AddEarnedGold(500);

        cap.SetLimitedGoldExpirationTime(null);
        Engine.Frames(30);
        Assert.Equal(500, cap.GoldEarned);
        Engine.Frames(60);

        Assert.Empty(Engine.Exceptions);
        Assert.Equal(0, cap.GoldEarned);
        double hours = (StringEncoder.DecodeDateTime(cap.ExpirationTime) - SFSAPIData.ServerTime).TotalHours;
        // The new window ends between 0.01 hours (36 s) short of the configured hours and exactly
        // the configured hours from now.
        Assert.InRange(hours, BalanceInterface.GetCurrentBalance().LimitedGoldTimeHours - 0.01, BalanceInterface.GetCurrentBalance().LimitedGoldTimeHours);
    }

    [Fact]
    public void TheTimedDoublerLastsLongerWithEachRenewalAndEndsAtItsExpiry()
    {
        Balance balance = BalanceInterface.GetCurrentBalance();
        // Start and step are hours and minutes turned into seconds. Refresh n lasts start + n ×
        // step, so 0 gives start and 2 gives start + 2 × step.
        float start = (balance.GoldDoublerStartTimeH * 60 + balance.GoldDoublerStartTimeM) * 60f;
        float step = (balance.GoldDoublerStepTimeH * 60 + balance.GoldDoublerStepTimeM) * 60f;
        Assert.Equal(new[] { start, start + 2 * step }, new[] { GoldDoublerItem.GetNewExpirationDateIntervalSeconds(0), GoldDoublerItem.GetNewExpirationDateIntervalSeconds(2) });

        User user = UserInterface.CurrentUser;
        // Two refreshes and an expiry two seconds away. The timer set here switches the doubler
        // off within the last sixty frames and resets the refresh count to 0.
        user.GoldDoublerNumRefreshes = 2;
        user.GoldDoublerExpirationDate = StringEncoder.EncodeDateTime(SFSAPIData.ServerTime.AddSeconds(2));
        GoldDoublerItem.SetGoldDoublerTimer();
        Engine.Frames(30);
        Assert.True(GoldDoublerItem.GoldDoublerActive);
        Engine.Frames(60);

        Assert.Empty(Engine.Exceptions);
        Assert.False(GoldDoublerItem.GoldDoublerActive);
        Assert.Equal(0, user.GoldDoublerNumRefreshes);
    }

    [Fact]
    public void AnOffersTriggerHoldsOnlyWhenTheWholeConditionIsMet()
    {
        User user = UserInterface.CurrentUser;
        SpecialOfferTrigger level = new SpecialOfferTrigger();
        // The level condition holds a long (5L); the others hold ints.
        level.Conditions.Add(SpecialOfferTrigger.ConditionType.ExpLevelReached, 5L);
        SpecialOfferTrigger lost = new SpecialOfferTrigger();
        // The trigger has two conditions, games considered and percent lost, and both are checked
        // by one call.
        lost.Conditions.Add(SpecialOfferTrigger.ConditionType.XPercentMultiGamesConsidered, 4);
        lost.Conditions.Add(SpecialOfferTrigger.ConditionType.XPercentMultiGamesLost, 50);
        SpecialOfferTrigger streak = new SpecialOfferTrigger();
        streak.Conditions.Add(SpecialOfferTrigger.ConditionType.XMultiGamesLosingStreak, 3);

        // First, every condition is one short: level 4, one loss in three games, and a streak of
        // -2. Each check returns a list that stays empty while its condition fails.
        user.Level = 4;
        user.statistics.LastRankingGameResults = new[] { true, true, false };
        RankingInterface.RankingData.WinningStreak = -2;
        Assert.Empty(SpecialOfferTrigger.ConditionExpLevelReached()(level));
        Assert.Empty(SpecialOfferTrigger.ConditionLostGamesPercent()(lost));
        Assert.Empty(SpecialOfferTrigger.ConditionLosingStreak()(streak));

        // Next, level 5, six results with three losses, and a streak of -3 meet every condition.
        user.Level = 5;
        user.statistics.LastRankingGameResults = new[] { true, true, false, false, true, false };
        RankingInterface.RankingData.WinningStreak = -3;
        Assert.Single(SpecialOfferTrigger.ConditionExpLevelReached()(level));
        // The lost-games check returns two entries for the trigger with two conditions.
        Assert.Equal(2, SpecialOfferTrigger.ConditionLostGamesPercent()(lost).Count);
        Assert.Single(SpecialOfferTrigger.ConditionLosingStreak()(streak));
        RankingInterface.RankingData.WinningStreak = 0; // the ranking's data outlives the test
    }

    [Fact]
    public void AnOpenedBoosterTurnsAllItsCardsFaceUpAndMarksTheNewOnes()
    {
        MainParser.Parse();
        DynamicTable table = new GameObject("BoosterTable").AddComponent<DynamicTable>();
        table.DisableManageElements = true;
        // A bare table whose cells are created from the OpenBoosterCardElement prefab through this
        // pool, with no shop around it.
        AbstractPool<DynamicTableElement> pool = new PrefabComponentPool<DynamicTableElement>(DynamicAssetsManager.Instance.Assets["Components"].Load<GameObject>("OpenBoosterCardElement"), table.transform);
        table.StartModify();
        // A 3 by 1 grid; each cell's data takes the pool, so EndModify creates three elements.
        table.InitializeRegularGrid(3, 1, 1.8f, 2.4f);
        for (int i = 0; i < 3; i++)
        {
            table.SetCellData(i, 0, new DynamicTableElementData { Pool = pool });
        }
        table.EndModify();
        for (int i = 0; i < 3; i++)
        {
            OpenBoosterCardElement element = (OpenBoosterCardElement)table.GetCellElement(i, 0);
            // Each element gets a card from the card manager showing cards 1 to 3; the glow and
            // flame are moved under the card so they follow it. Only the middle element is marked
            // new.
            element.AttachedCard = CardManager.Instance.PopCard();
            element.AttachedCard.Initialize(CardsInterface.GetCardById(i + 1));
            element.AttachedCard.transform.parent = element.transform;
            element.Glow.transform.parent = element.AttachedCard.transform;
            element.Flame.transform.parent = element.AttachedCard.transform;
            element.IsCardNew = i == 1;
        }
        OpenBoosterCardAnimation booster = new GameObject("OpenBooster").AddComponent<OpenBoosterCardAnimation>();
        booster.BackColors = booster.gameObject.AddComponent<OpenBoosterPerCardColors>();
        booster.Init(table);
        int finished = 0;

        // The callback runs once per card, so 120 frames later it has run three times.
        booster.ShowAllCards(MainMenuManager.Instance.MenuCamera, null, () => finished++);
        Engine.Frames(120);

        Assert.Empty(Engine.Exceptions);
        Assert.Equal(3, finished);
        OpenBoosterCardElement[] cards = table.GetComponentsInChildren<OpenBoosterCardElement>();
        Assert.All(cards, card => Assert.True(card.IsShown));
        // Only the middle element shows the new-card frame.
        Assert.Equal(new[] { false, true, false }, System.Array.ConvertAll(cards, card => card.NewCardFrame.activeSelf));
    }

    [Fact]
    public void TheGoldDoublerTabShowsTheOfferAndItsPurchaseStaysUnboughtWhenTheStoreDoesNotCharge()
    {
        // Tab3 holds the gold doubler's panel, which is searched for after the bar is shown.
        PlayerBar.Instance.CurrentTab = "Tab3";
        PlayerBar.Instance.Show(AvatarPart.MainAvatar, null);
        Engine.Frames(5);
        GoldDoublerPlayerBarTab tab = PlayerBar.Instance.GetComponentInChildren<GoldDoublerPlayerBarTab>();
        GoldDoublerItem panel = (GoldDoublerItem)tab.Table.GetCellElement(0, 0);
        Assert.Empty(Engine.Exceptions);
        // With no doubler running, the buy button shows and the refresh button is hidden.
        Assert.True(panel.BuyGoldDoublerButton.gameObject.activeSelf);
        Assert.False(panel.RefreshButton.gameObject.activeSelf);
        Bounds box = PlayerBar.Instance.Background.GetComponent<Renderer>().bounds;
        Bounds[] texts = System.Array.ConvertAll(panel.GetComponentsInChildren<TextMesh>(), text => text.GetComponent<Renderer>().bounds);
        // Every text's bounds lie inside the bar's background, and no two texts overlap, meaning
        // their ranges cross on x and y at once.
        Assert.All(texts, a => Assert.True(box.min.x <= a.min.x && a.max.x <= box.max.x && box.min.y <= a.min.y && a.max.y <= box.max.y));
        Assert.DoesNotContain(texts, a => System.Array.Exists(texts, b => a != b && a.min.x < b.max.x && b.min.x < a.max.x && a.min.y < b.max.y && b.min.y < a.max.y));

        // GoogleIAB is not set to succeed, so the store does not charge. The dialog shows
        // interface text 420 with newlines turned to spaces, and the doubler stays off with its
        // buy button shown.
        Tap(panel.BuyGoldDoublerButton.gameObject);

        Assert.Empty(Engine.Exceptions);
        Assert.True(MessageDialog.IsActive);
        Assert.Equal(LanguageManager.Instance.Text[Sheet.Interface, 420], MessageDialog.Message.Text.Replace("\n", " "));
        Assert.False(GoldDoublerItem.GoldDoublerActive);
        Assert.True(panel.BuyGoldDoublerButton.gameObject.activeSelf);
    }

    [Fact]
    public void ARenewedGoldDoublerLastsThePeriodOfTheRenewalsBeforeIt()
    {
        StartAgainPastTheBook();
        User user = UserInterface.CurrentUser;
        user.GoldDoublerNumRefreshes = 2;
        // Two refreshes and an hour left. Claiming counts a third refresh and sets the expiry to
        // refresh 2's interval from now, with ten seconds' leeway.
        user.GoldDoublerExpirationDate = StringEncoder.EncodeDateTime(SFSAPIData.ServerTime.AddHours(1));
        PlayerBar.Instance.CurrentTab = "Tab3";
        PlayerBar.Instance.Show(AvatarPart.MainAvatar, null);
        Engine.Frames(5);
        GoldDoublerItem panel = (GoldDoublerItem)PlayerBar.Instance.GetComponentInChildren<GoldDoublerPlayerBarTab>().Table.GetCellElement(0, 0);

        // The end of a renewal (a tap on Refresh plays particles that the stand-in's Resources lack).
        panel.ClaimGoldDoubler(null);

        Assert.Empty(Engine.Exceptions);
        Assert.Equal(3, user.GoldDoublerNumRefreshes);
        double seconds = (StringEncoder.DecodeDateTime(user.GoldDoublerExpirationDate) - SFSAPIData.ServerTime).TotalSeconds;
        Assert.InRange(seconds, GoldDoublerItem.GetNewExpirationDateIntervalSeconds(2) - 10, GoldDoublerItem.GetNewExpirationDateIntervalSeconds(2));
    }

    [Fact]
    public void ATapOnTheGoldDoublersUnlimitedOfferReachesTheStoreAndEndsUnpaid()
    {
        PlayerBar.Instance.CurrentTab = "Tab3";
        PlayerBar.Instance.Show(AvatarPart.MainAvatar, null);
        Engine.Frames(5);
        GoldDoublerItem panel = (GoldDoublerItem)PlayerBar.Instance.GetComponentInChildren<GoldDoublerPlayerBarTab>().Table.GetCellElement(0, 0);

        // Face bounds are the face's world box; half the extents off the centre still lies on the
        // face.
        Bounds face = panel.BuyUnlimitedButton.Face.bounds;
        Vector3 point = MainMenuManager.Instance.MenuCamera.WorldToScreenPoint(face.center - face.extents * 0.5f); // a point of its face besides its centre
        Input.Tap(point.x, point.y);
        Engine.Frames(30);

        Assert.Empty(Engine.Exceptions);
        Assert.True(MessageDialog.IsActive);
        Assert.Equal(LanguageManager.Instance.Text[Sheet.Interface, 420], MessageDialog.Message.Text.Replace("\n", " "));
        // The unpaid purchase leaves the unlimited doubler unset.
        Assert.False(GoldDoublerItem.GoldDoublerForever);
    }

    [Fact]
    public void ALoginWhoseOfferTriggerHoldsOpensTheOffersWindowWithItsTextsAndStorePriceAndItsBuyEndsUnpaid()
    {
        Assert.Null(MainMenuManager.Instance.TopMenu.GetComponent<OfferWindow>()); // the book's login shows no offer
        StartAgainPastTheBook();

        UserSpecialOffer offers = UserInterface.CurrentUser.SpecialOffer;
        // After the restart, the login's trigger started the downsell offer: its time left is
        // within 2 s of its Duration, and its window is on top.
        SpecialOfferData offer = offers.GetCurrentSpecialOffer();
        Assert.Empty(Engine.Exceptions);
        Assert.Equal("downsell", offer.OfferName);
        Assert.InRange(offers.GetRemainingTime().TotalSeconds, offer.Duration.TotalSeconds - 2, offer.Duration.TotalSeconds);
        Assert.Equal(OfferWindow.OfferWindowName, MainMenuManager.Instance.TopMenuName);
        // The top menu's EventCallback is the OfferWindow component.
        OfferWindow window = (OfferWindow)MainMenuManager.Instance.TopMenu.EventCallback;
        string[] texts = System.Array.ConvertAll(window.GetComponentsInChildren<TextMeshWrapper>(), text => text.Text);
        Assert.Contains(LanguageManager.Instance.Text[Sheet.Currency, 24], texts);
        OfferWindowConteiner container = window.GetComponentInChildren<OfferWindowConteiner>();
        // The header's character size is compared to three decimals.
        Assert.Equal(container.charSizeHeader, container.headerText.ScreenCharacterSize, 3); // not stretched with the header
        // The shown price comes from InAppBillingAND for the offer's in-app id, and there is one
        // CarouselAwardDancing per award id.
        Assert.Contains(texts, text => text.Contains(InAppBillingAND.Instance.GetPrice(offer.InAppId)));
        Assert.Equal(offer.AwardIds.Count, window.GetComponentsInChildren<CarouselAwardDancing>().Length);

        int diamonds = UserInterface.CurrentUser.Shards;
        // The first RectangleButton found is the buy. The unpaid purchase keeps the same offer
        // current and the diamonds unchanged.
        Tap(window.GetComponentInChildren<RectangleButton>().gameObject);
        Assert.Empty(Engine.Exceptions);
        Assert.True(MessageDialog.IsActive);
        Assert.Equal(LanguageManager.Instance.Text[Sheet.Interface, 420], MessageDialog.Message.Text.Replace("\n", " "));
        Assert.Same(offer, offers.GetCurrentSpecialOffer());
        Assert.Equal(diamonds, UserInterface.CurrentUser.Shards);
    }

    [Fact]
    public void AStartWithOnlyTheStarterOfferRunningOpensItsWindowWithItsTextsAndTimerAndItsCrossGivesBackTheCity()
    {
        // A new device whose Swrve resources start the starter offer at level 1 and keep the special offers' trigger
        // out of reach.
        Engine.Reset();
        // A subfolder of DataRoot, deleted with it in Dispose, holds this device's data and the
        // Swrve resources file that this start reads.
        Application.SetDataRoot(System.IO.Path.Combine(DataRoot, "starter"));
        System.IO.File.WriteAllText(System.IO.Path.Combine(Application.persistentDataPath, "swrve_resources.json"),
            "{\"balance.starter_pack\":{\"init_level\":\"1\"},\"special_offer.2\":{\"player_level\":\"50\"}}");
        StartScene.Create();
        Engine.Frames(10);
        StartAgainPastTheBook();

        Assert.Empty(Engine.Exceptions);
        // The special offer is not active because its trigger needs level 50, so the window on top
        // belongs to the starter offer.
        Assert.False(UserInterface.CurrentUser.SpecialOffer.IsOfferActive());
        OfferWindow window = (OfferWindow)MainMenuManager.Instance.TopMenu.EventCallback;
        Assert.Equal(SpecialOfferData.OfferType.Starter, window.SpecialOffer.Type);
        string[] texts = System.Array.ConvertAll(window.GetComponentsInChildren<TextMeshWrapper>(), text => text.Text);
        Assert.Contains(LanguageManager.Instance.Text[Sheet.Currency, 29], texts);
        Assert.Contains(texts, text => text.Contains(InAppBillingAND.Instance.GetPrice(UserStarterOffer.IAP_STARTER_OFFFER)));
        // The timer counts down to the starter offer's end on the server's real clock, so how far it got depends on the
        // machine: it reads at most the offer's length and no less than what is left now (a second's leeway for a sync).
        string[] shown = window.GetComponentInChildren<TimerComponent>().GetComponent<TextMeshWrapper>().Text.Split(':');
        double left = (StringEncoder.DecodeDateTime(UserInterface.CurrentUser.starterOffer.ExpirationTime) - SmartfoxScheduler.Instance.GetSynchronizedTime()).TotalSeconds;
        // The hh:mm:ss text is turned into seconds before the range check.
        Assert.InRange<double>(int.Parse(shown[0]) * 3600 + int.Parse(shown[1]) * 60 + int.Parse(shown[2]), left - 1, UserStarterOffer.OFFER_TIME_HOURS * 3600);

        // The cross closes the window and sixty frames let it fold. The city's main menu is on
        // top, and a tap on the avatar opens the player bar.
        Tap(window.transform.Find("Close/Cross").gameObject, 60); // the window folds away
        Assert.Equal("MainMenu", MainMenuManager.Instance.TopMenuName);
        Tap(AvatarPart.MainAvatar.AvatarImage);
        Assert.Empty(Engine.Exceptions);
        Assert.True(PlayerBar.Instance.gameObject.activeInHierarchy);
    }

    [Fact]
    public void TheNextOfferIsTheUnseenStarterThenAnUpSellForPayersOrADownSellForOthersThenAnyOther()
    {
        UserSpecialOffer offers = new UserSpecialOffer();
        SpecialOfferData starter = new SpecialOfferData(1, SpecialOfferData.OfferType.Starter);
        SpecialOfferData upSell = new SpecialOfferData(2, SpecialOfferData.OfferType.UpSell);
        SpecialOfferData downSell = new SpecialOfferData(3, SpecialOfferData.OfferType.DownSell);
        SpecialOfferData other = new SpecialOfferData(4, SpecialOfferData.OfferType.Other);
        // The list's order differs from the order of the expected picks, so the choice cannot just
        // follow the list.
        var all = new System.Collections.Generic.List<SpecialOfferData> { other, downSell, upSell, starter };

        Assert.Same(starter, offers.GetNextAvailableOffer(all));
        offers.IsStarterOfferSeen = true;
        // With the starter seen, a player without an in-app purchase gets the downsell.
        Assert.Same(downSell, offers.GetNextAvailableOffer(all));
        // One in-app purchase makes the player a payer, so the upsell comes next.
        UserInterface.CurrentUser.Actions[UserAction.PurchaseInApp] = 1;
        Assert.Same(upSell, offers.GetNextAvailableOffer(all));
        // Used ids are skipped. The downsell is not offered to a payer, so once the upsell and the
        // other offer are used, nothing is left and the answer is null.
        offers.UsedOffersIds.Add(upSell.Id);
        Assert.Same(other, offers.GetNextAvailableOffer(all));
        offers.UsedOffersIds.Add(other.Id);
        Assert.Null(offers.GetNextAvailableOffer(all));
    }

    [Fact]
    public void AStarterOfferStartsAtLoginOnceThePlayerHasTheLevelLastsTheConfiguredTimeAndOpensItsWindow()
    {
        Assert.False(UserInterface.CurrentUser.starterOffer.OfferInitialized);
        // Level 3 is synchronized with the restart, so the next login starts the starter offer.
        UserInterface.CurrentUser.Level = 3;
        StartAgainPastTheBook();

        UserStarterOffer starter = UserInterface.CurrentUser.starterOffer;
        Assert.Empty(Engine.Exceptions);
        Assert.True(starter.OfferInitialized && starter.OfferAvailable);
        // The time left equals OFFER_TIME_HOURS to two decimals.
        Assert.Equal(UserStarterOffer.OFFER_TIME_HOURS, starter.TimeRemaining().TotalHours, 2);
        Assert.True(starter.IsOfferAvailable());
        Assert.Equal(OfferWindow.OfferWindowName, MainMenuManager.Instance.TopMenuName);
    }

    [Fact]
    public void SwrvesUserResourcesFromItsDataFolderReplaceAnOffersProductTimeAndTriggerTheStarterPackAndTheShopsItemsAtTheStart()
    {
        Engine.Reset();
        // The resources file is written before the start. Offer 2 gets a new sku, 90 minutes and a
        // level-7 trigger. The starter pack's "3,,1" drops the empty entry, and its 90 minutes
        // become 1.5 hours. The store's "5, 6" is read despite the space.
        System.IO.File.WriteAllText(System.IO.Path.Combine(Application.persistentDataPath, "swrve_resources.json"),
            "{\"special_offer.2\": {\"sku\": \"com.offer.other\", \"time\": \"90\", \"player_level\": \"7\"}, \""
            + StarterPackResource.STARTER_PACK_RESOURCE_UID + "\": {\"rewards_id\": \"3,,1\", \"time\": \"90\"}, \"currency_store_config.1\": {\"config\": \"5, 6\"}}");
        StartScene.Create();
        Engine.Frames(10);

        Assert.Empty(Engine.Exceptions);
        SpecialOfferData offer = SpecialOfferInterface.GetSpecialOfferById(2);
        Assert.Equal("com.offer.other", offer.InAppId);
        Assert.Equal(90, offer.Duration.TotalMinutes);
        // player_level 7 leaves the trigger with a single condition whose value is 7L.
        Assert.Equal(7L, Assert.Single(offer.Trigger.Conditions).Value);
        Assert.Equal(new[] { 3, 1 }, UserStarterOffer.REWARDS_TO_PURHASE_IDS);
        Assert.Equal(1.5f, UserStarterOffer.OFFER_TIME_HOURS);
        Assert.Equal(new[] { 5, 6 }, CurrencyShopInterface.GetAllConfigurations()[0].ItemsID);
    }

    [Fact]
    public void TheGoldCapsPanelOffersTheVideoAtCapXThenShowsTheGoldItAdds()
    {
        // An 8 by 6 sprite serves as the box the panel fits into.
        GameObject box = new GameObject("Box", typeof(tk2dSprite));
        box.GetComponent<tk2dSprite>().dimensions = new Vector2(8f, 6f);
        GoldLimitElements panel = Object.Instantiate(DynamicAssetsManager.Instance.Assets["Components"].Load<GameObject>("GoldLimitElements")).GetComponent<GoldLimitElements>();
        GameRewardsCreator rewards = Object.Instantiate(DynamicAssetsManager.Instance.Assets["Rewards"].Load<GameObject>()).GetComponent<GameRewardsCreator>();
        UserInterface.CurrentUser.goldCap.ExpirationTime = StringEncoder.EncodeDateTime(SFSAPIData.ServerTime.AddHours(2));

        panel.SetUp(rewards);
        // At CapX the video button shows, and increaseGain already holds CapY minus CapX while
        // hidden.
        panel.FitToBox(GoldLimitElements.State.GoldLimitX, box);
        Engine.Frames(30);
        Assert.Empty(Engine.Exceptions);
        Assert.True(panel.GetComponentInChildren<RectangleButton>().gameObject.activeSelf);
        Assert.False(panel.increaseGain.gameObject.activeSelf);
        Assert.Equal((BalanceInterface.GetCurrentBalance().LimitedGoldCapY - BalanceInterface.GetCurrentBalance().LimitedGoldCapX).ToString(), panel.increaseGain.Text);

        // Increase hides the button and shows the gain.
        panel.HideLastAndShowNext(GoldLimitElements.State.Increase, box);
        Engine.Frames(60);
        Assert.Empty(Engine.Exceptions);
        Assert.False(panel.GetComponentInChildren<RectangleButton>(true).gameObject.activeSelf);
        Assert.True(panel.increaseGain.gameObject.activeSelf);

        // GoldLimitY puts up the gold doubler's award object, and the following switch to Increase
        // must remove it again.
        panel.HideLastAndShowNext(GoldLimitElements.State.GoldLimitY, box);
        Engine.Frames(60);
        Assert.Single(Object.FindObjectsOfType<Transform>(), t => t.name == "Award_GoldDoubler");
        panel.HideLastAndShowNext(GoldLimitElements.State.Increase, box);
        Engine.Frames(60);
        Assert.Empty(Engine.Exceptions);
        Assert.DoesNotContain(Object.FindObjectsOfType<Transform>(), t => t.name.StartsWith("Award_")); // the other ways to gain gold leave with their state
    }

    [Fact]
    public void APaidGoldDoublerGoesToTheServersCheckWhichRefusesIt()
    {
        string product = BalanceInterface.GetCurrentBalance().GoldDoublerInAppID;
        // A priced product for the doubler's in-app id, with purchases set to succeed, so the
        // store answers Purchased and hands over a token.
        GoogleIAB.Products.Add(new GoogleSkuInfo { productId = product, price = "5.99 USD", priceCurrencyCode = "USD", priceAmountMicros = 5990000 });
        GoogleIAB.PurchasesSucceed = true;
        SFSAPIExtensionInternal.IAP_VERIFICATION_STATUS? verdict = null;

        InAppBillingAND.Instance.PurchaseProduct(product, UserInterface.CurrentUser.UUID, delegate(GooglePurchase.GooglePurchaseState status, string token, string signature, string purchaseToken)
        {
            Assert.Equal(GooglePurchase.GooglePurchaseState.Purchased, status);
            // The purchase token goes to the server, whose check answers NEGATIVE, and the dialog
            // shown after payment reports it.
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
    public void ABoosterBoughtForGoldOpensItsCardsFaceUpAndTheyJoinTheAlbumAndTheSavedProfile()
    {
        User user = UserInterface.CurrentUser;
        // Exactly the booster's gold price, so the purchase leaves 0.
        user.Gold = BoosterShop.LotteryBooster.GoldPrice;
        int album = user.CardsAlbum.Count;
        // One card is drawn per entry of LotteryCardRarityValues.
        int drawn = BalanceInterface.GetCurrentBalance().LotteryCardRarityValues.Count;
        OpenFactionShop();
        // The boosters tab of the marketplace, opened from the factions page.
        Tap(CardMenuHelper.MarketplaceMenu.transform.Find("Tabs/BoostersMenu").gameObject);
        BoosterShop shop = CardMenuHelper.MarketplaceMenu.GetComponentInChildren<BoosterShop>();

        Tap(shop.GoldButton.gameObject);
        Engine.Frames(120);

        Assert.Empty(Engine.Exceptions);
        Assert.Equal(0, user.Gold);
        Assert.Equal(album + drawn, user.CardsAlbum.Count);
        Assert.Equal(drawn, shop.CardsNumber.CurrentValue);
        OpenBoosterCardElement[] cards = shop.OpenedTable.GetComponentsInChildren<OpenBoosterCardElement>();
        Assert.Equal(drawn, cards.Length);
        Assert.All(cards, card => Assert.True(card.IsShown));
        // The profile's u_g on the server is 0 as well, so the spend was stored.
        Assert.Equal(0, server.Accounts[0].Profile.GetInt("u_g"));
    }

    [Fact]
    public void AtTheGoldCapThePlayerBarShowsTheCapsPanelWhoseVideoOfferSaysThatNoVideoIsLoaded()
    {
        // Earning CapX reaches the cap, so the bar shows the cap's panel with interface text 789.
        UserInterface.CurrentUser.goldCap.AddEarnedGold(BalanceInterface.GetCurrentBalance().LimitedGoldCapX);
        PlayerBar.Instance.Show(AvatarPart.MainAvatar, null);
        Engine.Frames(5);
        GoldLimitElements panel = PlayerBar.Instance.GetComponentInChildren<GoldLimitElements>();
        Assert.Empty(Engine.Exceptions);
        Assert.Equal(LanguageManager.Instance.Text[Sheet.Interface, 789], panel.topText.Text);
        // The timer text keeps character size 2, compared to three decimals.
        Assert.Equal(2f, panel.GetComponentInChildren<TimerComponent>().GetComponent<TextMeshWrapper>().ScreenCharacterSize, 3); // not shrunk with its frame

        // The tap shows title text 882 and leaves the cap unextended.
        Tap(panel.GetComponentInChildren<RectangleButton>().gameObject);
        Engine.Frames(30);

        Assert.Empty(Engine.Exceptions);
        Assert.True(panel.titleText.gameObject.activeSelf);
        Assert.Equal(LanguageManager.Instance.Text[Sheet.Interface, 882], panel.titleText.Text);
        Assert.False(UserInterface.CurrentUser.goldCap.GoldCapExtended);
    }
}
