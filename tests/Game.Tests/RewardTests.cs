using System.Collections.Generic;
using System.Linq;
using GameServer;
using UnityEngine;
using Xunit;

/// <summary>
/// Awards given to the logged-in player through RewardGiver, with the configuration's cards and card lists.
/// </summary>
public class RewardTests : SceneTest
{
    private readonly Server server = Server.Start();

    private void StartGame()
    {
        BuildConfig.ReadFromFile();
        StartScene.Create();
        Engine.Frames(10);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void AGrantAddsTheGoldAndTheCardsPickedFromItsListAndStoresThem()
    {
        StartGame();
        User user = UserInterface.CurrentUser;
        int gold = user.Gold;
        int cards = user.CardsAlbum.Count;
        // Two cards drawn from the configuration's card list 1 (cards 1 to 3, ids 0 to 2).
        Award gift = new Award(250, 0, 0);
        gift.experince = 40;
        var awards = new AwardData(new[] { gift, new Award(AwardType.CardPick, new List<int> { 2, 1 }) });

        RewardGiver.AddAwardsToPlayerInfo(awards, false, true);
        Engine.Frames(5);

        Assert.Equal(gold + 250, user.Gold);
        Assert.Equal(40, user.Experience);
        Assert.Equal(cards + 2, user.CardsAlbum.Count);
        Assert.All(user.CardsAlbum.Skip(cards), c => Assert.Contains(c.Id, new[] { 0, 1, 2 }));

        // The grant was stored: the next start reads it back.
        Engine.Reset();
        StartGame();
        Assert.Equal(gold + 250, UserInterface.CurrentUser.Gold);
        Assert.Equal(user.CardsAlbum.Select(c => c.Id), UserInterface.CurrentUser.CardsAlbum.Select(c => c.Id));
    }
}
