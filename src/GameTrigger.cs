using System.Collections.Generic;

/// <summary>
/// A moment of a match that a tutorial mission's actions wait for (FUF_Data.Actions): its type, and
/// parameters by name (SLOT_ID, DUEL_NUMBER, PLAYER...) that its invoker matches.
/// </summary>
public class GameTrigger
{
	public GameTriggerType Type;
	public Dictionary<string, object> Parameters = new Dictionary<string, object>();

	public GameTrigger()
	{
	}

	public GameTrigger(GameTriggerType type, Dictionary<string, object> parameters)
	{
		Type = type;
		if (parameters != null)
			Parameters = parameters;
	}
}
