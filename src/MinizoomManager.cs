/// <summary>
/// Preview or activation zoom modes, skill placement layouts, and a MinizoomEvent handler type.
/// </summary>
public enum MinizoomMode
{
	SkillPreview = 0,
	SkillActivation,
}

public enum MinizoomSkillEmplaceMode
{
	Default, Normal, Column
}


public delegate void MinizoomEventDelegate(MinizoomEvent evt);
