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
	/// <summary>The background object shown (its layers are its children), made from the group's prefab.</summary>
	public GameObject ActiveBackground;

	/// <summary>Shows the background of that name from the asset group behind the menus.</summary>
	public void SetBackground(string group, string background)
	{
		if (ActiveBackground != null && ActiveGroup == group && ActiveBackground.name == background)
		{
			return;
		}
		if (ActiveBackground != null)
		{
			Destroy(ActiveBackground);
		}
		ActiveGroup = group;
		ActiveBackground = Instantiate(DynamicAssetsManager.Instance.Assets[group].Load<GameObject>(background));
		ActiveBackground.name = background;
		ActiveBackground.transform.parent = transform;
	}
}
