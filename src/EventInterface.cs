using System.Collections.Generic;

/// <summary>
/// The game's events, and the news of one starting or ending (OnAction, with the event's id).
/// </summary>
public static class EventInterface
{
	public enum EventManageAction
	{
		EventStarted,
		EventEnded
	}

	public static event ActionDelegate<EventManageAction, int> OnAction;

	private static readonly List<EventData> events = new List<EventData>();

	/// <summary>A new list of the events with this status, in the order they were listed.</summary>
	public static List<EventData> GetEvents(EventStatus status)
	{
		return events.FindAll(e => e.Status == status);
	}

	/// <summary>The event with this id, or null.</summary>
	public static EventData GetEventByID(int id)
	{
		return events.Find(e => e.ID == id);
	}
}
