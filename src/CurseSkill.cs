/// <summary>
/// Curse skill carrying an integer Value together with result and owner parameters.
/// GetParameterValue hands Value to the base class, and Clone rebuilds the skill from all four
/// constructor arguments.
/// </summary>
public class CurseSkill : Skill
{
	public int Value;
	public ParameterResult Result;
	public ParameterOwner Owner;

	public CurseSkill(ParameterActivation activation, int v, ParameterResult result, ParameterOwner owner)
	{
		MechanicsId = global::MechanicsId.CURSE;
		SetDefaultState(activation, 0);
		Value = v;
		Result = result;
		Owner = owner;
	}

	public override string ToString()
	{
		return MechanicsId.ToString();
	}

	public override Skill Clone()
	{
		Skill skillCurse = new CurseSkill(Activation, Value, Result, Owner);
		CloneTypicalData(ref skillCurse);

		return skillCurse;
	}

	protected override int GetParameterValue()
	{
		return Value;
	}
}
