/// <summary>
/// An action that a GameActionData runs when its trigger comes; what it does comes with the matches issue.
/// </summary>
public class GameAction
{
	/// <summary>A copy that the copy of a GameActionData holds.</summary>
	public virtual GameAction Clone()
	{
		return (GameAction)MemberwiseClone();
	}
}
