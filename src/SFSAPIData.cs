using UnityEngine;

/// <summary>
/// Data of the server connection: the version of the downloaded bundles, kept in PlayerPrefs across runs (it starts
/// at SFSAPIBundleDownloader.STARTING_BUNDLE_VERSION); the server's time and the match to rejoin are in
/// SFSAPIData.Server.cs.
/// </summary>
public static partial class SFSAPIData
{
	private const string CurrentBundleVersionKey = "SFSAPIData_CurrentBundleVersion";

	public static int CurrentBundleVersion
	{
		get { return PlayerPrefs.GetInt(CurrentBundleVersionKey, SFSAPIBundleDownloader.STARTING_BUNDLE_VERSION); }
		set { PlayerPrefs.SetInt(CurrentBundleVersionKey, value); }
	}
}
