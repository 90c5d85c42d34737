using System.Collections.Generic;

/// <summary>
/// Waits for several things to finish: each blocks the lock with a token of its own and releases it when
/// done. When the last token is released the lock is open and its callback runs.
/// </summary>
public class Lock
{
	private readonly HashSet<object> tokens = new HashSet<object>(ReferenceEqualityComparer.Instance);
	private ActionDelegate onUnlock;

	public bool IsLocked
	{
		get { return tokens.Count > 0; }
	}

	public void Block(object token)
	{
		tokens.Add(token);
	}

	public void BlockAll(params object[] tokens)
	{
		foreach (object token in tokens)
		{
			Block(token);
		}
	}

	/// <summary>Releases the token; releasing the last one runs the callback.</summary>
	public void Release(object token)
	{
		if (tokens.Remove(token) && tokens.Count == 0 && onUnlock != null)
		{
			onUnlock();
		}
	}

	/// <summary>Sets what runs when the last token is released.</summary>
	public void SetOnUnlock(ActionDelegate onUnlock)
	{
		SetOnUnlock(false, onUnlock);
	}

	/// <summary>As SetOnUnlock; with runIfUnlocked the callback runs at once when nothing blocks the lock now.</summary>
	public void SetOnUnlock(bool runIfUnlocked, ActionDelegate onUnlock)
	{
		this.onUnlock = onUnlock;
		if (runIfUnlocked && !IsLocked && onUnlock != null)
		{
			onUnlock();
		}
	}
}
