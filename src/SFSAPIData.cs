using UnityEngine;

/// <summary>
/// Data of the server connection that outlives a run: the version of the downloaded bundles is kept in
/// PlayerPrefs and starts at SFSAPIBundleDownloader.STARTING_BUNDLE_VERSION.
/// </summary>
public static class SFSAPIData
{
	private const string CurrentBundleVersionKey = "SFSAPIData_CurrentBundleVersion";

	public static int CurrentBundleVersion
	{
		get { return PlayerPrefs.GetInt(CurrentBundleVersionKey, SFSAPIBundleDownloader.STARTING_BUNDLE_VERSION); }
		set { PlayerPrefs.SetInt(CurrentBundleVersionKey, value); }
	}
}
