using System.Linq;
using UnityEngine;

/// <summary>
/// A menu that the player enters by name: a menu of MainMenuManager (on the root beside its TouchMenuManager)
/// whose named submenus are the SubmenuEntry objects under it.
/// </summary>
public class Menu : MonoBehaviour
{
	/// <summary>Makes this menu the top menu, closing the one on top before.</summary>
	public virtual void Enter()
	{
		MainMenuManager manager = MainMenuManager.Instance;
		if (manager.TopMenuName == name)
		{
			return;
		}
		if (manager.TopMenu != null)
		{
			manager.CloseMenu(manager.TopMenuName);
		}
		if (!manager.Menus.ContainsKey(name))
		{
			manager.AddMenu(GetComponent<TouchMenuManager>());
		}
		manager.AddActiveMenu(name);
	}

	/// <summary>Whether the named menu is this menu or one of its submenus.</summary>
	public bool Contains(string menuName)
	{
		return name == menuName || GetComponentsInChildren<SubmenuEntry>(true).Any(submenu => submenu.name == menuName);
	}

	/// <summary>The submenu of that name directly under this menu, or null (logged when logIfMissing).</summary>
	public SubmenuEntry GetSubmenu(string name, bool logIfMissing = false)
	{
		foreach (SubmenuEntry submenu in GetComponentsInChildren<SubmenuEntry>(true))
		{
			if (submenu.name == name && submenu.Parent == this)
			{
				return submenu;
			}
		}
		if (logIfMissing)
		{
			Debug.LogError("No submenu " + name + " in " + this.name);
		}
		return null;
	}

	/// <summary>The avatar bar and the header that the menu's tabs use (the tavern's).</summary>
	public AvatarPart Avatar;
	public MenuHeader Header;

	/// <summary>The menu's input side, on the menu's root.</summary>
	public TouchMenuManager MenuManager
	{
		get { return GetComponent<TouchMenuManager>(); }
	}
}
