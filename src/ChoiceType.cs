/// <summary>
/// Six choice kinds, from Card at zero to Element at five.
/// </summary>
public enum ChoiceType
{
	Card,
	Slot,
	Button,
	Cancel,
	Skill,
	Element
}
