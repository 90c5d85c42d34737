using UnityEngine;

/// <summary>
/// The scene that is loaded now, by name (Unity's loaded level).
/// </summary>
public class SceneManager
{
	private static readonly SceneManager instance = new SceneManager();

	public static SceneManager Instance
	{
		get { return instance; }
	}

	public string CurrentSceneName
	{
		get { return Application.loadedLevelName; }
	}
}
