using UnityEngine;

/// <summary>
/// PlayerPrefs with booleans.
/// </summary>
public static class UserPlayerPrefs
{
	public static bool HasKey(string key)
	{
		return PlayerPrefs.HasKey(key);
	}

	/// <summary>A missing key reads as false.</summary>
	public static bool GetBool(string key)
	{
		return PlayerPrefs.GetInt(key, 0) != 0;
	}

	public static void SetBool(string key, bool value)
	{
		PlayerPrefs.SetInt(key, value ? 1 : 0);
	}

	public static void Save()
	{
		PlayerPrefs.Save();
	}

	/// <summary>The current user's own value of the key (its key is prefixed with the user's UUID).</summary>
	public static bool HasUserKey(string key)
	{
		return PlayerPrefs.HasKey(UserKey(key));
	}

	public static string GetUserString(string key)
	{
		return PlayerPrefs.GetString(UserKey(key));
	}

	public static void SetUserString(string key, string value)
	{
		PlayerPrefs.SetString(UserKey(key), value);
	}

	private static string UserKey(string key)
	{
		return UserInterface.CurrentUser.UUID + "_" + key;
	}
}
