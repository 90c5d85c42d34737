/*
 * Drives the card album's screens through the running scene as a player would, by queued drags and
 * taps with frames advanced until the input is played and the menus settle. Each test first starts
 * the game with chosen bars, gold and album cards, and then opens the forge, decraft, fusion or
 * card choose window. The checks read the user in memory, the menu on top and the engine's caught
 * exceptions. Three tests also read the profile back from the test's server to see that a change
 * was synchronized. Shared helpers turn world positions into screen points, play a drag to its end
 * and look up gallery cards by id.
 */
using System.Collections.Generic;
using System.Linq;
using GameServer;
using PlayerInfoParser;
using UnityEngine;
using Xunit;

/// <summary>
/// The card album's screens from the start: the forge (forge and melt), the decraft and the card choose window.
/// </summary>
public class AlbumTests : SceneTest
{
    /// <summary>
    /// xUnit builds a new instance of the class for each test, so every test starts its own server;
    /// the synchronization checks read its first account.
    /// </summary>
    private readonly Server server = Server.Start();

    public AlbumTests()
    {
        // Runs before every test, since xUnit calls the constructor once per test.
        BuildConfig.ReadFromFile();
    }

    /// <summary>Starts the game and gives the player bars, gold and an album of a copy of each card (the first of each type asked).</summary>
    private static User StartGame(int bars, int gold, params CardType[] cards)
    {
        // One copy of each type asked; StartGame(10, 0, 3, CardType.Mercenary) would instead put
        // three copies of the first mercenary in the album.
        return StartGame(bars, gold, 1, cards);
    }

    private static User StartGame(int bars, int gold, int copies, params CardType[] cards)
    {
        StartScene.Create();
        // Ten frames let the start scene come up before the tutorial book is left and the current
        // user is read.
        Engine.Frames(10);
        LeaveTutorialBook();
        User user = UserInterface.CurrentUser;
        user.Bars = bars;
        user.Gold = gold;
        // The cards asked for in place of the new player's starting album.
        user.CardsAlbum.Clear();
        foreach (CardType type in cards)
        {
            for (int i = 0; i < copies; i++)
            {
                // Each copy is a clone of the first catalogue card of the type; with copies 3 and
                // two types the album gets six cards, three of each, in the order of the types.
                user.AddCardToAlbum(CardsInterface.GetAllCards().Values.First(c => c.Type == type).Clone());
            }
        }
        return user;
    }

    private static User ReadProfileAgain()
    {
        // Asks for the profile again with an empty callback and waits five frames, then returns
        // the current user, so that the checks after it see what the server answered.
        PlayerInfoSynchronizer.RetrievePlayerInfoFromSmartfoxSDK(delegate() { });
        Engine.Frames(5);
        return UserInterface.CurrentUser;
    }

    private static ForgeMenu OpenForge()
    {
        // The album is made the current menu first; its forge submenu is entered after, and two
        // frames pass before the ForgeMenu is looked up.
        CardMenuHelper.ChangeMenuWithFade("CardAlbum");
        CardMenuHelper.CardAlbum.GetSubmenu("ForgeMenu").Enter();
        Engine.Frames(2);
        return Object.FindObjectOfType<ForgeMenu>();
    }

    private static Vector2 Screen(GameObject target)
    {
        // Turns the target's world position into a pixel point through the menu camera, the space
        // in which the queued input is given.
        return MainMenuManager.Instance.MenuCamera.WorldToScreenPoint(target.transform.position);
    }

    private static void Drag(GameObject from, GameObject to)
    {
        // The drag is queued in 5 steps; frames run until the queue is empty and ten more let the
        // drop settle, so callers can check the result at once.
        Input.Drag(Screen(from), Screen(to), 5);
        while (Input.HasQueuedInput) Engine.Frame();
        Engine.Frames(10);
    }

    private static void Tap(GameObject target)
    {
        Tap(target, 2);
    }

    private static Card GalleryCard(ForgeMenu forge, int id)
    {
        // Only the elements the gallery has created are searched, and First throws when no card of
        // the id is among them, so a card not yet created fails the lookup.
        return forge.Gallery.GetCurrentlyCreatedElements().Cast<CardAlbumElement>().Select(e => e.cardGraphic).First(c => c.Data.Id == id);
    }

    [Fact]
    public void ACardDraggedIntoTheForgeAndConfirmedCostsItsPriceInBarsAndIsClaimedIntoTheAlbum()
    {
        User user = StartGame(1000, 0, CardType.Mercenary);
        CardData card = user.CardsAlbum[0];
        ForgeMenu forge = OpenForge();
        Assert.NotEmpty(forge.Gallery.GetCurrentlyCreatedElements());
        int price = BalanceInterface.GetCurrentBalance().GetForgePrice(card);

        Drag(GalleryCard(forge, card.Id).gameObject, forge.ForgeSlot.gameObject);
        // After the drop, the user's card to forge is the album's own object, not a copy of it.
        Assert.Same(user.CardsAlbum[0], user.CardToForge);
        Tap(forge.Button.gameObject);
        Engine.Frames(10);
        Assert.Equal(1000 - price, user.Bars);
        // The caught exceptions are joined into the failure message so that a failing run shows
        // them.
        Assert.True(Engine.Exceptions.Count == 0, string.Join("\n----\n", Engine.Exceptions.Select(e => e.ToString())));
        Assert.Equal("ForgeResult", MainMenuManager.Instance.TopMenuName);
        CardData forged = user.ForgeCardToClaim;
        Assert.Equal(card.Id, forged.Id);

        // Two hundred frames let the result screen finish before its button is tapped; the tap
        // claims the forged card.
        Engine.Frames(200);
        Tap(MainMenuManager.Instance.TopMenu.GetComponentInChildren<RectangleButton>().gameObject);
        Engine.Frames(10);
        Assert.Contains(forged, user.CardsAlbum);
        // One starting mercenary and one forged card give two cards; the claim is then cleared and
        // the album is back on top.
        Assert.Equal(2, user.CardsAlbum.Count);
        Assert.Null(user.ForgeCardToClaim);
        Assert.Equal("CardAlbum", MainMenuManager.Instance.TopMenuName);

        // The server keeps the profile as synchronized: the bars paid and the album with the forged card.
        User stored = new User();
        // A fresh User is filled from the stored profile of the server's first account by the two
        // parsers, each cleared before it parses, so the check sees only what the server kept.
        foreach (SubParser parser in new SubParser[] { new CardsAlbumParser(), new ForgeParser() })
        {
            parser.Clear(ref stored);
            parser.Parse(server.Accounts[0].Profile, ref stored, 1);
        }
        Assert.Equal(1000 - price, stored.Bars);
        Assert.Equal(2, stored.CardsAlbum.Count);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void ASecondForgeResultShowsOnlyItsOwnCard()
    {
        User user = StartGame(1000, 0, CardType.Mercenary);
        // Each round forges the same first album card, which stays in the album, and claims the
        // result; each result screen must hold one Card, not the earlier round's as well.
        for (int i = 0; i < 2; i++)
        {
            ForgeMenu forge = OpenForge();
            Drag(GalleryCard(forge, user.CardsAlbum[0].Id).gameObject, forge.ForgeSlot.gameObject);
            Tap(forge.Button.gameObject);
            Engine.Frames(200);
            Assert.Equal("ForgeResult", MainMenuManager.Instance.TopMenuName);
            Assert.Single(MainMenuManager.Instance.TopMenu.GetComponentsInChildren<Card>());
            Tap(MainMenuManager.Instance.TopMenu.GetComponentInChildren<RectangleButton>().gameObject, 10);
        }
        // The starting card plus two forged cards.
        Assert.Equal(3, user.CardsAlbum.Count);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void AForgeResultLeftUnclaimedIsShownAndClaimedWhenTheAlbumOpensAfterANewStart()
    {
        User user = StartGame(1000, 0, CardType.Mercenary);
        user.FUF_Status.IsFinished = true; // past the tutorial book, so that the new start ends in the city
        ForgeMenu forge = OpenForge();
        Drag(GalleryCard(forge, user.CardsAlbum[0].Id).gameObject, forge.ForgeSlot.gameObject);
        Tap(forge.Button.gameObject);
        Engine.Frames(10);
        Assert.Equal("ForgeResult", MainMenuManager.Instance.TopMenuName);

        // The scene is reset and started again while the forged card is still unclaimed; opening
        // the album after the new start must show the result screen first.
        Engine.Reset();
        StartScene.Create();
        Engine.Frames(30);
        CardMenuHelper.ChangeMenuWithFade("CardAlbum");
        Engine.Frames(200);
        Assert.Equal("ForgeResult", MainMenuManager.Instance.TopMenuName);
        Tap(MainMenuManager.Instance.TopMenu.GetComponentInChildren<RectangleButton>().gameObject);
        Engine.Frames(10);
        Assert.Empty(Engine.Exceptions);
        Assert.Null(UserInterface.CurrentUser.ForgeCardToClaim);
        // The starting card and the claimed one.
        Assert.Equal(2, UserInterface.CurrentUser.CardsAlbum.Count);
        Assert.Equal("CardAlbum", MainMenuManager.Instance.TopMenuName);
    }

    [Fact]
    public void CardsMeltedAfterTheConfirmationLeaveTheAlbumAndRaiseTheBarsByTheirValue()
    {
        int deck = BalanceInterface.GetCurrentBalance().CardsCountInDeck;
        // With deck + 1 copies of the mercenary, melting one leaves exactly deck cards, as checked
        // below; a deck of 30 would start with 31 copies and end with 30.
        User user = StartGame(10, 0, deck + 1, CardType.Mercenary);
        CardData card = user.CardsAlbum[0];
        ForgeMenu forge = OpenForge();

        Drag(GalleryCard(forge, card.Id).gameObject, forge.MeltSlot.gameObject);
        Assert.Single(user.CardsToMelt);
        Tap(forge.MeltButton.gameObject);
        // The melt asks for a confirmation in the dialog at index 1; its first button confirms it.
        DialogBox dialog = (DialogBox)MainMenuManager.Instance.dialogs[1];
        Tap(dialog.Buttons[0].gameObject);
        Engine.Frames(10);

        // The bars rise from 10 by the melted card's forge value, which for the rarities in the
        // price test below is a quarter of the forge price.
        Assert.Equal(10 + BalanceInterface.GetCurrentBalance().GetForgeValue(card), user.Bars);
        Assert.Equal(deck, user.CardsAlbum.Count);
        Assert.Empty(user.CardsToMelt);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void ACardOfTheDeckMeltedLeavesTheChosenDeckItsCardsFromTheAlbum()
    {
        // A new player's album is the deck; a booster's card makes one more.
        StartScene.Create();
        Engine.Frames(10);
        LeaveTutorialBook();
        User user = UserInterface.CurrentUser;
        user.AddCardToAlbum(user.CardsAlbum[0].Clone());
        // A card whose id is in the album once, so that melting it leaves no card of that id.
        CardData card = user.CardsAlbum.First(c => user.CardsAlbum.Count(a => a.Id == c.Id) == 1);
        ForgeMenu forge = OpenForge();

        Drag(GalleryCard(forge, card.Id).gameObject, forge.MeltSlot.gameObject);
        Tap(forge.MeltButton.gameObject);
        Tap(((DialogBox)MainMenuManager.Instance.dialogs[1]).Buttons[0].gameObject);
        Engine.Frames(10);

        Assert.DoesNotContain(user.CardsAlbum, c => c.Id == card.Id);
        Assert.True(CardMenuHelper.HasCorrectDeck(false));
        // For each card of the chosen deck, the album still holds at least as many cards of its id
        // as the deck uses.
        Assert.All(user.ChoosenDeck.Cards, c => Assert.True(user.CardsAlbum.Count(a => a.Id == c.Id) >= user.ChoosenDeck.Cards.Count(d => d.Id == c.Id)));
        Assert.Empty(Engine.Exceptions);
    }

    private static DecraftSkillWrapper ShowDecraft(CardData card, DecraftMenu.FinishDelegate onFinish)
    {
        // Opens the forge so that the album menu exists, shows the decraft for the card with the
        // album's avatar, and after 30 frames returns the first skill wrapper.
        OpenForge();
        DecraftMenu.Instance.ShowDecraftMenu(Object.FindObjectOfType<CardAlbumMenu>().Avatar, card, onFinish);
        Engine.Frames(30);
        return DecraftMenu.Instance.SkillWrappers[0];
    }

    private static void DragVertically(GameObject target, float pixels)
    {
        Vector2 from = Screen(target);
        Input.Drag(from, from + new Vector2(0, pixels), 5);
        while (Input.HasQueuedInput) Engine.Frame();
        Engine.Frames(5);
    }

    /// <summary>A copy of a hero with one skill of its own and, added, the skill of another card.</summary>
    private static CardData CardWithAnAddedSkill(User user)
    {
        // Only catalogue cards with exactly one skill are used, so that Skills[0] is each card's
        // only skill; the added skill comes from the first of them whose skill id differs from the
        // hero's, and it is cloned before it is added.
        CardData[] withSkill = CardsInterface.GetAllCards().Values.Where(c => c.Skills.Count == 1).ToArray();
        CardData card = withSkill.First(c => c.Type == CardType.Hero).Clone();
        card.Skills.Add(withSkill.First(c => c.Skills[0].Id != card.Skills[0].Id).Skills[0].Clone());
        user.AddCardToAlbum(card);
        return card;
    }

    [Fact]
    public void ADecraftFromTheZoomRemovesTheAddedSkillChargesItsGoldAndIsSaved()
    {
        // No cards and 1000 gold: the album holds only the card made below.
        User user = StartGame(0, 1000);
        CardData card = CardWithAnAddedSkill(user);
        ForgeMenu forge = OpenForge();
        Tap(GalleryCard(forge, card.Id).gameObject);
        Engine.Frames(5);
        Assert.Equal("ZoomMenu", MainMenuManager.Instance.TopMenuName);
        Assert.Same(card, ZoomMenu.Instance.Card);
        Tap(ZoomMenu.Instance.DecraftButton.gameObject);
        Engine.Frames(30);
        Assert.Equal("DecraftMenu", MainMenuManager.Instance.TopMenuName);
        DecraftSkillWrapper added = DecraftMenu.Instance.SkillWrappers[1];
        // The hero's own skill cannot be chosen for the decraft, while the added skill starts
        // chosen.
        Assert.Equal(DecraftSkillWrapper.State.Blocked, DecraftMenu.Instance.SkillWrappers[0].CurrentState);
        Assert.Equal(DecraftSkillWrapper.State.Choosen, added.CurrentState);

        // A drag of -100 pixels on the added skill's icon unchooses it and turns the decraft
        // button inactive; a drag of +100 chooses it again.
        DragVertically(added.SkillObject.Icon.gameObject, -100);
        Assert.Equal(DecraftSkillWrapper.State.Normal, added.CurrentState);
        Assert.Equal(ButtonState.Nonactive, DecraftMenu.Instance.DecraftButton.state);
        DragVertically(added.SkillObject.Icon.gameObject, 100);
        Assert.Equal(DecraftSkillWrapper.State.Choosen, added.CurrentState);

        Tap(DecraftMenu.Instance.DecraftButton.gameObject);
        // The purchase dialog is found at the DEFUSION index of the dialog list, and its second
        // button is tapped to pay.
        PurchaseDialog dialog = (PurchaseDialog)MainMenuManager.Instance.dialogs[(int)DialogMenuManager.Type.DEFUSION];
        Tap(dialog.Buttons[1].gameObject);
        Engine.Frames(30);

        Assert.Equal(1000 - BalanceInterface.GetCurrentBalance().DefusionCostOneSkill, user.Gold);
        CardData after = user.CardsAlbum.Single(c => c.Id == card.Id);
        // One card of the id is left, with only the hero's own skill; the original object is no
        // longer in the album, so another object has taken its place.
        Assert.Equal(new[] { card.Skills[0].Id }, after.Skills.Select(s => s.Id));
        Assert.DoesNotContain(card, user.CardsAlbum);
        Assert.Equal("CardAlbum", MainMenuManager.Instance.TopMenuName);

        // The profile read again from the server has the gold paid and the card without its added skill.
        User read = ReadProfileAgain();
        Assert.Equal(user.Gold, read.Gold);
        Assert.Equal(new[] { card.Skills[0].Id }, read.CardsAlbum.Single(c => c.Id == card.Id).Skills.Select(s => s.Id));
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void TheDecraftOpenedAgainKeepsItsSkillMask()
    {
        User user = StartGame(0, 0);
        CardData card = CardWithAnAddedSkill(user);
        ShowDecraft(card, null);
        // The mask scale of the first showing is kept to compare with the second showing, which
        // comes after a back tap to the album.
        Vector3 scale = DecraftMenu.Instance.SkillScroll.BottomEdge.Mask.transform.localScale;
        Tap(DecraftMenu.Instance.Header.BackButton.gameObject, 30);
        Assert.Equal("CardAlbum", MainMenuManager.Instance.TopMenuName);

        ShowDecraft(card, null);
        Assert.Equal(scale, DecraftMenu.Instance.SkillScroll.BottomEdge.Mask.transform.localScale);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void AfterAGalleryScrollATapOnTheZoomsCardClosesItAndLeavesNoCardUnderIt()
    {
        User user = StartGame(0, 0);
        // A clone of every catalogue card fills the gallery so that it has room to scroll.
        foreach (CardData card in CardsInterface.GetAllCards().Values) user.AddCardToAlbum(card.Clone());
        ForgeMenu forge = OpenForge();
        // A leftward swipe of 740 pixels over 10 steps at height 550, inside the default 1024 by
        // 768 screen, scrolls the gallery before the fourth created element is zoomed.
        Input.Drag(new Vector2(875, 550), new Vector2(135, 550), 10);
        while (Input.HasQueuedInput) Engine.Frame();
        Engine.Frames(30);

        ZoomAndClose(forge.Gallery.GetCurrentlyCreatedElements().Cast<CardAlbumElement>().ElementAt(3).cardGraphic.gameObject);
    }

    /// <summary>A tap on card opens the zoom; a tap on the zoom's card closes it and leaves no card under it.</summary>
    private static void ZoomAndClose(GameObject card)
    {
        Tap(card);
        Engine.Frames(5);
        Assert.Equal("ZoomMenu", MainMenuManager.Instance.TopMenuName);
        Tap(ZoomMenu.Instance.CardObject.gameObject);
        Engine.Frames(5);
        Assert.Equal("CardAlbum", MainMenuManager.Instance.TopMenuName);
        // Inactive children are searched too, so no Card may be left under the zoom, whether shown
        // or hidden.
        Assert.Empty(ZoomMenu.Instance.GetComponentsInChildren<Card>(true));
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void ACardDraggedOutOfTheForgeSlotIsBackInTheGalleryWithItsCountAndATapOnItsZoomsCardClosesIt()
    {
        User user = StartGame(0, 0, 2, CardType.Mercenary);
        ForgeMenu forge = OpenForge();
        Drag(GalleryCard(forge, user.CardsAlbum[0].Id).gameObject, forge.ForgeSlot.gameObject);
        // The card in the forge slot is dragged out to (512, 600) and dropped away from any slot,
        // which sends it back to the gallery.
        Input.Drag(Screen(forge.ForgeSlot.gameObject), new Vector2(512, 600), 5);
        while (Input.HasQueuedInput) Engine.Frame();
        Engine.Frames(10);

        // With two copies, the gallery element shows x2 again once the forge card is back.
        Assert.Equal("x2", GalleryCard(forge, user.CardsAlbum[0].Id).GetComponentInParent<CardAlbumElement>().CountText.Text);
        ZoomAndClose(GalleryCard(forge, user.CardsAlbum[0].Id).gameObject);
    }

    [Fact]
    public void TheForgeCardDroppedBackOnItsSlotStaysAndAMeltAfterItsMoveToTheMeltSlotLeavesTheNextForgeCard()
    {
        User user = StartGame(0, 0, 3, CardType.Mercenary);
        int id = user.CardsAlbum[0].Id;
        ForgeMenu forge = OpenForge();
        Drag(GalleryCard(forge, id).gameObject, forge.ForgeSlot.gameObject);
        // A drag of 20 pixels right and up from the slot drops the card back on it, so it stays
        // the card to forge.
        Input.Drag(Screen(forge.ForgeSlot.gameObject), Screen(forge.ForgeSlot.gameObject) + new Vector2(20, 20), 5);
        while (Input.HasQueuedInput) Engine.Frame();
        Engine.Frames(10);
        Assert.NotNull(user.CardToForge);
        Assert.Same(user.CardToForge, forge.ForgeSlot.CardInside.Data);
        Input.Drag(Screen(forge.ForgeSlot.gameObject), new Vector2(512, 600), 5);
        while (Input.HasQueuedInput) Engine.Frame();
        Engine.Frames(10);
        // All three copies are back in the gallery.
        Assert.Equal("x3", GalleryCard(forge, id).GetComponentInParent<CardAlbumElement>().CountText.Text);

        // A card to the forge, moved to the melt slot, then a card to the forge and one to the melt slot.
        Drag(GalleryCard(forge, id).gameObject, forge.ForgeSlot.gameObject);
        Drag(forge.ForgeSlot.CardInside.gameObject, forge.MeltSlot.gameObject);
        Drag(GalleryCard(forge, id).gameObject, forge.ForgeSlot.gameObject);
        Drag(GalleryCard(forge, id).gameObject, forge.MeltSlot.gameObject);
        // The card moved from the forge slot and the one dragged straight to the melt slot.
        Assert.Equal(2, user.CardsToMelt.Count);
        Assert.Same(user.CardToForge, forge.ForgeSlot.CardInside.Data);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void TheCardChooseWindowZoomsATappedCardAndHandsBackTheCardScrolledToItsMiddle()
    {
        StartGame(0, 0);
        List<CardData> cards = CardsInterface.GetAllCards().Values.Take(5).ToList();
        var picked = new List<CardData>();

        // Five catalogue cards in choose mode; the chosen card is handed to picked.Add.
        CardChooseWindow.ShowForDailyTask(cards, CardChooseWindow.ButtonMode.Choose, 1, 50, picked.Add);
        Engine.Frames(20);
        // The window is the top menu's event callback.
        CardChooseWindow window = (CardChooseWindow)MainMenuManager.Instance.TopMenu.EventCallback;
        Tap(window.CardSet.GetCellElement(1, 0).gameObject);
        Engine.Frames(5);
        Assert.Same(cards[1], ZoomMenu.Instance.Card);
        // A tap on the window closes the zoom and leaves the window on top.
        Tap(window.gameObject);
        Assert.Equal("CardChooseWindow", MainMenuManager.Instance.TopMenuName);

        // A slow swipe from a card by one card to the left centres the next card and opens no zoom.
        Vector2 from = Screen(window.CardSet.GetCellElement(1, 0).gameObject);
        // cell is the screen offset from the second card to the third; a drag by minus that offset
        // over 60 steps moves the set one card to the left, so cards[2] is in the middle when OK
        // is tapped.
        Vector2 cell = Screen(window.CardSet.GetCellElement(2, 0).gameObject) - from;
        Input.Drag(from, from - cell, 60);
        while (Input.HasQueuedInput) Engine.Frame();
        Engine.Frames(20);
        Assert.Equal("CardChooseWindow", MainMenuManager.Instance.TopMenuName);
        Tap(window.OkButton.gameObject);
        Engine.Frames(20);
        Assert.Equal(new[] { cards[2] }, picked);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void ForgePricesAndMeltValuesFollowTheFactureAndAHeroIsPricedByItsOwnPrice()
    {
        StartGame(0, 0);
        Balance balance = BalanceInterface.GetCurrentBalance();
        CardData card = CardsInterface.GetAllCards().Values.First(c => c.Type == CardType.Mercenary).Clone();
        var prices = new List<int>();
        var values = new List<int>();
        foreach (CardRarity rarity in new[] { CardRarity.Base, CardRarity.Common, CardRarity.Uncommon, CardRarity.Rare })
        {
            card.Rarity = rarity;
            prices.Add(balance.GetForgePrice(card));
            values.Add(balance.GetForgeValue(card));
        }
        // Each rarity step multiplies the price by four, from 4 to 256, and each melt value is a
        // quarter of its price, from 1 to 64.
        Assert.Equal(new[] { 4, 16, 64, 256 }, prices);
        Assert.Equal(new[] { 1, 4, 16, 64 }, values);

        // A hero's price is its own ForgePrice, and it has no melt value.
        card.Type = CardType.Hero;
        card.ForgePrice = 123;
        Assert.Equal(123, balance.GetForgePrice(card));
        Assert.Equal(0, balance.GetForgeValue(card));
    }

    [Fact]
    public void AHeroDroppedOnTheMeltSlotIsRefusedAndGoesBackToTheGallery()
    {
        User user = StartGame(0, 0, CardType.Hero);
        CardData hero = user.CardsAlbum[0];
        ForgeMenu forge = OpenForge();

        Card dragged = GalleryCard(forge, hero.Id);
        Drag(dragged.gameObject, forge.MeltSlot.gameObject);
        Assert.Empty(user.CardsToMelt);
        Assert.True(forge.MeltSlot.isEmpty());
        // The dragged card hangs under a gallery element again.
        Assert.NotNull(dragged.transform.parent.GetComponent<CardAlbumElement>());
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void APlayerWhoCannotPayIsRefusedTheForgeAndTheDecraft()
    {
        User user = StartGame(0, 0, CardType.Mercenary);
        CardData card = user.CardsAlbum[0];
        ForgeMenu forge = OpenForge();
        Drag(GalleryCard(forge, card.Id).gameObject, forge.ForgeSlot.gameObject);
        Tap(forge.Button.gameObject);
        Engine.Frames(10);
        // With no bars the forge is refused: nothing is paid, nothing waits to be claimed and the
        // card stays in the forge slot.
        Assert.Equal(0, user.Bars);
        Assert.Null(user.ForgeCardToClaim);
        Assert.Same(card, user.CardToForge);
        DialogBox refusal = (DialogBox)MainMenuManager.Instance.dialogs[1];
        // The refusal text is compared with an entry of the Currency sheet; the decraft's refusal
        // below shows another entry of the same sheet in the same dialog object.
        Assert.Equal(LanguageManager.Instance.Text[Sheet.Currency, 43], refusal.Message.Text);
        Tap(refusal.Buttons[0].gameObject);
        Assert.Equal("CardAlbum", MainMenuManager.Instance.TopMenuName);
        // After the dismissal, the album takes input again.
        Assert.False(MainMenuManager.Instance.TopMenu.BlockInput);

        CardData skilled = CardWithAnAddedSkill(user);
        bool finished = false;
        // The finish callback sets finished; it must not run when the decraft is refused.
        ShowDecraft(skilled, (defused, b, a) => finished = true);
        Tap(DecraftMenu.Instance.DecraftButton.gameObject);
        Tap(((PurchaseDialog)MainMenuManager.Instance.dialogs[(int)DialogMenuManager.Type.DEFUSION]).Buttons[1].gameObject);
        Engine.Frames(30);
        Assert.False(finished);
        Assert.Equal(2, skilled.Skills.Count);
        Assert.Contains(skilled, user.CardsAlbum);
        Assert.Equal(LanguageManager.Instance.Text[Sheet.Currency, 41], refusal.Message.Text);
        Tap(refusal.Buttons[0].gameObject);
        Assert.Equal("DecraftMenu", MainMenuManager.Instance.TopMenuName);
        Assert.Empty(Engine.Exceptions);
    }

    /// <summary>Puts a hero with free skill slots and copies of a mercenary whose skill fits one in the album, opens the fusion and drags both into their slots.</summary>
    private static AnimatedFusionMenu PrepareFusion(User user, int copies, out CardData hero, out CardData mercenary)
    {
        hero = CardsInterface.GetAllCards().Values.First(c => c.Type == CardType.Hero && c.FreeSkillSlots.Count > 0).Clone();
        user.AddCardToAlbum(hero);
        // The hero is copied to a local because C# does not allow an out parameter inside a
        // lambda.
        CardData free = hero;
        // A mercenary whose first skill's activation is one of the hero's free skill slots.
        CardData kind = CardsInterface.GetAllCards().Values.First(c => c.Type == CardType.Mercenary && free.FreeSkillSlots.Contains(c.Skills[0].Activation));
        for (int i = 0; i < copies; i++) user.AddCardToAlbum(kind.Clone());
        // The first album card of the mercenary's id is the one dragged into the slot for all its
        // copies.
        mercenary = user.CardsAlbum.First(c => c.Id == kind.Id);
        OpenForge();
        CardMenuHelper.CardAlbum.GetSubmenu("CardFusionMenu").Enter();
        Engine.Frames(2);
        AnimatedFusionMenu fusion = Object.FindObjectOfType<AnimatedFusionMenu>();
        // The hero goes to the hero slot and the mercenary to the mercenary slot, each found among
        // the fusion gallery's created elements.
        foreach (CardData card in new[] { hero, mercenary })
        {
            Card shown = fusion.Gallery.GetCurrentlyCreatedElements().Cast<CardAlbumElement>().Select(e => e.cardGraphic).First(c => c.Data.Id == card.Id);
            Drag(shown.gameObject, (card == hero ? fusion.HeroSlot : fusion.MercenarySlot).gameObject);
        }
        return fusion;
    }

    [Fact]
    public void AFusionGivesTheHeroTheMercenarysSkillAfterItsTimeAndIsSaved()
    {
        Balance balance = BalanceInterface.GetCurrentBalance();
        User user = StartGame(0, 5000);
        AnimatedFusionMenu fusion = PrepareFusion(user, balance.GetRequiredCardsForFusion(user), out CardData hero, out CardData mercenary);
        Skill skill = mercenary.Skills[0];
        Assert.Equal(skill.Name, fusion.SkillButton.GetComponentInChildren<TextMesh>().text);

        // Below the fusion's level, the player is told the level it needs.
        user.Level = balance.GetMinLevelForFusion(1) - 1;
        Tap(fusion.Button.gameObject);
        Engine.Frames(10);
        DialogBox dialog = (DialogBox)MainMenuManager.Instance.dialogs[1];
        Assert.True(dialog.IsActive);
        Assert.Contains(balance.GetMinLevelForFusion(1).ToString(), dialog.Message.Text);
        Tap(dialog.Buttons[0].gameObject);

        user.Level = balance.GetMinLevelForFusion(1);
        // Cost and time are read at the minimum level, before the tap.
        int cost = balance.GetFusionCost(user, skill);
        float time = balance.GetFusionTime(user, skill);
        Tap(fusion.Button.gameObject);
        Engine.Frames(10);
        Assert.Equal(5000 - cost, user.Gold);
        // The hero and every mercenary copy leave the album while the fusion runs.
        Assert.DoesNotContain(hero, user.CardsAlbum);
        Assert.DoesNotContain(user.CardsAlbum, c => c.Id == mercenary.Id);
        Assert.True(fusion.SpeedupButton.gameObject.activeSelf);

        // Waits 30 frames for each second of fusion time, rounded up, plus 90 more: a time of 2.5
        // gives 75 + 90 = 165 frames.
        Engine.Frames(Mathf.CeilToInt(time * 30) + 90);
        Assert.Null(user.FusionCardOut);
        CardData fused = user.CardsAlbum.Single(c => c.Id == hero.Id);
        // The fused hero has its own skills followed by the mercenary's skill.
        Assert.Equal(hero.Skills.Select(s => s.Id).Concat(new[] { skill.Id }), fused.Skills.Select(s => s.Id));
        Assert.Equal(1, user.FusionLevel);

        User read = ReadProfileAgain();
        // The album started empty and the copies were used up, so the read profile holds only the
        // fused hero, at fusion level 1 and with the gold paid.
        Assert.Equal(new object[] { 5000 - cost, 1, 1 }, new object[] { read.Gold, read.FusionLevel, read.CardsAlbum.Count });
        Assert.Equal(fused.Skills.Select(s => s.Id), read.CardsAlbum[0].Skills.Select(s => s.Id));
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void AFusionWithTooFewCopiesIsRefusedAndASpeedUpForDiamondsEndsItAtOnce()
    {
        Balance balance = BalanceInterface.GetCurrentBalance();
        User user = StartGame(0, 5000);
        user.Level = balance.GetMinLevelForFusion(1);
        int required = balance.GetRequiredCardsForFusion(user);
        // One copy short of the required count: the tap is refused with the required number in the
        // message, and no gold is paid.
        AnimatedFusionMenu fusion = PrepareFusion(user, required - 1, out CardData hero, out CardData mercenary);
        Tap(fusion.Button.gameObject);
        Engine.Frames(10);
        DialogBox dialog = (DialogBox)MainMenuManager.Instance.dialogs[1];
        Assert.Contains(required.ToString(), dialog.Message.Text);
        Assert.Equal(5000, user.Gold);
        Tap(dialog.Buttons[0].gameObject);

        // One more clone brings the copies up to the required count.
        user.AddCardToAlbum(mercenary.Clone());
        Tap(fusion.Button.gameObject);
        Engine.Frames(10);
        Assert.NotNull(user.FusionCardOut);
        int diamonds = user.Shards;
        // The speed-up price is computed from the time left on the fusion's scheduler task.
        int speedup = balance.GetFusionSpeedupCost(SmartfoxScheduler.Instance.GetTask(AnimatedFusionMenu.taskName).TimeToNextRun);
        Tap(fusion.SpeedupButton.gameObject);
        Engine.Frames(10);
        Assert.Equal(diamonds - speedup, user.Shards);
        Assert.Null(user.FusionCardOut);
        // The hero has two skills once the speed-up ends the fusion.
        Assert.Equal(2, user.CardsAlbum.Single(c => c.Id == hero.Id).Skills.Count);
        Assert.Empty(Engine.Exceptions);
    }
}
