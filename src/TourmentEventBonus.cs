using System.Collections.Generic;

/// <summary>
/// One bonus of an event: a card matching Type (its BonusCardType, Element, Faction, Value or one of AllSkills) under
/// Condition scores Bonus points. MainSkill is the skill the bonus shows.
/// </summary>
public class TourmentEventBonus
{
	public int ID;
	public TourmentEventBounusType Type;
	public TourmentEventBonusCondition Condition;
	public int Bonus;
	public CardType BonusCardType;
	public CardElement Element;
	public CardFraction Faction;
	public int Value;
	public List<int> AllSkills = new List<int>();
	public int MainSkill;

	/// <summary>Whether one of AllSkills has this mechanics.</summary>
	public bool HasSkillWithMechanic(MechanicsId mechanics)
	{
		return AllSkills.Exists(id => SkillsInterface.GetSkillById(id).MechanicsId == mechanics);
	}
}
