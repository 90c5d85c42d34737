using System;
using UnityEngine;

/// <summary>
/// The client's version and build, and how the version compares with the one that the server serves.
/// </summary>
public static class SFSAPIUtils
{
	public enum VersionCompare
	{
		/// <summary>Not known yet, or a version that does not read as numbers.</summary>
		Invalid,
		Same,
		ClientVersionOlder,
		ClientVersionNewer,
	}

	/// <summary>The client's version against the server's, as the last login reply told it.</summary>
	public static VersionCompare VersionStatus { get; set; }

	public static string BRANCH_NAME
	{
		get { return BuildConfig.BranchName; }
	}

	public static string GetAppVersionName()
	{
		return Application.version;
	}

	/// <summary>Compares dotted versions number by number: "1.10" is newer than "1.9", and "1.0" the same as "1".</summary>
	public static VersionCompare CompareVersions(string client, string server)
	{
		Version clientVersion, serverVersion;
		if (!Version.TryParse(Dotted(client), out clientVersion) || !Version.TryParse(Dotted(server), out serverVersion))
		{
			return VersionCompare.Invalid;
		}
		int result = clientVersion.CompareTo(serverVersion);
		return result == 0 ? VersionCompare.Same : result < 0 ? VersionCompare.ClientVersionOlder : VersionCompare.ClientVersionNewer;
	}

	public static void ShowInvalidClientVersionDialog()
	{
		(MainMenuManager.Instance.dialogs[1] as DialogBox).Show("Update", "This version of the game does not match the server's. Please update the game.", (DialogWindow dialog, int button) => { });
	}

	/// <summary>Pads a version to four numbers, so that Version compares "1" and "1.0.0.0" as equal.</summary>
	private static string Dotted(string version)
	{
		if (string.IsNullOrEmpty(version))
		{
			return null;
		}
		string[] parts = version.Split('.');
		string padded = version;
		for (int i = parts.Length; i < 4; i++)
		{
			padded += ".0";
		}
		return padded;
	}
}
