/*
 * One banner notice for NotificationManager: its text, how long it stays, how long it waits before
 * showing, an optional server time at which it is due, and an action run when it has slid in.
 */
using System;

public class Notification
{
	public NotificationType Type;
	public string Message;
	/// <summary>Seconds the banner stays after sliding in.</summary>
	public float Duration;
	/// <summary>Seconds to wait before showing; added to DisplayTime when there is one.</summary>
	public float Delay;
	/// <summary>Synchronized time at which the notice is queued; null queues it at once.</summary>
	public DateTime? DisplayTime;
	/// <summary>Run when the banner has slid in.</summary>
	public ActionDelegate OnDisplayAction;

	public Notification(NotificationType type, string message, float duration)
	{
		Type = type;
		Message = message;
		Duration = duration;
	}
}
