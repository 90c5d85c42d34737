/*
 * Holds one pointer press, either a touch or a mouse click, as plain public fields.
 */
using UnityEngine;

/// <summary>
/// A Press is the same as a touch but more abstract.
/// It can also represent a mouse click, which Unity calls
/// Input.mousePosition instead of Input.touches.
/// </summary>
public class Press
{
	public int fingerId;
	public Vector2 position;
	public Vector2 deltaPosition;
	public float deltaTime;
	public int tapCount;
	public TouchPhase phase;
}
