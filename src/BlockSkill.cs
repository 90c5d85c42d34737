/// <summary>
/// Block skill holding a result and owner parameter. It is built with mechanics id BLOCK and
/// default state 0, and Clone rebuilds it from activation, result and owner.
/// </summary>
public class BlockSkill : Skill
{
	public ParameterResult Result;
	public ParameterOwner Owner;

	public BlockSkill(ParameterActivation activation, ParameterResult result, ParameterOwner owner)
	{
		MechanicsId = global::MechanicsId.BLOCK;
		SetDefaultState(activation, 0);
		Result = result;
		Owner = owner;
	}

	public override string ToString()
	{
		return MechanicsId.ToString();
	}

	public override Skill Clone()
	{
		Skill skillBlock = new BlockSkill(Activation, Result, Owner);
		CloneTypicalData(ref skillBlock);

		return skillBlock;
	}
}
