/// <summary>
/// Six chat text categories in alphabetical order, from Applause at zero to Taunt at five.
/// </summary>
public enum GameChatTextType
{
	Applause,
	Farewell,
	Greeting,
	Mistake,
	Sorry,
	Taunt
}
