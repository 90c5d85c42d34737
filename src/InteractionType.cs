/// <summary>
/// Two interaction kinds: PutCard at zero and UseSkill at one.
/// </summary>
public enum InteractionType
{
	PutCard,
	UseSkill
}
