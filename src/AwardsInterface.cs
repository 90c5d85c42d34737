/*
 * The game's awards by id. AddAward registers one under its id; GetAwardById hands out a copy, since
 * callers write into the award they get (a picked card, ChangeToCard), and two tiers giving the same
 * award id keep their own picks.
 */
using System.Collections.Generic;

public static class AwardsInterface
{
	private static readonly Dictionary<int, Award> awards = new Dictionary<int, Award>();

	/// <summary>Registers award under id, replacing any award with that id, and sets its iD.</summary>
	public static void AddAward(Award award, int id)
	{
		award.iD = id;
		awards[id] = award;
	}

	public static Dictionary<int, Award> GetAllAwards()
	{
		return awards;
	}

	/// <summary>A copy of the award with this id; an unknown id throws KeyNotFoundException.</summary>
	public static Award GetAwardById(int id)
	{
		return awards[id].Clone();
	}
}
