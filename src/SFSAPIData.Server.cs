using System;

public static partial class SFSAPIData
{
	/// <summary>The server's time now, as SmartfoxScheduler keeps it.</summary>
	public static DateTime ServerTime
	{
		get { return SmartfoxScheduler.Instance.GetSynchronizedTime(); }
	}

	/// <summary>The UUID of the opponent whose match is to be rejoined after a reconnection, or null.</summary>
	public static string UUIDToRejoin { get; set; }
}
