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
}
