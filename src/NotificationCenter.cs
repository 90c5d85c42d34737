using System;
using UnityEngine;

/// <summary>
/// Shared component created at start by ApplicationInitializer from its prefab. The game's notices go through it
/// to the banner (NotificationManager).
/// </summary>
public class NotificationCenter : MonoBehaviour
{
	public static NotificationCenter Instance { get; private set; }

	void Awake()
	{
		Instance = this;
	}

	/// <summary>
	/// Puts up a notice of this type: shown for duration seconds, delay seconds after displayTime (a synchronized
	/// time) or at once when there is none; onDisplay runs when it has slid in.
	/// </summary>
	public void ParseNotification(NotificationType type, string message, float duration = 3f, float delay = 0f, DateTime? displayTime = null, ActionDelegate onDisplay = null)
	{
		Notification notification = new Notification(type, message, duration);
		notification.Delay = delay;
		notification.DisplayTime = displayTime;
		notification.OnDisplayAction = onDisplay;
		NotificationManager.Instance.HandleNotification(notification);
	}

	/// <summary>Drops the notice waiting under this scheduler id.</summary>
	public void CancelNotification(string schedulerID)
	{
		NotificationManager.Instance.CancelNotification(schedulerID);
	}
}
