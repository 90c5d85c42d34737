using UnityEngine;

/// <summary>
/// The scene's background object. It becomes the instance when init runs (ApplicationInitializer does that once).
/// </summary>
public class BackgroundManager : MonoBehaviour
{
	public static BackgroundManager Instance { get; private set; }

	public Camera BackgroundCamera;

	public void init()
	{
		Instance = this;
	}

	// Area E (card album):
	/// <summary>The background shown now: its group and name.</summary>
	public string ActiveGroup;
	public string ActiveBackground;

	/// <summary>Shows the background of that name from the asset group behind the menus.</summary>
	public void SetBackground(string group, string background)
	{
		ActiveGroup = group;
		ActiveBackground = background;
	}
}
