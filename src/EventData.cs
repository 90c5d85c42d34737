using System;

/// <summary>
/// An event of the game as EventInterface lists it: its id, its title (Events language sheet), whether it is past,
/// present or to come, and when it ends.
/// </summary>
public class EventData
{
	public int ID;
	public int TitleTextID;
	public EventStatus Status;
	public DateTime EndTime;
}
