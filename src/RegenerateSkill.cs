/*
 * A card-targeting skill that works like the mess skill but takes its scope and owner as settings.
 * Both values pass unchanged into the range and alert lookups, and Clone passes all four
 * constructor values, so a copy targets the same cards.
 */
using System.Collections.Generic;

public class RegenerateSkill : Skill {
    public ParameterChoose Choose;
    public ParameterScope Scope;
    public ParameterOwner Owner;

	public RegenerateSkill(ParameterActivation activation, ParameterChoose choose, ParameterScope scope, ParameterOwner owner)
	{
		MechanicsId = MechanicsId.REGENERATE;
		Choose = choose;
		Scope = scope;
		Owner = owner;
		SetDefaultState(activation, (int)Choose == 0 ? 0 : 1);
	}

	public override ChoiceType GetChoiceType()
	{
		// A negative next choice id means no card choice is pending, so None is reported.
		if (GetNextChoiceId() >= 0)
		{
			return ChoiceType.Card;
		}
		return ChoiceType.None;
	}

	public override List<int> GetSkillRange(GameManager game, int cardId)
	{
		List<int> ret = new List<int>();
		ret.AddRange(GameLogicHelper.GetCardsInScope(game, cardId, Scope, Owner, ParameterElement.Off, Choose));
		return ret;
	}

	public override int GetAlertId(GameManager game, int cardId)
	{
		return GameLogicHelper.GetAlertId(game, cardId, Scope, Owner, ParameterElement.Off, Choose);
	}

	public override string ToString()
	{
		return MechanicsId.ToString();
	}

	public override Skill Clone()
	{
		Skill ret = new RegenerateSkill(Activation, Choose, Scope, Owner);
		CloneTypicalData(ref ret);
		return ret;
	}

	public override bool UseAutomaticChoice()
	{
		// Automatic choice holds only for Scope Ally with Owner Enemy; Ally with Owner Player, or
		// any other scope, returns false.
		if (Scope == ParameterScope.Ally)
		{
			return Owner == ParameterOwner.Enemy;
		}
		return false;
	}
}
