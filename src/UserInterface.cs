using UnityEngine;

/// <summary>
/// The player of this device and the ways the device can log in.
/// </summary>
public static class UserInterface
{
	/// <summary>The player's flag in PlayerPrefs for a device whose player logged out.</summary>
	private const string LOGGED_OUT_KEY = "isLoggedOut";

	/// <summary>The logged-in player, set by PlayerInfoSynchronizer.RetrievePlayerInfoFromSmartfoxSDK; null before.</summary>
	public static User CurrentUser;

	/// <summary>The device logs in by itself unless its player logged out (UserPlayerPrefs "isLoggedOut").</summary>
	public static bool IsAutoLoginAvailable()
	{
		return !UserPlayerPrefs.GetBool(LOGGED_OUT_KEY);
	}

	/// <summary>True while the social platform (Social.localUser) has a signed-in player.</summary>
	public static bool IsSocialLoginAvailable()
	{
		return Social.localUser.authenticated;
	}
}
