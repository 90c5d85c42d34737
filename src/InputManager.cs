using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Reads the player's input each frame, in the first scene: the touches, or the left mouse button when
/// there are none, as presses, and the back key. While enabled, it hands them to the top menu of
/// MainMenuManager, unless MainMenuManager's input is switched off.
/// </summary>
public class InputManager : MonoBehaviour
{
	public static InputManager Instance { get; private set; }

	private bool inputEnabled = true;
	private Vector2 lastMousePosition;

	void Awake()
	{
		Instance = this;
	}

	public void SetEnabled(bool enabled)
	{
		inputEnabled = enabled;
	}

	void Update()
	{
		List<Press> presses = ReadPresses();
		MainMenuManager menus = MainMenuManager.Instance;
		if (!inputEnabled || menus == null || !menus.EnableInput || menus.TopMenu == null)
		{
			return;
		}
		TouchMenuManager menu = menus.TopMenu;
		menu.ProcessPresses(presses);
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			menu.ProcessBack();
		}
	}

	private List<Press> ReadPresses()
	{
		List<Press> presses = new List<Press>();
		if (Input.touchCount > 0)
		{
			foreach (Touch touch in Input.touches)
			{
				Press press = new Press();
				press.fingerId = touch.fingerId;
				press.position = touch.position;
				press.deltaPosition = touch.deltaPosition;
				press.deltaTime = touch.deltaTime;
				press.tapCount = touch.tapCount;
				press.phase = touch.phase;
				presses.Add(press);
			}
			return presses;
		}
		Vector2 position = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
		if (Input.GetMouseButtonDown(0) || Input.GetMouseButton(0) || Input.GetMouseButtonUp(0))
		{
			Press press = new Press();
			press.position = position;
			press.deltaPosition = Input.GetMouseButtonDown(0) ? Vector2.zero : position - lastMousePosition;
			press.deltaTime = Time.deltaTime;
			press.tapCount = 1;
			if (Input.GetMouseButtonDown(0))
			{
				press.phase = TouchPhase.Began;
			}
			else if (Input.GetMouseButtonUp(0))
			{
				press.phase = TouchPhase.Ended;
			}
			else
			{
				press.phase = press.deltaPosition == Vector2.zero ? TouchPhase.Stationary : TouchPhase.Moved;
			}
			presses.Add(press);
		}
		lastMousePosition = position;
		return presses;
	}
}
