/// <summary>
/// A skill tied to an owner, always set up with default state 0; Clone copies activation and owner,
/// then applies CloneTypicalData.
/// </summary>
public class SapSkill : Skill {
    public ParameterOwner Owner;
	public SapSkill(ParameterActivation activation, ParameterOwner owner)
	{
		MechanicsId = MechanicsId.SAP;
		Owner = owner;
		SetDefaultState(activation, 0);
	}

	public override string ToString()
	{
		return MechanicsId.ToString();
	}

	public override Skill Clone()
	{
		Skill ret = new SapSkill(Activation, Owner);
		CloneTypicalData(ref ret);
		return ret;
	}
}
