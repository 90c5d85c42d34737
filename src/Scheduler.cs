/*
 * The game's task scheduler: runs callbacks after a delay in seconds, after a number of frames, or
 * periodically, on its own GameObject's Update. Each task gets an id for CancelTask, may have an
 * owner for CancelTasksFromOwner, and may have an onCancel callback run when it is cancelled.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Scheduler : MonoBehaviour
{
	private class Task
	{
		public int Id;
		public object Owner;
		public ActionDelegate Action;
		public ActionDelegate OnCancel;
		/// <summary>Time.time at which the task is due (for a frame task, the time it was added).</summary>
		public float RunTime;
		/// <summary>Time.frameCount at which a frame task is due; -1 for timed tasks.</summary>
		public int RunFrame = -1;
		/// <summary>Seconds between runs of a periodic task; 0 for a task that runs once.</summary>
		public float Period;

		public bool IsDue(float time, int frame)
		{
			return RunFrame >= 0 ? frame >= RunFrame : time >= RunTime;
		}
	}

	private static Scheduler instance;

	/// <summary>
	/// The scheduler, created on its own GameObject ("Scheduler") on first use.
	/// </summary>
	public static Scheduler Instance
	{
		get
		{
			if (instance == null)
			{
				GameObject go = new GameObject("Scheduler");
				DontDestroyOnLoad(go);
				instance = go.AddComponent<Scheduler>();
			}
			return instance;
		}
	}

	private readonly List<Task> tasks = new List<Task>();
	private int lastId = 0;

	/// <summary>
	/// Runs task once, delay seconds from now. Returns the task's id.
	/// </summary>
	public int AddTask(float delay, ActionDelegate task, ActionDelegate onCancel = null)
	{
		return AddTask(delay, null, task, onCancel);
	}

	/// <summary>
	/// Runs task once, delay seconds from now; CancelTasksFromOwner(owner) removes it. Returns the task's id.
	/// </summary>
	public int AddTask(float delay, object owner, ActionDelegate task, ActionDelegate onCancel = null)
	{
		return Add(new Task { Owner = owner, Action = task, OnCancel = onCancel, RunTime = Time.time + delay });
	}

	/// <summary>
	/// Runs task once, frame frames from now (0: at the scheduler's next update). Returns the task's id.
	/// </summary>
	public int AddTaskAtFrame(int frame, ActionDelegate task, ActionDelegate onCancel = null)
	{
		return Add(new Task { Action = task, OnCancel = onCancel, RunTime = Time.time, RunFrame = Time.frameCount + frame });
	}

	/// <summary>
	/// Runs task every period seconds, the first time period seconds from now, until cancelled.
	/// Returns the task's id.
	/// </summary>
	public int AddPeriodicTask(float period, object owner, ActionDelegate task, ActionDelegate onCancel = null)
	{
		return Add(new Task { Owner = owner, Action = task, OnCancel = onCancel, RunTime = Time.time + period, Period = period });
	}

	/// <summary>
	/// Removes the pending task with this id and calls its onCancel; unknown ids are ignored.
	/// </summary>
	public void CancelTask(int id)
	{
		Cancel(tasks.Where(t => t.Id == id).ToList());
	}

	/// <summary>
	/// Removes every pending task of owner and calls their onCancel.
	/// </summary>
	public void CancelTasksFromOwner(object owner)
	{
		Cancel(tasks.Where(t => t.Owner != null && t.Owner == owner).ToList());
	}

	/// <summary>
	/// Seconds until the pending task with this id runs, or -1 if no such task is pending.
	/// </summary>
	public float GetTimeToRun(int id)
	{
		Task task = tasks.Find(t => t.Id == id);
		return task == null ? -1f : task.RunTime - Time.time;
	}

	/// <summary>
	/// Runs the tasks that are due, earliest first. Tasks added meanwhile wait for the next update;
	/// a due task cancelled by an earlier one does not run.
	/// </summary>
	public void Update()
	{
		float time = Time.time;
		int frame = Time.frameCount;
		List<Task> due = tasks.Where(t => t.IsDue(time, frame)).OrderBy(t => t.RunTime).ToList();
		foreach (Task task in due)
		{
			if (!tasks.Contains(task))
			{
				continue;
			}
			if (task.Period > 0f)
			{
				task.RunTime += task.Period;
			}
			else
			{
				tasks.Remove(task);
			}
			task.Action();
		}
	}

	private int Add(Task task)
	{
		task.Id = ++lastId;
		tasks.Add(task);
		return task.Id;
	}

	private void Cancel(List<Task> cancelled)
	{
		foreach (Task task in cancelled)
		{
			tasks.Remove(task);
			if (task.OnCancel != null)
			{
				task.OnCancel();
			}
		}
	}
}
