using System;
using UnityEngine;

/// <summary>
/// A countdown text: the time left until the end time on the synchronized (server) clock, as hours,
/// minutes and seconds. It refreshes every second, calling the added delegates on each tick, until it is
/// stopped; at the end it stays at zero.
/// </summary>
[RequireComponent(typeof(TextMeshWrapper))]
public class TimerComponent : MonoBehaviour
{
	private DateTime endTime;
	private bool ticking;
	private int shownSeconds = -1;
	private ActionDelegate onTick;

	/// <summary>A timer under the parent (none for a root), counting down to the end time.</summary>
	public static TimerComponent Create(Transform parent, float screenCharacterSize, DateTime endTime)
	{
		TimerComponent timer = new GameObject("Timer").AddComponent<TimerComponent>();
		timer.transform.parent = parent;
		timer.transform.localPosition = Vector3.zero;
		TextMeshWrapper text = timer.GetComponent<TextMeshWrapper>();
		text.Anchor = TextAnchor.MiddleCenter;
		text.Aligment = TextAlignment.Center;
		timer.SetSize(screenCharacterSize);
		timer.ChangeTime(endTime);
		return timer;
	}

	void Update()
	{
		if (ticking)
		{
			Refresh();
		}
	}

	/// <summary>Counts down to a new end time, ticking again if the timer was stopped.</summary>
	public void ChangeTime(DateTime endTime)
	{
		this.endTime = endTime;
		ticking = true;
		shownSeconds = -1;
		Refresh();
	}

	public void StopTicking()
	{
		ticking = false;
	}

	public void SetSize(float screenCharacterSize)
	{
		GetComponent<TextMeshWrapper>().ScreenCharacterSize = screenCharacterSize;
	}

	/// <summary>Adds a delegate to call on every tick.</summary>
	public void AddDelegate(ActionDelegate onTick)
	{
		this.onTick += onTick;
	}

	private void Refresh()
	{
		DateTime now = FindObjectOfType<SynchronizedScheduler>().GetSynchronizedTime();
		int seconds = Math.Max(0, (int)Math.Ceiling((endTime - now).TotalSeconds));
		if (seconds == shownSeconds)
		{
			return;
		}
		shownSeconds = seconds;
		GetComponent<TextMeshWrapper>().Text = string.Format("{0}:{1:00}:{2:00}", seconds / 3600, seconds / 60 % 60, seconds % 60);
		if (onTick != null)
		{
			onTick();
		}
	}
}
