/// <summary>
/// A part that a game carries besides its rules (GameOptions.Components): tutorial steps, analytics, event
/// bonuses... Its hooks into the game come with the game's classes.
/// </summary>
public class GameComponent
{
}
