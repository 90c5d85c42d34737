using System.Collections.Generic;

/// <summary>
/// An action that a GameActionData runs when its trigger comes: its type picks the
/// GameActionInvoker, its parameters by name (TEXT_ID, TIME, BLOCK_ENABLED...) tell it what to do.
/// </summary>
public class GameAction
{
	public GameActionType Type;
	public Dictionary<string, object> Parameters = new Dictionary<string, object>();

	public GameAction()
	{
	}

	public GameAction(GameActionType type, Dictionary<string, object> parameters)
	{
		Type = type;
		if (parameters != null)
			Parameters = parameters;
	}

	/// <summary>A copy that the copy of a GameActionData holds.</summary>
	public virtual GameAction Clone()
	{
		GameAction copy = (GameAction)MemberwiseClone();
		copy.Parameters = new Dictionary<string, object>(Parameters);
		return copy;
	}
}
