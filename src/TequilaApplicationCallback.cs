using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Hands the application's pause and resume (the engine's OnApplicationPause) on to the listeners that asked for it,
/// such as a match's server connection.
/// </summary>
public class TequilaApplicationCallback : MonoBehaviour
{
	private static TequilaApplicationCallback instance;

	private readonly List<ActionDelegate<bool>> onApplicationPause = new List<ActionDelegate<bool>>();

	/// <summary>
	/// Created with its own object on first use, and kept across scenes.
	/// </summary>
	public static TequilaApplicationCallback Instance
	{
		get
		{
			if (instance == null)
			{
				GameObject host = new GameObject("TequilaApplicationCallback");
				DontDestroyOnLoad(host);
				instance = host.AddComponent<TequilaApplicationCallback>();
			}
			return instance;
		}
	}

	public void AddOnApplicationPause(ActionDelegate<bool> listener)
	{
		onApplicationPause.Add(listener);
	}

	public void RemoveOnApplicationPause(ActionDelegate<bool> listener)
	{
		onApplicationPause.Remove(listener);
	}

	void OnApplicationPause(bool isPaused)
	{
		foreach (ActionDelegate<bool> listener in onApplicationPause.ToArray())
		{
			listener(isPaused);
		}
	}
}
