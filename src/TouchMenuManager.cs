using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// The input side of a menu, on the menu's root beside its MenuEventCallback. While the menu is on top,
/// InputManager hands it the presses of each frame; it turns them into menu events through the menu camera
/// and offers each to its elements front to back (nearest the camera first). An element that claims an
/// event handles it and the callback hears of it in OnMenuEvent; the event goes no further unless the
/// element is transparent. An event that no opaque element took goes to OnUncaughtEvent.
/// </summary>
public class TouchMenuManager : MonoBehaviour
{
	/// <summary>While set, the menu takes no input.</summary>
	public bool BlockInput;

	private List<MenuElement> elements = new List<MenuElement>();
	private bool initialized;
	private bool translated;

	public MenuEventCallback EventCallback
	{
		get { return GetComponent<MenuEventCallback>(); }
	}

	/// <summary>True from the time the menu is made active until it is closed.</summary>
	public bool IsActive { get; private set; }

	/// <summary>Collects the elements under the menu, inactive ones included, and sorts them.</summary>
	public void RetrieveElements()
	{
		elements = new List<MenuElement>(GetComponentsInChildren<MenuElement>(true));
		SortElements();
	}

	/// <summary>Orders the elements front to back, after elements were moved in depth; at one depth, a child lies over its parent.</summary>
	public void SortElements()
	{
		Vector3 forward = MainMenuManager.Instance.MenuCamera.transform.forward;
		elements = elements.Where(e => e != null).OrderBy(e => Vector3.Dot(e.transform.position, forward)).ThenByDescending(e => HierarchyDepth(e.transform)).ToList();
	}

	private static int HierarchyDepth(Transform transform)
	{
		int depth = 0;
		for (Transform parent = transform.parent; parent != null; parent = parent.parent)
		{
			depth++;
		}
		return depth;
	}

	/// <summary>Sets the menu's texts in the current language.</summary>
	public void Translate(bool firstTime)
	{
		EventCallback.AfterTranslation(LanguageManager.Instance.CurrentLanguage, firstTime);
	}

	/// <summary>Runs once, when MainMenuManager adds the menu.</summary>
	internal void Initialize()
	{
		if (initialized)
		{
			return;
		}
		initialized = true;
		EventCallback.Initialize();
		EventCallback.FitToResolution(true);
		RetrieveElements();
	}

	/// <summary>Makes the menu active: translated, loaded, with its elements collected.</summary>
	internal void Load()
	{
		gameObject.SetActive(true);
		IsActive = true;
		Translate(!translated);
		translated = true;
		EventCallback.OnLoad();
		RetrieveElements();
	}

	internal void Unload()
	{
		IsActive = false;
		EventCallback.OnUnload();
		gameObject.SetActive(false);
	}

	/// <summary>Turns the presses of a frame into menu events and dispatches them.</summary>
	internal void ProcessPresses(List<Press> presses)
	{
		Camera camera = MainMenuManager.Instance.MenuCamera;
		foreach (Press press in presses)
		{
			MenuEvent e = new MenuEvent();
			switch (press.phase)
			{
				case TouchPhase.Began:
					e.Type = MenuEventType.Press;
					break;
				case TouchPhase.Moved:
					e.Type = MenuEventType.Move;
					break;
				case TouchPhase.Ended:
				case TouchPhase.Canceled:
					e.Type = MenuEventType.Release;
					break;
				default:
					continue;
			}
			e.Id = press.fingerId;
			e.X = press.position.x;
			e.Y = press.position.y;
			e.DX = press.deltaPosition.x;
			e.DY = press.deltaPosition.y;
			e.Position3D = new Vector3(e.X, e.Y, 0f);
			e.WorldPosition = camera.ScreenToWorldPoint(e.Position3D);
			ProcessEvent(e);
		}
	}

	/// <summary>The back key: offered to the elements like any event, then to OnUncaughtEvent.</summary>
	internal void ProcessBack()
	{
		MenuEvent e = new MenuEvent();
		e.Type = MenuEventType.Back;
		ProcessEvent(e);
	}

	private void ProcessEvent(MenuEvent e)
	{
		if (BlockInput)
		{
			return;
		}
		foreach (MenuElement element in elements.ToList())
		{
			if (element == null || !element.isActiveAndEnabled || !element.ResponseForEvents || !element.CheckEvent(e))
			{
				continue;
			}
			if (e.Type == MenuEventType.Press)
			{
				MainMenuManager.Instance.AddDebugAction(name + ": " + element.name);
			}
			element.ProcessEvent(e);
			EventCallback.OnMenuEvent(element, e);
			if (!element.IsTransparent)
			{
				return;
			}
		}
		EventCallback.OnUncaughtEvent(e);
	}
}
