/// <summary>
/// Ten condition kinds, from CompareElements at zero to CompareIntMessageValue at nine.
/// </summary>
public enum GameConditionType
{
	CompareElements,
	IsSlotEmpty,
	TurnCounter,
	RoundCounter,
	HasCardSkills,
	FUF_Bool,
	WasDeadlock,
	SkillType,
	Multiplier,
	CompareIntMessageValue
}
