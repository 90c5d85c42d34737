using System.Collections.Generic;

/// <summary>
/// The player's ranking: league, division and streak, read from PlayerPrefs the first time it is asked for.
/// </summary>
public static class RankingInterface
{
	private static RankingData rankingData;

	/// <summary>The one RankingData of the game; its WinningStreak lives only in memory, so it is kept here.</summary>
	public static RankingData RankingData
	{
		get
		{
			if (rankingData == null)
				rankingData = RankingData.RankingDataFromPlayerPrefs();
			return rankingData;
		}
	}

	/// <summary>The player's league (0 the top league of one division, -1 not yet known).</summary>
	public static int CurrentLeagueNumber
	{
		get { return RankingData.League; }
	}

	/// <summary>The player's division in the league (1 the best).</summary>
	public static int CurrentDivisionNumber
	{
		get { return RankingData.Division; }
	}

	public static MatchmakingHelper MatchmakingHelper
	{
		get { return RankingData.MatchmakingHelper; }
	}

	/// <summary>The players of a league by division, as ParseLeagueData last stored them.</summary>
	public static List<List<User>> GetLeagueRankingData(int league)
	{
		return RankingData.LeagueRankingData[league];
	}
}
