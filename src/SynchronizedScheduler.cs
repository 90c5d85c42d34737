/*
 * Base of the schedulers that run tasks at a moment of a synchronized (server) clock. Tasks are
 * keyed by a string id and run on Update once the synchronized time reaches them; while the time
 * is not synchronized no task runs and SynchronizeTime is asked for each frame. Subclasses supply
 * the clock: GetSynchronizedTime, IsTimeSynchronized and SynchronizeTime.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public abstract class SynchronizedScheduler : MonoBehaviour
{
	/// <summary>
	/// A pending task, as GetTask returns it.
	/// </summary>
	public class ScheduledTask
	{
		private readonly SynchronizedScheduler scheduler;

		public readonly string Id;
		public readonly ActionDelegate Action;
		public readonly ActionDelegate OnCancel;
		/// <summary>Time between runs of a repeating task; null for a task that runs once.</summary>
		public readonly TimeSpan? Period;
		/// <summary>Synchronized time of the next run.</summary>
		public DateTime NextRunTime;

		public ScheduledTask(SynchronizedScheduler scheduler, string id, DateTime runTime, ActionDelegate action, TimeSpan? period, ActionDelegate onCancel)
		{
			this.scheduler = scheduler;
			Id = id;
			NextRunTime = runTime;
			Action = action;
			Period = period;
			OnCancel = onCancel;
		}

		/// <summary>Seconds from the scheduler's synchronized time to the next run.</summary>
		public float TimeToNextRun
		{
			get { return (float)(NextRunTime - scheduler.GetSynchronizedTime()).TotalSeconds; }
		}
	}

	private readonly Dictionary<string, ScheduledTask> tasks = new Dictionary<string, ScheduledTask>();

	/// <summary>The current time of the synchronized clock.</summary>
	public abstract DateTime GetSynchronizedTime();

	/// <summary>Whether the clock is synchronized; tasks run only while it is.</summary>
	public abstract bool IsTimeSynchronized();

	/// <summary>Called on each Update while the clock is not synchronized.</summary>
	protected abstract void SynchronizeTime();

	/// <summary>
	/// Runs task when the synchronized time reaches runTime, then every period if one is given.
	/// A pending task with the same id is cancelled first. onCancel runs if the task is cancelled.
	/// </summary>
	public void AddTask(string id, DateTime runTime, ActionDelegate task, TimeSpan? period = null, ActionDelegate onCancel = null)
	{
		Cancel(id);
		tasks[id] = new ScheduledTask(this, id, runTime, task, period, onCancel);
	}

	/// <summary>The pending task with this id; for an id with none pending, a task due now that is not scheduled.</summary>
	public ScheduledTask GetTask(string id)
	{
		ScheduledTask task;
		if (!tasks.TryGetValue(id, out task))
		{
			task = new ScheduledTask(this, id, GetSynchronizedTime(), null, null, null);
		}
		return task;
	}

	/// <summary>Removes the pending task with this id and calls its onCancel; unknown ids are ignored.</summary>
	public void Cancel(string id)
	{
		ScheduledTask task = GetTask(id);
		if (task == null)
		{
			return;
		}
		tasks.Remove(id);
		if (task.OnCancel != null)
		{
			task.OnCancel();
		}
	}

	/// <summary>
	/// Asks for synchronization while the time is not synchronized; otherwise runs the due tasks,
	/// earliest first. Tasks added meanwhile wait for the next update; a due task cancelled or
	/// replaced by an earlier one does not run.
	/// </summary>
	public void Update()
	{
		if (!IsTimeSynchronized())
		{
			SynchronizeTime();
			return;
		}
		DateTime now = GetSynchronizedTime();
		List<ScheduledTask> due = tasks.Values.Where(t => t.NextRunTime <= now).OrderBy(t => t.NextRunTime).ToList();
		foreach (ScheduledTask task in due)
		{
			if (GetTask(task.Id) != task)
			{
				continue;
			}
			if (task.Period.HasValue)
			{
				task.NextRunTime += task.Period.Value;
			}
			else
			{
				tasks.Remove(task.Id);
			}
			task.Action();
		}
	}
}
