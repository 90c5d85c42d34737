using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The scheduler on the server's clock: the time comes from the server (SFSAPIRequests.GetServerTime) and runs on
/// with the game's time since it came. Until the first answer the clock is not synchronized: it reads the device's
/// UTC time, no task runs, and the time is asked for while there is a connection.
/// </summary>
public class SmartfoxScheduler : SynchronizedScheduler
{
	private static readonly DateTime Epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

	private static SmartfoxScheduler instance;

	private DateTime serverTime;
	private float receivedAt;
	private DateTime receivedAtUtc;
	private bool synchronized;
	private bool requestPending;
	private readonly List<ActionDelegate> waiting = new List<ActionDelegate>();

	/// <summary>
	/// Created with its own object on first use, and kept across scenes.
	/// </summary>
	public static SmartfoxScheduler Instance
	{
		get
		{
			if (instance == null)
			{
				GameObject host = new GameObject("SmartfoxScheduler");
				DontDestroyOnLoad(host);
				instance = host.AddComponent<SmartfoxScheduler>();
			}
			return instance;
		}
	}

	public override DateTime GetSynchronizedTime()
	{
		return synchronized ? serverTime.AddSeconds(Time.realtimeSinceStartup - receivedAt) : DateTime.UtcNow;
	}

	/// <summary>The server's time counted in real seconds since its last answer, whatever frames the game has run since.</summary>
	public DateTime GetSynchronizedRealTime()
	{
		return synchronized ? serverTime + (DateTime.UtcNow - receivedAtUtc) : DateTime.UtcNow;
	}

	public override bool IsTimeSynchronized()
	{
		return synchronized;
	}

	protected override void SynchronizeTime()
	{
		if (SFSAPICoreInternal.Instance.IsConnected)
		{
			RequestTime();
		}
	}

	/// <summary>Asks the server's time again and runs action once it has come.</summary>
	public void OnSynchronize(ActionDelegate action)
	{
		waiting.Add(action);
		RequestTime();
	}

	/// <summary>As OnSynchronize, with the loading screen up while the time is asked.</summary>
	public void OnSynchronizeWithLoading(ActionDelegate action)
	{
		Loading.Instance.Show(this);
		OnSynchronize(delegate()
		{
			Loading.Instance.Hide(this);
			action();
		});
	}

	/// <summary>Runs action now if the clock is synchronized, else once it is.</summary>
	public void CallWithSynchronizedTime(ActionDelegate action)
	{
		if (synchronized)
		{
			action();
		}
		else
		{
			waiting.Add(action);
		}
	}

	/// <summary>
	/// One request at a time. When it fails, a clock synchronized before still serves the actions waiting; an
	/// unsynchronized one keeps them until the next answer.
	/// </summary>
	private void RequestTime()
	{
		if (requestPending)
		{
			return;
		}
		requestPending = true;
		SFSAPIRequests.GetServerTime(delegate(RequestType type, SFSAPIResponses.SFSAPIResponseErrorCode errorCode, Sfs2X.Entities.Data.SFSObject parameters)
		{
			requestPending = false;
			if (errorCode == SFSAPIResponses.SFSAPIResponseErrorCode.OK)
			{
				serverTime = Epoch.AddMilliseconds(parameters.GetLong("t"));
				receivedAt = Time.realtimeSinceStartup;
				receivedAtUtc = DateTime.UtcNow;
				synchronized = true;
			}
			if (synchronized)
			{
				List<ActionDelegate> actions = new List<ActionDelegate>(waiting);
				waiting.Clear();
				foreach (ActionDelegate action in actions)
				{
					action();
				}
			}
		});
	}
}
