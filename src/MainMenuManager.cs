using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The menus' host in the first scene: the camera that menus are drawn with, the shared dialog windows
/// (ApplicationInitializer lists them: the Dialog prefab's window, DialogBox, PurchaseDialog, InviteDialog),
/// and the menus by name. A menu is added once (Initialize, FitToResolution), then made active any number of
/// times (AfterTranslation, OnLoad) and closed (OnUnload). Active menus stack; the last one is the top menu,
/// which alone takes input.
/// </summary>
public class MainMenuManager : MonoBehaviour
{
	/// <summary>The last user actions, for error reports.</summary>
	public class DebugData
	{
		public const int MaxActions = 10;

		public readonly List<string> Actions = new List<string>();

		public string Serialized()
		{
			return string.Join(" | ", Actions.ToArray());
		}
	}

	public static MainMenuManager Instance { get; private set; }

	public Camera MenuCamera;

	public List<DialogWindow> dialogs;

	private readonly Dictionary<string, TouchMenuManager> menus = new Dictionary<string, TouchMenuManager>();
	private readonly List<TouchMenuManager> activeMenus = new List<TouchMenuManager>();
	private readonly DebugData debugData = new DebugData();

	/// <summary>The added menus by name.</summary>
	public Dictionary<string, TouchMenuManager> Menus
	{
		get { return menus; }
	}

	public TouchMenuManager TopMenu
	{
		get { return activeMenus.Count > 0 ? activeMenus[activeMenus.Count - 1] : null; }
	}

	public string TopMenuName
	{
		get { return TopMenu != null ? TopMenu.name : null; }
	}

	/// <summary>While false, no menu takes input.</summary>
	public bool EnableInput { get; set; } = true;

	void Awake()
	{
		Instance = this;
	}

	/// <summary>Adds the menu under its object's name and initializes it, with the camera over it while it is laid out.</summary>
	public void AddMenu(TouchMenuManager menu)
	{
		menus[menu.name] = menu;
		Vector3 cameraPosition = MenuCamera.transform.position;
		Vector3 menuPosition = menu.transform.position;
		MenuCamera.transform.position = new Vector3(menuPosition.x, menuPosition.y, cameraPosition.z);
		menu.Initialize();
		MenuCamera.transform.position = cameraPosition;
	}

	/// <summary>Creates the menu of that name from its prefab (the asset group of that name) and adds it.</summary>
	public void CreateDynamicMenu(string name)
	{
		GameObject menu = Instantiate(DynamicAssetsManager.Instance.Assets[name].Load<GameObject>());
		menu.name = name;
		AddMenu(menu.GetComponent<TouchMenuManager>());
	}

	/// <summary>Puts the added menu of that name on top of the active menus and loads it.</summary>
	public void AddActiveMenu(string name)
	{
		TouchMenuManager menu = menus[name];
		activeMenus.Remove(menu);
		activeMenus.Add(menu);
		AddDebugAction("open " + name);
		menu.Load();
	}

	/// <summary>Unloads the menu of that name and takes it off the active menus; it is still active while it unloads.</summary>
	public void CloseMenu(string name)
	{
		TouchMenuManager menu = menus[name];
		if (!activeMenus.Contains(menu))
		{
			return;
		}
		AddDebugAction("close " + name);
		menu.Unload();
		activeMenus.Remove(menu);
	}

	/// <summary>Closes the menu if it is active, forgets it and destroys it.</summary>
	public void RemoveMenu(TouchMenuManager menu)
	{
		if (activeMenus.Contains(menu))
		{
			CloseMenu(menu.name);
		}
		menus.Remove(menu.name);
		Destroy(menu.gameObject);
	}

	public DebugData GetDebugData()
	{
		return debugData;
	}

	internal void AddDebugAction(string action)
	{
		debugData.Actions.Add(action);
		if (debugData.Actions.Count > DebugData.MaxActions)
		{
			debugData.Actions.RemoveAt(0);
		}
	}

	/// <summary>As MainManager.CacheDynamicMenu, for the menus, whose MainManager is this.</summary>
	public void CacheDynamicMenu(string name)
	{
		MainManager.CacheDynamicMenu(name);
	}
}
