using System.Collections.Generic;
using System.Linq;
using GameServer;
using UnityEngine;
using Xunit;

/// <summary>
/// The card album's screens from the start: the forge (forge and melt), the decraft and the card choose window.
/// </summary>
public class AlbumTests : SceneTest
{
    private readonly Server server = Server.Start();

    public AlbumTests()
    {
        BuildConfig.ReadFromFile();
    }

    /// <summary>
    /// The big buttons go first: their OnDestroy asks TransformManager.Instance, which Engine.Reset would otherwise
    /// create anew while it clears the scene, leaving the next test a manager outside the scene.
    /// </summary>
    public override void Dispose()
    {
        foreach (BigButton button in Object.FindObjectsOfType<BigButton>())
        {
            Object.DestroyImmediate(button.gameObject);
        }
        base.Dispose();
    }

    /// <summary>Starts the game and gives the player bars, gold and a copy of each card (the first of each type asked).</summary>
    private static User StartGame(int bars, int gold, params CardType[] cards)
    {
        StartScene.Create();
        Engine.Frames(10);
        User user = UserInterface.CurrentUser;
        user.Bars = bars;
        user.Gold = gold;
        foreach (CardType type in cards)
        {
            user.AddCardToAlbum(CardsInterface.GetAllCards().Values.First(c => c.Type == type).Clone());
        }
        return user;
    }

    private static ForgeMenu OpenForge()
    {
        CardMenuHelper.ChangeMenuWithFade("CardAlbum");
        CardMenuHelper.CardAlbum.GetSubmenu("ForgeMenu").Enter();
        Engine.Frames(2);
        return Object.FindObjectOfType<ForgeMenu>();
    }

    private static Vector2 Screen(GameObject target)
    {
        return MainMenuManager.Instance.MenuCamera.WorldToScreenPoint(target.transform.position);
    }

    private static void Drag(GameObject from, GameObject to)
    {
        Input.Drag(Screen(from), Screen(to), 5);
        while (Input.HasQueuedInput) Engine.Frame();
        Engine.Frames(10);
    }

    private static void Tap(GameObject target)
    {
        Vector2 at = Screen(target);
        Input.Tap(at.x, at.y);
        while (Input.HasQueuedInput) Engine.Frame();
        Engine.Frames(2);
    }

    private static Card GalleryCard(ForgeMenu forge, int id)
    {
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
        Assert.Same(user.CardsAlbum[0], user.CardToForge);
        Tap(forge.Button.gameObject);
        Engine.Frames(10);
        Assert.Equal(1000 - price, user.Bars);
        Assert.True(Engine.Exceptions.Count == 0, string.Join("\n----\n", Engine.Exceptions.Select(e => e.ToString())));
        Assert.Equal("ForgeResult", MainMenuManager.Instance.TopMenuName);
        CardData forged = user.ForgeCardToClaim;
        Assert.Equal(card.Id, forged.Id);

        Engine.Frames(200);
        Tap(MainMenuManager.Instance.TopMenu.GetComponentInChildren<RectangleButton>().gameObject);
        Engine.Frames(10);
        Assert.Contains(forged, user.CardsAlbum);
        Assert.Equal(2, user.CardsAlbum.Count);
        Assert.Null(user.ForgeCardToClaim);
        Assert.Equal("CardAlbum", MainMenuManager.Instance.TopMenuName);
        Assert.Empty(Engine.Exceptions);
    }
}
