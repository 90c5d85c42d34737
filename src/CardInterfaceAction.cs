/// <summary>
/// Three card interface actions, with Zoom as the default zero value.
/// </summary>
public enum CardInterfaceAction
{
	Zoom,
	Skill,
	Spell
}
