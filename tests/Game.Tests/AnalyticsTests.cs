using System.Collections.Generic;
using Xunit;

/// <summary>
/// The counts that the analytics properties report: the album's kinds of cards, the avatars owned by faction and
/// the games won by faction.
/// </summary>
public class AnalyticsTests : SceneTest
{
    private static CardData Card(int id, int skills, CardElement element = CardElement.Fire)
    {
        CardData card = new CardData { Id = id, Element = element };
        for (int i = 0; i < skills; i++)
        {
            card.Skills.Add(new Skill());
        }
        return card;
    }

    [Fact]
    public void AKindOfCardCountsOnceAndAnotherSkillCountMakesAnotherKind()
    {
        List<CardData> album = new List<CardData> { Card(1, 1), Card(1, 1, CardElement.Water), Card(1, 2), Card(2, 1) };

        Assert.Equal(new[] { album[0], album[2], album[3] }, CardAlbumHelper.GetUniqueCardList(album, null));
        Assert.Equal(new[] { album[1] }, CardAlbumHelper.GetCardsByElement(CardElement.Water, album));
    }

    [Fact]
    public void OwnedShopAvatarsLeaveOutTheFactionDefaultAndNoneCountsTheWinsOfEveryFaction()
    {
        AvatarInterface.Load((List<object>)MiniJSON.Json.Deserialize(
            "[{\"avatarId\":1,\"fraction\":1,\"default\":true},{\"avatarId\":2,\"fraction\":1},{\"avatarId\":3,\"fraction\":1},{\"avatarId\":4,\"fraction\":0}]"));
        User user = new User();
        user.OwnedAvatars.AddRange(new[] { 1, 3, 4 });
        user.WinsByFaction[CardFraction.Enchanters] = 5;
        user.WinsByFaction[CardFraction.None] = 2;
        UserInterface.CurrentUser = user;

        Assert.Equal(new[] { 3 }, AvatarHelper.GetShopAvatarsByFaction(CardFraction.Enchanters, true).ConvertAll(a => a.Id));
        Assert.Equal(2, AvatarHelper.GetShopAvatarsByFaction(CardFraction.Enchanters, false).Count);
        Assert.Equal(5, user.GetWinsByFaction(CardFraction.Enchanters));
        Assert.Equal(7, user.GetWinsByFaction(CardFraction.None));
    }
}
