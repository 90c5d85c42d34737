/// <summary>
/// Twelve action kinds, from Voiceover at zero to Tutorial at eleven.
/// </summary>
public enum GameActionType
{
	Voiceover,
	TriggerActivation,
	SetFufBool,
	ShowMultiplier,
	ValueSlotLight,
	SlotPairLight,
	DrawerLight,
	DrawerLightDisable,
	CompareRisk,
	DebugText,
	BlockInput,
	Tutorial
}
