/*
 * A skill that draws its targets from all scopes of the player's cards, with elements off,
 * filtered by its choose mode. The range and alert lookups pass the same fixed parameters to
 * GameLogicHelper, and Clone rebuilds from activation and choose mode before CloneTypicalData
 * runs.
 */
using System.Collections.Generic;

public class MessSkill : Skill {
    public ParameterChoose Choose;

	public MessSkill(ParameterActivation activation, ParameterChoose choose)
	{
		MechanicsId = MechanicsId.MESS;
		Choose = choose;
		// The second argument is 0 only when Choose's underlying value is 0, and 1 otherwise.
		SetDefaultState(activation, (int)Choose == 0 ? 0 : 1);
	}

	public override ChoiceType GetChoiceType()
	{
		if (GetNextChoiceId() >= 0)
		{
			return ChoiceType.Card;
		}
		return ChoiceType.None;
	}

	public override List<int> GetSkillRange(GameManager game, int cardId)
	{
		List<int> ret = new List<int>();
		ret.AddRange(GameLogicHelper.GetCardsInScope(game, cardId, ParameterScope.All, ParameterOwner.Player, ParameterElement.Off, Choose));
		return ret;
	}

	public override int GetAlertId(GameManager game, int cardId)
	{
		return GameLogicHelper.GetAlertId(game, cardId, ParameterScope.All, ParameterOwner.Player, ParameterElement.Off, Choose);
	}

	public override string ToString()
	{
		return MechanicsId.ToString();
	}

	public override Skill Clone()
	{
		Skill ret = new MessSkill(Activation, Choose);
		CloneTypicalData(ref ret);
		return ret;
	}
}
