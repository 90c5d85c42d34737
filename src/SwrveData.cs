/// <summary>
/// Counters that the player's analytics properties report, kept with the user (User.SwrveData).
/// </summary>
public class SwrveData
{
	/// <summary>Timed gold doubler periods started in a row; back to 0 when a period runs out.</summary>
	public int GoldDoubler_streak;

	public void incrementGoldDoublerStreak()
	{
		++GoldDoubler_streak;
	}

	/// <summary>The league and division the player holds, as MatchmakingHelper.LeagueAndDivisionSingleValue; set when RankingData loads.</summary>
	public int topDivision;
	/// <summary>Single-player games won and lost in a row, and the longest such runs.</summary>
	public int win_streak_single;
	public int lose_streak_single;
	public int top_win_streak_single;
	public int top_lose_streak_single;
	/// <summary>The longest runs of multiplayer games won and lost in a row (the current one is RankingData.WinningStreak).</summary>
	public int top_win_streak_multi;
	public int top_lose_streak_multi;
	/// <summary>The single-player mission the player last played.</summary>
	public int current_mission;
}
