using System.Collections.Generic;

/// <summary>
/// A tournament event: a match scores BaseValue plus its bonuses' points. The rewards map a tier to award ids: a
/// participation tier is the points (or matches) to reach, a champion tier the ranking position to reach. While it
/// runs with ReplaceCraftingParameters, fusing one of its bonus skills costs at most MaxCraftingPrice and takes at
/// most MaxCraftingTime.
/// </summary>
public class TourmentEventData : EventData
{
	public int DescriptionTextID;
	public bool IsSpecial;
	public int BaseValue;
	public List<TourmentEventBonus> Bonus = new List<TourmentEventBonus>();
	public bool UseBonusForRanking;
	public bool UseBonusForParticipation;
	public Dictionary<int, List<int>> ParticipationRewards = new Dictionary<int, List<int>>();
	public Dictionary<int, List<int>> ChampionRewards = new Dictionary<int, List<int>>();
	public bool ReplaceCraftingParameters;
	public float MaxCraftingPrice;
	public float MaxCraftingTime;

	/// <summary>The skill ids of the event's skill bonuses.</summary>
	public List<int> GetBonusSkills()
	{
		List<int> skills = new List<int>();
		foreach (TourmentEventBonus bonus in Bonus)
		{
			if (bonus.Type == TourmentEventBounusType.Skill)
			{
				skills.AddRange(bonus.AllSkills);
			}
		}
		return skills;
	}
}
