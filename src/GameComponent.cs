/// <summary>
/// A part that a game carries besides its rules (GameOptions.Components): tutorial steps, analytics, event
/// bonuses, the tutorial's trigger and action invokers. It hears the game as any listener does.
/// </summary>
public class GameComponent : GameListenerAdapter
{
	/// <summary>A copy for another game; null where the component belongs to one game only.</summary>
	public virtual GameComponent Clone()
	{
		return (GameComponent)MemberwiseClone();
	}
}
