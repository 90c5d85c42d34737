using UnityEngine;

/// <summary>
/// A button that animates itself in code: it shrinks to PressedScale while a finger holds it and springs
/// back when the finger goes up or leaves its touch box. It sends the ButtonEvents as special events: Touch
/// when pressed, TouchBoxExit when the finger slides off, Release when the finger goes up, and Press (a
/// click) when it goes up inside the touch box near where it went down (a release far from it is a swipe).
/// </summary>
public class ProcedurallyAnimatedButton : MenuElement
{
	/// <summary>The special values sent; they match Button's press (0), release (1) and click (2).</summary>
	public enum ButtonEvents
	{
		Touch,
		Release,
		Press,
		TouchBoxExit
	}

	private const float AnimationTime = 0.08f;

	/// <summary>The farthest a finger may move between press and release, as a share of the screen height, for a click.</summary>
	private const float MaxClickDistance = 0.03f;

	/// <summary>The scale, relative to the rest scale, that the button shrinks to while held; 1 keeps it still.</summary>
	public float PressedScale = 0.9f;

	private bool isPressed;
	private bool animating;
	private float pressAmount;
	private Vector3 restScale;
	private Vector2 pressPosition;

	void Update()
	{
		if (!animating)
		{
			return;
		}
		pressAmount = Mathf.MoveTowards(pressAmount, isPressed ? 1f : 0f, Time.deltaTime / AnimationTime);
		transform.localScale = restScale * Mathf.Lerp(1f, PressedScale, pressAmount);
		animating = isPressed || pressAmount > 0f;
	}

	public override bool CheckEvent(MenuEvent e)
	{
		if (e.Type == MenuEventType.Press)
		{
			return !isPressed && IsInTouchBox(e.WorldPosition.x, e.WorldPosition.y);
		}
		return isPressed && (e.Type == MenuEventType.Move || e.Type == MenuEventType.Release);
	}

	public override void ProcessEvent(MenuEvent e)
	{
		switch (e.Type)
		{
			case MenuEventType.Press:
				if (!animating)
				{
					restScale = transform.localScale;
				}
				animating = true;
				isPressed = true;
				pressPosition = new Vector2(e.X, e.Y);
				SendSpecialEvent((int)ButtonEvents.Touch);
				break;
			case MenuEventType.Move:
				if (!IsInTouchBox(e.WorldPosition.x, e.WorldPosition.y))
				{
					isPressed = false;
					SendSpecialEvent((int)ButtonEvents.TouchBoxExit);
				}
				break;
			case MenuEventType.Release:
				isPressed = false;
				SendSpecialEvent((int)ButtonEvents.Release);
				if (IsInTouchBox(e.WorldPosition.x, e.WorldPosition.y) && (pressPosition - new Vector2(e.X, e.Y)).magnitude <= MaxClickDistance * Screen.height)
				{
					SendSpecialEvent((int)ButtonEvents.Press);
				}
				break;
		}
	}

	/// <summary>Sets the touch box's size in world units, keeping its centre.</summary>
	public void ChangeTouchbox(float width, float height)
	{
		TouchBoxWidth = width;
		TouchBoxHeight = height;
	}

	/// <summary>Scales the touch box about its centre.</summary>
	public void ResizeTouchBox(float factor)
	{
		ChangeTouchbox(factor * TouchBoxWidth, factor * TouchBoxHeight);
	}
}
