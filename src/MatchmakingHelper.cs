using UnityEngine;

/// <summary>
/// Packs a league and a division into one number and picks the rank a ranked search should look in.
/// </summary>
public class MatchmakingHelper
{
	/// <summary>Tens are the league, units the division: league 4, division 2 gives 42 (-1, -1 gives -11).</summary>
	public static int LeagueAndDivisionSingleValue(int league, int division)
	{
		return league * 10 + division;
	}

	public int GetLeagueFromSingleValue(int value)
	{
		return value / 10;
	}

	public int GetDivisionFromSingleValue(int value)
	{
		return value % 10;
	}

	/// <summary>
	/// The player's own rank moved by one division per game of the streak: wins towards league 1 division 1, losses
	/// towards the last division of the last league, never past either. Leagues and divisions count from 1, as in
	/// RankingData.MinimumPointsForDivisionInLeague: league 4 division 2 with 2 wins gives league 3 division 5. The top
	/// league (0) and an unknown rank (-1) are not moved.
	/// </summary>
	public int CalculateDivisionAndLeagueToMatch()
	{
		RankingData data = RankingInterface.RankingData;
		if (data.League < 1)
			return LeagueAndDivisionSingleValue(data.League, data.Division);

		int rank = (data.League - 1) * RankingData.DIVISION_COUNT + data.Division - 1 - data.WinningStreak;
		rank = Mathf.Clamp(rank, 0, (RankingData.LEAGUE_COUNT - 1) * RankingData.DIVISION_COUNT - 1);
		return LeagueAndDivisionSingleValue(rank / RankingData.DIVISION_COUNT + 1, rank % RankingData.DIVISION_COUNT + 1);
	}
}
