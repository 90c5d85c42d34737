/// <summary>
/// Spell, skill or none; unlike CardInterfaceAction, None here comes last at two.
/// </summary>
public enum CardSpecialAction
{
	Spell,
	Skill,
	None
}
