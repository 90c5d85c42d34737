using System;
using Sfs2X.Entities.Data;

/// <summary>
/// A request waiting in SFSAPIRequestQueue or sent and waiting for its reply: its type, its parameters (the
/// extension command under SFSAPIExtensionInternalKeys.COMMAND) and the callback that the reply goes to.
/// </summary>
public class OutgoingRequest
{
	public readonly RequestType type;
	public readonly SFSObject parameters;
	public readonly Delegate onFinish;

	private int timeoutTaskId = -1;

	public OutgoingRequest(RequestType type, SFSObject parameters, Delegate onFinish)
	{
		this.type = type;
		this.parameters = parameters;
		this.onFinish = onFinish;
	}

	/// <summary>
	/// Runs onTimeout if the reply has not come within seconds; a later call replaces the earlier wait.
	/// </summary>
	public void SetTimeout(float seconds, ActionDelegate onTimeout)
	{
		ClearTimeout();
		timeoutTaskId = Scheduler.Instance.AddTask(seconds, delegate()
		{
			timeoutTaskId = -1;
			onTimeout();
		});
	}

	public void ClearTimeout()
	{
		if (timeoutTaskId != -1)
		{
			Scheduler.Instance.CancelTask(timeoutTaskId);
			timeoutTaskId = -1;
		}
	}
}
