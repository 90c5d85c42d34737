using UnityEngine;

/// <summary>
/// One input event of a menu: a press, move or release of a finger (X, Y and the step DX, DY in screen
/// pixels, WorldPosition through the menu camera), the back key, or a special event that an element sends
/// to its menu with a value of its own.
/// </summary>
public class MenuEvent
{
	public MenuEventType Type;

	/// <summary>The finger that the event belongs to.</summary>
	public int Id;

	public float X;
	public float Y;
	public float DX;
	public float DY;

	/// <summary>The screen position as a point: (X, Y, 0).</summary>
	public Vector3 Position3D;

	public Vector3 WorldPosition;

	public int SpecialValue;
}
