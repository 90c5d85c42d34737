/// <summary>
/// Three experience boost kinds: Ranking, HPLeft and Streak.
/// </summary>
public enum ExpBoostType
{
	Ranking,
	HPLeft,
	Streak
}
