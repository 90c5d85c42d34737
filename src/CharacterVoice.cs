/// <summary>
/// Speaking characters, each except None marked with an attribute that gives a voice file name
/// string; None is last and carries no attribute.
/// </summary>
public enum CharacterVoice
{
	[CharacterVoiceFileName("ann")]
	Announcer,

	[CharacterVoiceFileName("jarved")]
	Jarved,

	[CharacterVoiceFileName("sage")]
	Sage,

	[CharacterVoiceFileName("goblin")]
	Goblin,

	[CharacterVoiceFileName("monster")]
	MaleMonster,

	[CharacterVoiceFileName("femmonster")]
	FemaleMonster,

	[CharacterVoiceFileName("enemy")]
	Enemy,

	None
}
