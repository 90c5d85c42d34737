using System.Collections.Generic;
using System.Linq;
using GameServer;
using PlayerInfoParser;
using Sfs2X.Entities.Data;
using UnityEngine;
using Xunit;

/// <summary>
/// The player's profile: a new account's defaults, what the profile stores through the server stand-in, each
/// sub-parser's keys, and the encoded values of the profile object.
/// </summary>
public class ProfileTests : SceneTest
{
    /// <summary>Each card as "id:skill ids=value", to compare cards read back with the ones packed.</summary>
    private static string Describe(IEnumerable<CardData> cards)
    {
        // Skill ids and the card value are part of each entry, so two cards with the same id but a
        // lost skill or a different value give different strings.
        return string.Join(" ", cards.Select(c => c.Id + ":" + string.Join(".", c.Skills.Select(s => s.Id)) + "=" + c.Value));
    }

    [Fact]
    public void ANewAccountGetsTheDefaultProfileAndGetsBackWhatItSynchronized()
    {
        Server server = Server.Start();
        BuildConfig.ReadFromFile();
        StartScene.Create();
        Engine.Frames(10);
        Assert.Empty(Engine.Exceptions);

        User user = UserInterface.CurrentUser;
        // The new device was given the server's first account, and the client now holds its uuid.
        Assert.Equal(server.Accounts[0].Uuid, user.UUID);
        Assert.Equal(BalanceInterface.GetCurrentBalance().InitialGoldAmount, user.Gold);
        Assert.Equal(BalanceInterface.GetCurrentBalance().InitialDiamondAmount, user.Shards);
        Assert.Equal(1, user.Level);
        // The starting album: the balance's deck size of the configuration's cards, all in the chosen deck.
        Assert.Equal(BalanceInterface.GetCurrentBalance().CardsCountInDeck, user.CardsAlbum.Count);
        Assert.True(CardMenuHelper.HasCorrectDeck(false));
        // A new account has no forge card waiting to be claimed.
        Assert.Null(user.ForgeCardToClaim);

        user.Gold += 25;
        // 1L << 40 (1,099,511,627,776) lies beyond int, so reading it back unchanged shows that
        // all 64 bits of experience are kept.
        user.Experience = 1L << 40;
        user.Faction = CardFraction.Warriors;
        user.FUF_Status.NextMission = 2;
        user.FUF_Status.WasMinizoomOpen = true;
        // Any text does here: the expiry is stored as a string and must come back as the same
        // string.
        user.GoldDoublerExpirationDate = "1234";
        user.FusionCardOut = CardsInterface.GetAllCards().Values.First().Clone();
        // Synchronize sends the edited profile; five frames let the server answer before the
        // retrieve replaces CurrentUser with what the server stored.
        PlayerInfoSynchronizer.Synchronize(delegate() { });
        Engine.Frames(5);
        PlayerInfoSynchronizer.RetrievePlayerInfoFromSmartfoxSDK(delegate() { });
        Engine.Frames(5);

        User read = UserInterface.CurrentUser;
        // The retrieve builds a new User, so the values compared below come from the server and
        // not from the edited object.
        Assert.NotSame(user, read);
        // IsFinished was never set, so false is expected. A single array comparison makes one
        // failure show every field at once.
        Assert.Equal(new object[] { user.Gold, user.Experience, user.Faction, 2, true, false, "1234", user.FusionCardOut.Id },
            new object[] { read.Gold, read.Experience, read.Faction, read.FUF_Status.NextMission, read.FUF_Status.WasMinizoomOpen,
                read.FUF_Status.IsFinished, read.GoldDoublerExpirationDate, read.FusionCardOut.Id });
    }

    [Fact]
    public void EachSubParserReadsBackWhatItPacked()
    {
        // Loads the configuration's cards without a server or a scene start.
        MainParser.Parse();
        List<CardData> cards = CardsInterface.GetAllCards().Values.Take(3).Select(c => c.Clone()).ToList();
        User user = new User { Faction = CardFraction.Rogues, Bars = 40, ChosenDeckId = 1 };
        user.CardsAlbum.AddRange(cards);
        // The name holds an ampersand, a colon, a non-ASCII letter, a pipe and a comma, characters
        // that a packed string could treat as separators; the round trip must keep them all.
        user.Decks.Add(new DeckData { Name = "Fire & Ice: żar|1,2", Cards = { cards[0] } });
        // An empty deck name and a two-card deck are the other edge cases.
        user.Decks.Add(new DeckData { Name = "", Cards = { cards[1], cards[2] } });
        // Card values are recalculated before packing, because Describe compares them after the
        // read.
        user.RecalculateCardsValues();
        user.CardToForge = cards[2];
        user.CardsToMelt.Add(cards[1]);
        // Avatar 6 is owned; the assertion below shows the faction defaults appended after it.
        user.OwnedAvatars.Add(6);

        // All three parsers write into one SFSObject, so their keys must not clash.
        SubParser[] parsers = { new CardsAlbumParser(), new ForgeParser(), new AvatarPlayerInfoParser() };
        SFSObject playerInfo = new SFSObject();
        foreach (SubParser parser in parsers)
        {
            parser.Pack(user, ref playerInfo);
        }
        // read starts with Bars 3 and a ForgeCardToClaim, so the checks show that Parse overwrites
        // the first and Clear drops the second. Faction is copied because the avatar result
        // depends on it.
        User read = new User { Faction = user.Faction, Bars = 3, ForgeCardToClaim = cards[0] };
        foreach (SubParser parser in parsers)
        {
            // Each parser clears its part of read before parsing it, so nothing set on read
            // beforehand survives.
            parser.Clear(ref read);
            parser.Parse(playerInfo, ref read, 1);
        }

        Assert.Equal(Describe(user.CardsAlbum), Describe(read.CardsAlbum));
        Assert.Equal(user.Decks.Select(d => d.Name + " " + Describe(d.Cards)), read.Decks.Select(d => d.Name + " " + Describe(d.Cards)));
        // ChosenDeckId 1 selects the second deck by index, and the read-back ChoosenDeck is that
        // very list element.
        Assert.Same(read.Decks[1], read.ChoosenDeck);
        Assert.Equal(40, read.Bars);
        Assert.Null(read.ForgeCardToClaim);
        Assert.Equal(Describe(new[] { user.CardToForge }), Describe(new[] { read.CardToForge }));
        Assert.Equal(Describe(user.CardsToMelt), Describe(read.CardsToMelt));
        // Each faction's default avatar joins the owned ones; the factionless default is the avatar of a player
        // without a faction.
        Assert.Equal(new[] { 6, 1, 3, 4, 5 }, read.OwnedAvatars);
        // With a faction (Rogues) the avatar read is 0; a User with no faction reading the same
        // packed data gets 1.
        Assert.Equal(0, read.AvatarID);
        User factionless = new User();
        new AvatarPlayerInfoParser().Parse(playerInfo, ref factionless, 1);
        Assert.Equal(1, factionless.AvatarID);
    }

    [Fact]
    public void CampaignProgressReadBackOpensTheNextChapterAndCountsTheWonOnes()
    {
        MainParser.Parse();
        // CurrentUser is replaced because CampaignHelper reads the progress from it; after Clear
        // and LoadDefault, the next mission is chapter 1, mission 0, with progress 0.
        UserInterface.CurrentUser = new User();
        CampaignProgressParser parser = new CampaignProgressParser();
        parser.Clear(ref UserInterface.CurrentUser);
        parser.LoadDefault(ref UserInterface.CurrentUser);
        int chapter, mission;
        CampaignHelper.NextAvaliableMission(out chapter, out mission);
        Assert.Equal((1, 0, 0), (chapter, mission, CampaignHelper.GetProgress(1, 0)));

        // Two chapters, the first with two missions and the second with one, so progress on both
        // missions of chapter 1 makes chapter 2 the next one.
        CampaignInterface.Load(new List<object> { new Dictionary<string, object> { { "chapterId", 1 }, { "missions", new List<object> { 1, 2 } } },
            new Dictionary<string, object> { { "chapterId", 2 }, { "missions", new List<object> { 3 } } } });
        // Progress 3 on mission 0 and 1 on mission 1; the count of completed chapters below shows
        // that both count as done.
        CampaignHelper.UpdateProgress(1, 0, 3, false);
        CampaignHelper.UpdateProgress(1, 1, 1, false);
        // Pack, then Clear, then Parse, so the progress read below comes only from the packed
        // object.
        SFSObject playerInfo = new SFSObject();
        parser.Pack(UserInterface.CurrentUser, ref playerInfo);
        parser.Clear(ref UserInterface.CurrentUser);
        parser.Parse(playerInfo, ref UserInterface.CurrentUser, 1);

        CampaignHelper.NextAvaliableMission(out chapter, out mission);
        // Chapter 2 opens at mission 0 with no progress, while chapter 1 keeps mission 0's
        // progress of 3.
        Assert.Equal((2, 0, 0), (chapter, mission, CampaignHelper.GetProgress(2, 0)));
        Assert.Equal(3, CampaignHelper.GetProgress(1, 0));
        Assert.Equal(1, CampaignHelper.GetNumberOfCompletedChapters());
        // Chapter 3 does not exist, and GetProgress answers -1 for it.
        Assert.Equal(-1, CampaignHelper.GetProgress(3, 0));
    }

    [Fact]
    public void EncodedStringsAndArraysReadBackUnchanged()
    {
        SFSObject playerInfo = new SFSObject();
        // The string holds a non-ASCII letter, a colon, a pipe, a comma, a semicolon and quotes,
        // all of which must be kept by the encoding.
        playerInfo.PutAndEncodeString("s", "Zoë: 5|3,2;\"x\"");
        // A negative number and int.MaxValue test the ends of the range; the empty array must read
        // back empty rather than null.
        SFSExtender.PutAndEncodeIntArray(playerInfo, "i", new[] { -7, 0, int.MaxValue });
        playerInfo.PutAndEncodeIntArray("e", new int[0]);
        // The empty string in the middle must stay one element, and the colon and comma must not
        // split the others.
        playerInfo.PutAndEncodeStringArray("a", new[] { "a:b", "", "1,2" });

        Assert.Equal("Zoë: 5|3,2;\"x\"", SFSExtender.GetAndDecodeString(playerInfo, "s"));
        Assert.Equal(new[] { -7, 0, int.MaxValue }, playerInfo.GetAndDecodeIntArray("i"));
        Assert.Empty(playerInfo.GetAndDecodeIntArray("e"));
        Assert.Equal(new[] { "a:b", "", "1,2" }, playerInfo.GetAndDecodeStringArray("a"));
        // A missing key gives null rather than an exception.
        Assert.Null(playerInfo.GetAndDecodeString("missing"));
    }

    [Fact]
    public void TheStatisticsCountTheLastGamesLostAndTheDistinctHeroesCraftedFirst()
    {
        MainParser.Parse();
        // False marks a loss. Two wins out of three ranked games is 66.67%, which the int cast
        // turns into 66.
        var statistics = new UserStatistics { WinsInRankingGame = 2, LoosesInRankingGame = 1, LastRankingGameResults = new[] { false, true, false, false } };
        Assert.Equal(66, (int)statistics.WinLoseRatio);
        // Three of the four results are losses (75%). Asking for 10 games counts only the four
        // there are, so still 75. Asking for 3 gives 2 losses (66). Asking for 0 gives 0.
        Assert.Equal(new[] { 0, 66, 75, 75 }, new[] { 0, 3, 4, 10 }.Select(statistics.GetLostGamesPercent));

        // Two crafted copies of one hero count once; the base hero is no crafted one.
        User user = new User();
        CardData hero = CardsInterface.GetAllCards().Values.First(c => c.Type == CardType.Hero);
        CardData crafted = hero.Clone();
        // Setting bit 30 of the id makes the clone count as crafted, while the base hero does not,
        // as the counts below show.
        crafted.Id |= 1 << 30;
        CardData other = crafted.Clone();
        // other keeps the crafted id but loses its skills, and the count of 2 below shows it as a
        // different hero.
        other.Skills.Clear();
        user.CardsAlbum.AddRange(new[] { hero.Clone(), crafted, crafted.Clone(), other });
        // Only crafted's unique id is recorded as a hero the user crafted first.
        statistics.FirstCraftedHeroes.Add(crafted.GetUniqueID());

        // The two copies of crafted count once and other counts once, giving 2; of those, only
        // crafted is on the user's list.
        Assert.Equal(2, statistics.GetNumberOfFirstCraftedHeroesByAll(user));
        Assert.Equal(1, statistics.GetNumberOfFirstCraftedHeroesByUser(user));
    }
}
