using UnityEngine;

/// <summary>
/// The script of a menu, beside its TouchMenuManager. MainMenuManager calls its hooks in this order:
/// Initialize and FitToResolution(true) when the menu is added, AfterTranslation and OnLoad each time it
/// becomes active, OnUnload when it is closed. In between, OnMenuEvent receives every event that one of the
/// menu's elements handles or sends, and OnUncaughtEvent the events that no element took (such as Back).
/// </summary>
[RequireComponent(typeof(TouchMenuManager))]
public class MenuEventCallback : MonoBehaviour
{
	public Camera MenuCamera
	{
		get { return MainMenuManager.Instance.MenuCamera; }
	}

	/// <summary>The layout values of the menu, from the MenuGraphicParameters beside it.</summary>
	public MenuGraphicParameters Parameters
	{
		get { return GetComponent<MenuGraphicParameters>(); }
	}

	/// <summary>While set, the menu takes no input.</summary>
	public bool BlockInput
	{
		get { return GetComponent<TouchMenuManager>().BlockInput; }
		set { GetComponent<TouchMenuManager>().BlockInput = value; }
	}

	public virtual void Initialize()
	{
	}

	public virtual void FitToResolution(bool firstTime)
	{
	}

	public virtual void AfterTranslation(Language language, bool firstTime)
	{
	}

	public virtual void OnLoad()
	{
	}

	public virtual void OnUnload()
	{
	}

	public virtual void OnMenuEvent(MenuElement element, MenuEvent evt)
	{
	}

	public virtual void OnUncaughtEvent(MenuEvent evt)
	{
	}

	/// <summary>Lays the menu out again, as after a change of resolution.</summary>
	public void RefitToResolution()
	{
		FitToResolution(false);
	}

	/// <summary>Collects the menu's elements again, after elements were added or removed.</summary>
	public void RetrieveElements()
	{
		GetComponent<TouchMenuManager>().RetrieveElements();
	}

	/// <summary>Moves the menu camera over this menu, keeping the camera's depth.</summary>
	public void EmplaceCameraToCurrentMenu()
	{
		Vector3 position = transform.position;
		MenuCamera.transform.position = new Vector3(position.x, position.y, MenuCamera.transform.position.z);
	}

	/// <summary>Moves this menu under the menu camera, keeping the menu's depth.</summary>
	public void EmplaceCurrentMenuToCamera()
	{
		Vector3 position = MenuCamera.transform.position;
		transform.position = new Vector3(position.x, position.y, transform.position.z);
	}

	// Area E (card album):
	/// <summary>The menus' host.</summary>
	public MainMenuManager MainManager
	{
		get { return MainMenuManager.Instance; }
	}
}
