using UnityEngine;

/// <summary>
/// A cubic Bezier curve in the plane through p0 and p3, pulled towards p1 and p2; as an easing curve its y is
/// the progress at time x.
/// </summary>
public class BezierIntepolation2D
{
	private Vector2 p0;
	private Vector2 p1;
	private Vector2 p2;
	private Vector2 p3;

	public BezierIntepolation2D(Vector2 p0, Vector2 p1, Vector2 p2, Vector2 p3)
	{
		this.p0 = p0;
		this.p1 = p1;
		this.p2 = p2;
		this.p3 = p3;
	}

	public Vector2 GetValue(float t)
	{
		float u = 1f - t;
		return u * u * u * p0 + 3f * u * u * t * p1 + 3f * u * t * t * p2 + t * t * t * p3;
	}
}
