/// <summary>
/// Six menu event kinds, from Press at zero to Touch at five.
/// </summary>
public enum MenuEventType
{
	Press,
	Release,
	Move,
	Back,
	Special,
	Touch
}
