using System.Collections.Generic;

/// <summary>What happened to the card close-up (minizoom) of the in-match screen.</summary>
public enum MinizoomEventType
{
	MinizoomOpen,
	BeforeMinizoomClosed,
	CardChanged
}

/// <summary>An event of the minizoom: its type and the card it shows.</summary>
public class MinizoomEvent
{
	public MinizoomEventType Type;
	public Card TargetCard;

	public MinizoomEvent(MinizoomEventType type, Card targetCard)
	{
		Type = type;
		TargetCard = targetCard;
	}
}

/// <summary>The minizoom's listeners: what opens, changes or closes it sends its events to them.</summary>
public static class Minizoom
{
	private static List<MinizoomEventDelegate> listeners = new List<MinizoomEventDelegate>();

	public static void AddEventListener(MinizoomEventDelegate listener)
	{
		listeners.Add(listener);
	}

	public static void RemoveEventListener(MinizoomEventDelegate listener)
	{
		listeners.Remove(listener);
	}
}
