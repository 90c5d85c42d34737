/*
 * Runs a button through its states from menu touch events: CheckEvent accepts a press inside the
 * touch box, and then, while pressed, the moves and release that follow. ProcessEvent enters
 * Pressed, may cancel on moves, and on release restores the saved state and sends a click.
 * Subclasses supply visuals through the empty virtual hooks.
 */
using UnityEngine;

public class Button : MenuElement {
	public const int SPECIAL_EVENT_PRESS   = 0;
	public const int SPECIAL_EVENT_RELEASE = 1;
	public const int SPECIAL_EVENT_CLICK   = 2;
	protected const float changeStateTime  = 0.08f;
	
	[SerializeField] public ButtonState state;
	public ButtonState savedState;
	private bool isPressed = false;
	public bool releaseOnLeaveTouchbox = true;
	public bool releaseOnBigDelta = false;
	public float releaseDelta = 2.0f; //how far to move with pressed state
	/// <summary>
	/// Sums the path length of every move, not the straight distance: moving 1.5 away and 1.5 back
	/// gives 3.0, which exceeds the default 2.0 and cancels.
	/// </summary>
	private float shiftSincePress = 0.0f; //calculate with releaseOnBigDelta
	public bool isPerspective = false;
	public Camera perspectiveCamera = null;
	private Vector3 lastTouchPosition = Vector3.zero;

	public virtual void SetText(string text) {}

	public virtual void AnimateStateChange(ButtonState state, float time) {}

	public virtual void Recreate() {}
	
	public void OnApplicationPause(bool pause) {
		if (pause) {
			CancelPress();
		}
	}

	//for releaseOnBigDelta - to cancel pressed state
	public void CancelPress() {
		if (isPressed) {
			isPressed = false;
			SendSpecialEvent(Button.SPECIAL_EVENT_RELEASE);
		}
		ChangeState(savedState);
	}

	public virtual void ChangeState(ButtonState state) {
		ChangeState(state, changeStateTime);
	}

	public void ChangeState(ButtonState state, float time) {
		if (state == this.state)
			return;

		// Pressed is never saved, so savedState keeps the last other state to return to on release
		// or cancel.
		savedState = state == ButtonState.Pressed ? savedState : state;
		this.state = state;

		AnimateStateChange(state, time);

		// Nonactive buttons stop receiving menu events.
		ResponseForEvents = (state != ButtonState.Nonactive);
	}
	
	public override bool CheckEvent(MenuEvent e) {
		if (e.Type == MenuEventType.Press)
			return !isPressed && IsInTouchBox(e.WorldPosition.x, e.WorldPosition.y);
		
		if (!isPressed)
			return false;
		
		// After a cancel isPressed is false, so the later release is refused and no click is sent.
		if (e.Type == MenuEventType.Move || e.Type == MenuEventType.Release)
			return true;
		
		return false;
	}
	
	public override void ProcessEvent(MenuEvent e) {
		switch (e.Type) {
			case MenuEventType.Press:
				isPressed = true;
				shiftSincePress = 0.0f; //saved where there was press first
				lastTouchPosition = e.WorldPosition;
				ChangeState(ButtonState.Pressed);
				SendSpecialEvent(Button.SPECIAL_EVENT_PRESS);
				SoundManager.Instance.PlaySfx("tap_universal_in2");
				break;
			case MenuEventType.Move:
				shiftSincePress += (e.WorldPosition - lastTouchPosition).magnitude;
				lastTouchPosition = e.WorldPosition;
				if ((releaseOnLeaveTouchbox && !IsInTouchBox(e.WorldPosition.x, e.WorldPosition.y)) || (releaseOnBigDelta && shiftSincePress > releaseDelta)) {
					CancelPress();
				}

				break;
			case MenuEventType.Release:
				isPressed = false;
				ChangeState(savedState);
				SendSpecialEvent(Button.SPECIAL_EVENT_CLICK);
				break;
		}
	}

	public override bool IsInTouchBox(float x, float y, float z) {
		if (!isPerspective) return base.IsInTouchBox(x, y, z);
		// Projects the point to the screen with the menu camera, then casts a ray from the
		// perspective camera against this object's collider, up to 1000 units.
		Vector3 vector = MenuCamera.WorldToScreenPoint(new Vector3(x, y, z));
		Ray ray = perspectiveCamera.ScreenPointToRay(vector);
		RaycastHit hitInfo = new RaycastHit();
		return (GetComponent<Collider> ().Raycast (ray, out hitInfo, 1000f));
	}
}
