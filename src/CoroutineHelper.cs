using System.Collections;
using UnityEngine;

/// <summary>
/// Runs coroutines for code that has no MonoBehaviour of its own, on a hidden object named
/// "CoroutineHelper" that is made on first use and kept across scenes.
/// </summary>
public static class CoroutineHelper
{
	private class CoroutineHost : MonoBehaviour
	{
	}

	private static CoroutineHost host;

	public static Coroutine StartCoroutine(IEnumerator routine)
	{
		if (host == null)
		{
			GameObject obj = new GameObject("CoroutineHelper");
			obj.hideFlags = HideFlags.HideAndDontSave;
			Object.DontDestroyOnLoad(obj);
			host = obj.AddComponent<CoroutineHost>();
		}
		return host.StartCoroutine(routine);
	}
}
