/// <summary>
/// Short forms of MainMenuManager's menu calls, and the preloading of menu prefabs.
/// </summary>
public static class MainManager
{
	public static TouchMenuManager TopMenu
	{
		get { return MainMenuManager.Instance.TopMenu; }
	}

	public static bool EnableInput
	{
		get { return MainMenuManager.Instance.EnableInput; }
		set { MainMenuManager.Instance.EnableInput = value; }
	}

	public static void AddActiveMenu(string name)
	{
		MainMenuManager.Instance.AddActiveMenu(name);
	}

	public static void CloseMenu(string name)
	{
		MainMenuManager.Instance.CloseMenu(name);
	}

	/// <summary>Loads the prefab of the menu of that name ahead of time, so creating the menu later is quick.</summary>
	public static void CacheDynamicMenu(string name)
	{
		DynamicAssetsManager.Instance.Assets[name].Load<UnityEngine.GameObject>();
	}
}
