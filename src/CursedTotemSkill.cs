/// <summary>
/// Cursed totem skill tied to an element and an owner. It starts with default state 0, and Clone
/// rebuilds it from activation, element and owner before applying CloneTypicalData.
/// </summary>
public class CursedTotemSkill : Skill
{
	public ParameterElement Element;
	public ParameterOwner Owner;

	public CursedTotemSkill(ParameterActivation activation, ParameterElement element, ParameterOwner owner)
	{
		MechanicsId = global::MechanicsId.CURSED_TOTEM;
		SetDefaultState(activation, 0);
		Element = element;
		Owner = owner;
	}

	public override string ToString()
	{
		return MechanicsId.ToString();
	}

	public override Skill Clone()
	{
		Skill skillCursedTotem = new CursedTotemSkill(Activation, Element, Owner);
		CloneTypicalData(ref skillCursedTotem);

		return skillCursedTotem;
	}
}
