/*
 * The game's facade over the device's local notifications. No notification service runs here, so
 * it keeps the notifications scheduled on the device: ScheduleLocalNotification adds one, with the
 * payload the game later cancels it by, and CancelScheduledNotification removes every pending one
 * whose payload matches. Times are device times; ScheduleLocalNotificationWithSyncTime takes a
 * server time and moves it to the device clock first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class PushNotificationManager : IPushNotificationPlugin
{
	/// <summary>
	/// DailyQuests notifications are stacked under one entry on the device; DontGroup ones stand alone.
	/// </summary>
	public enum LocalNotifGroup
	{
		DontGroup,
		DailyQuests
	}

	public class LocalNotification
	{
		public DateTime Time;
		public string Title;
		public string Message;
		public IDictionary Payload;
		public LocalNotifGroup Group;
	}

	private static PushNotificationManager instance;

	public static PushNotificationManager Instance
	{
		get
		{
			if (instance == null)
			{
				instance = new PushNotificationManager();
			}
			return instance;
		}
	}

	/// <summary>Notifications scheduled and not cancelled, in the order they were scheduled.</summary>
	public readonly List<LocalNotification> Scheduled = new List<LocalNotification>();

	public void ScheduleLocalNotification(DateTime time, string title, string message, IDictionary payload, LocalNotifGroup group = LocalNotifGroup.DontGroup)
	{
		Scheduled.Add(new LocalNotification { Time = time, Title = title, Message = message, Payload = payload, Group = group });
	}

	/// <summary>
	/// Schedules at a time of the synchronized (server) clock: the notification fires as long after
	/// the device's now as time is after the synchronized now.
	/// </summary>
	public void ScheduleLocalNotificationWithSyncTime(DateTime time, string title, string message, IDictionary payload, LocalNotifGroup group = LocalNotifGroup.DontGroup)
	{
		ScheduleLocalNotification(DateTime.Now + (time - SmartfoxScheduler.Instance.GetSynchronizedTime()), title, message, payload, group);
	}

	/// <summary>Cancels every pending notification whose payload has this key with this value.</summary>
	public void CancelScheduledNotification(string key, string value, LocalNotifGroup group = LocalNotifGroup.DontGroup)
	{
		Hashtable payload = new Hashtable();
		payload[key] = value;
		CancelScheduledNotification(payload, group);
	}

	/// <summary>Cancels every pending notification whose payload holds all the entries of payload.</summary>
	public void CancelScheduledNotification(IDictionary payload, LocalNotifGroup group = LocalNotifGroup.DontGroup)
	{
		Scheduled.RemoveAll(n => payload.Keys.Cast<object>().All(k => n.Payload.Contains(k) && Equals(n.Payload[k], payload[k])));
	}

	/// <summary>
	/// The id the push service gives this device; null, as no push service registers it.
	/// </summary>
	public string GetDeviceID()
	{
		return null;
	}

	/// <summary>The number shown on the game's icon.</summary>
	public int BadgeCounter;

	// The device's plug-in (IPushNotificationPlugin) is this manager itself: no notification service runs here.
	public void Init()
	{
	}

	public void SetBadgeCounter(int count)
	{
		BadgeCounter = count;
	}

	void IPushNotificationPlugin.ScheduleLocalNotification(DateTime time, string title, string message, IDictionary payload)
	{
		ScheduleLocalNotification(time, title, message, payload);
	}

	/// <summary>With no value, cancels every pending notification whose payload has the key.</summary>
	void IPushNotificationPlugin.CancelScheduledNotification(string key, string value)
	{
		if (value != null)
		{
			CancelScheduledNotification(key, value);
		}
		else
		{
			Scheduled.RemoveAll(n => n.Payload.Contains(key));
		}
	}

	void IPushNotificationPlugin.CancelScheduledNotification(IDictionary payload)
	{
		CancelScheduledNotification(payload);
	}

	public string GetTimeZoneID()
	{
		return TimeZoneInfo.Local.Id;
	}

	public string GetCountry()
	{
		return System.Globalization.RegionInfo.CurrentRegion.TwoLetterISORegionName;
	}

	/// <summary>The payloads of the notifications the player opened the game from: none, as nothing fires here.</summary>
	public IDictionary[] GetPayload()
	{
		return new IDictionary[0];
	}
}
