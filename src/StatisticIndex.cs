/// <summary>
/// Indexes player statistics; implicit numbering runs from DAMAGE_INFLICTED at 0 to DAMAGE_IN_OUT
/// at 13.
/// </summary>
public enum StatisticIndex
{
	DAMAGE_INFLICTED,
	DAMAGE_RECIVED,
	GAMES_LOOST,
	GAMES_PLAYED,
	GAMES_WON,
	LOONGEST_GAME,
	SHORTEST_GAME,
	UNIQUE_CARDS,
	UNIQUE_HEROES,
	WIN_LOSE_RATIO,
	HEROES3SKILL,
	UNLOCKED_BOOKS,
	MISSION_3STAR,
	DAMAGE_IN_OUT,
}
