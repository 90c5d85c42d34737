/// <summary>
/// Three lobby entry kinds: Friend at zero, Invited at one and Request at two.
/// </summary>
public enum LobbyElementType
{
	Friend,
	Invited,
	Request
}
