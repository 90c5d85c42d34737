/*
 * Contract for push notifications: setup, badge count, scheduling and cancelling local
 * notifications by key or payload, and device, country and time-zone lookups.
 */
using System;
using System.Collections;

public interface IPushNotificationPlugin
{
	void Init();

	void SetBadgeCounter(int count);

	void ScheduleLocalNotification(DateTime time, string title, string message, IDictionary payload);

	void CancelScheduledNotification(string key, string value = null);

	void CancelScheduledNotification(IDictionary payload);

	string GetTimeZoneID();

	string GetCountry();

	string GetDeviceID();

	IDictionary[] GetPayload();
}
