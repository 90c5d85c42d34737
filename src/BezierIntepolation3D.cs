using UnityEngine;

/// <summary>
/// A cubic Bezier curve through p0 and p3, pulled towards p1 and p2. GetValue(0) is p0 and
/// GetValue(1) is p3.
/// </summary>
public class BezierIntepolation3D
{
	private Vector3 p0;
	private Vector3 p1;
	private Vector3 p2;
	private Vector3 p3;

	public BezierIntepolation3D(Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3)
	{
		this.p0 = p0;
		this.p1 = p1;
		this.p2 = p2;
		this.p3 = p3;
	}

	public Vector3 GetValue(float t)
	{
		float u = 1f - t;
		return u * u * u * p0 + 3f * u * u * t * p1 + 3f * u * t * t * p2 + t * t * t * p3;
	}
}
