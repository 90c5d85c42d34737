/// <summary>
/// The kind of game a quest's GameType parameter names.
/// </summary>
public enum GameMode
{
	Campaign,
	Multiplayer,
	Casual
}
