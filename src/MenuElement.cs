using UnityEngine;

/// <summary>
/// Something in a menu that takes touches. The menu's TouchMenuManager offers each event to its elements
/// front to back: an element that claims it in CheckEvent handles it in ProcessEvent, and the event stops
/// there unless the element IsTransparent. The touch box is the object's box collider; its width, height
/// and offset are given in world units.
/// </summary>
[RequireComponent(typeof(BoxCollider))]
public class MenuElement : MonoBehaviour
{
	public enum Action
	{
		ButtonDown
	}

	/// <summary>While false the menu offers no events to this element.</summary>
	public bool ResponseForEvents = true;

	/// <summary>A transparent element lets the events that it handles go on to the elements behind it.</summary>
	public bool IsTransparent;

	public Camera MenuCamera
	{
		get { return MainMenuManager.Instance.MenuCamera; }
	}

	public float TouchBoxWidth
	{
		get { return TouchBox.size.x * Mathf.Abs(transform.lossyScale.x); }
		set { TouchBox.size = new Vector3(value / Mathf.Abs(transform.lossyScale.x), TouchBox.size.y, TouchBox.size.z); }
	}

	public float TouchBoxHeight
	{
		get { return TouchBox.size.y * Mathf.Abs(transform.lossyScale.y); }
		set { TouchBox.size = new Vector3(TouchBox.size.x, value / Mathf.Abs(transform.lossyScale.y), TouchBox.size.z); }
	}

	/// <summary>The horizontal offset of the touch box's centre from the object.</summary>
	public float TouchBoxX
	{
		get { return TouchBox.center.x * transform.lossyScale.x; }
		set { TouchBox.center = new Vector3(value / transform.lossyScale.x, TouchBox.center.y, TouchBox.center.z); }
	}

	public float TouchBoxY
	{
		get { return TouchBox.center.y * transform.lossyScale.y; }
		set { TouchBox.center = new Vector3(TouchBox.center.x, value / transform.lossyScale.y, TouchBox.center.z); }
	}

	private BoxCollider TouchBox
	{
		get { return GetComponent<BoxCollider>(); }
	}

	/// <summary>Whether the element takes the event: then the menu calls ProcessEvent with it.</summary>
	public virtual bool CheckEvent(MenuEvent e)
	{
		return false;
	}

	public virtual void ProcessEvent(MenuEvent e)
	{
	}

	/// <summary>Whether the world point lies in the touch box on X and Y.</summary>
	public bool IsInTouchBox(float x, float y)
	{
		return IsInTouchBox(x, y, 0f);
	}

	/// <summary>Whether the world point lies in the touch box; z is not compared.</summary>
	public virtual bool IsInTouchBox(float x, float y, float z)
	{
		Bounds box = TouchBox.bounds;
		return x >= box.min.x && x <= box.max.x && y >= box.min.y && y <= box.max.y;
	}

	/// <summary>Fits the touch box to the renderers of the object and of everything under it.</summary>
	public void GenerateTouchbox()
	{
		GenerateTouchbox(PositionHelper.GetCompoundBounds(gameObject, false));
	}

	/// <summary>Fits the touch box to a box given in world space.</summary>
	public void GenerateTouchbox(Bounds bounds)
	{
		Vector3 scale = transform.lossyScale;
		TouchBox.center = transform.InverseTransformPoint(bounds.center);
		TouchBox.size = new Vector3(bounds.size.x / Mathf.Abs(scale.x), bounds.size.y / Mathf.Abs(scale.y), TouchBox.size.z);
	}

	/// <summary>Hands a special event with the value to the callback of the menu that holds this element.</summary>
	public void SendSpecialEvent(int value)
	{
		TouchMenuManager menu = gameObject.GetComponentInAncestor<TouchMenuManager>();
		if (menu == null)
		{
			return;
		}
		MenuEvent e = new MenuEvent();
		e.Type = MenuEventType.Special;
		e.SpecialValue = value;
		menu.EventCallback.OnMenuEvent(this, e);
	}
}
