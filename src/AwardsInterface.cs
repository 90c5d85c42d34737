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

	/// <summary>
	/// Reads the configuration's "awards": each entry is an "awardId", its AwardType number "type", its "params" and
	/// its "experience". An award read again replaces the one with its id.
	/// </summary>
	public static void Load(List<object> entries)
	{
		foreach (Dictionary<string, object> entry in entries)
		{
			List<int> parameters = ((List<object>)entry["params"]).ConvertAll(value => int.Parse(value.ToString()));
			Award award = new Award((AwardType)int.Parse(entry["type"].ToString()), parameters);
			award.experince = entry.ContainsKey("experience") ? int.Parse(entry["experience"].ToString()) : 0;
			AddAward(award, int.Parse(entry["awardId"].ToString()));
		}
	}
}
