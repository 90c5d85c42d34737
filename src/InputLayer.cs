/// <summary>
/// Input layers start at one, so Game is two, Help is three and zero has no name.
/// </summary>
public enum InputLayer
{
	Menu = 1,
	Game,
	Help
}
