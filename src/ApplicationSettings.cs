using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Settings of the running application. The screen never sleeps while some owner blocks it (a download, say).
/// </summary>
public class ApplicationSettings
{
	private static readonly ApplicationSettings current = new ApplicationSettings();

	private readonly List<object> sleepBlockers = new List<object>();

	public static ApplicationSettings Current
	{
		get { return current; }
	}

	public void BlockScreenSleep(object owner)
	{
		if (!sleepBlockers.Contains(owner))
		{
			sleepBlockers.Add(owner);
		}
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
	}

	public void UnlockScreenSleep(object owner)
	{
		sleepBlockers.Remove(owner);
		if (sleepBlockers.Count == 0)
		{
			Screen.sleepTimeout = SleepTimeout.SystemSetting;
		}
	}
}
