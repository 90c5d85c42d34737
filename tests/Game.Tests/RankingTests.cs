using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The player's ranking: what RankingData reads back from PlayerPrefs, and the rank a ranked search looks in.
/// </summary>
public class RankingTests : SceneTest
{
    [Fact]
    public void TheSavedRankLoadsAndAStreakMovesTheSearchAcrossLeagues()
    {
        UserInterface.CurrentUser = new User();
        PlayerPrefs.SetInt("ranking_data_league", 4);
        PlayerPrefs.SetInt("ranking_data_division", 2);

        RankingData saved = RankingData.RankingDataFromPlayerPrefs();
        Assert.Equal(4, saved.League);
        Assert.Equal(2, saved.Division);
        // League 4 and division 2 also appear in the Swrve data's top division, as the digits 42.
        Assert.Equal(42, UserInterface.CurrentUser.SwrveData.topDivision);

        RankingData current = RankingInterface.RankingData;
        current.League = 4;
        current.Division = 2;
        current.WinningStreak = 2;
        MatchmakingHelper helper = current.MatchmakingHelper;
        // With a streak of 2 the target moves from league 4 to league 3 at division 5. The target
        // is a single int, which the helper splits back into league and division.
        int target = helper.CalculateDivisionAndLeagueToMatch();
        Assert.Equal(3, helper.GetLeagueFromSingleValue(target));
        Assert.Equal(5, helper.GetDivisionFromSingleValue(target));

        current.WinningStreak = -40;
        // A losing streak of -40 sends the target to league 5, division 5.
        target = helper.CalculateDivisionAndLeagueToMatch();
        Assert.Equal(5, helper.GetLeagueFromSingleValue(target));
        Assert.Equal(5, helper.GetDivisionFromSingleValue(target));
        current.WinningStreak = 0; // the ranking's data outlives the test (a streak would set an offer at the next login)
    }

    [Fact]
    public void TheLoginsReplyGivesThePlayersLeagueAndItsPlayers()
    {
        // The rival account exists before the start, so the login's league data must list it
        // beside the new player.
        GameServer.Server server = GameServer.Server.Start();
        GameServer.Account rival = server.CreateAccount();
        rival.Nick = "Rival";
        BuildConfig.ReadFromFile();
        StartScene.Create();
        Engine.Frames(10);
        LeaveTutorialBook();

        RankingData ranking = RankingInterface.RankingData;
        // League is one more than the index GetLeagueByMMR(1000) gives, so the two count from
        // different bases.
        int league = ranking.GetLeagueByMMR(1000);
        Assert.Equal(league + 1, ranking.League);
        Assert.True(ranking.IsLeagueRankingDataSynchronized(league));
        // The uuids are sorted on both sides because the order of the league's lists is not
        // checked.
        Assert.Equal(new[] { rival.Uuid, UserInterface.CurrentUser.UUID }.OrderBy(u => u), RankingInterface.GetLeagueRankingData(league).SelectMany(d => d).Select(u => u.UUID).OrderBy(u => u));
    }
}
