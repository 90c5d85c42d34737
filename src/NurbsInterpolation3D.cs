using UnityEngine;

/// <summary>
/// A clamped B-spline curve (a NURBS curve with equal weights) of the given order (degree + 1,
/// at most the number of points) through the first and last control points, with evenly spaced
/// inner knots. GetValue takes t from 0 (the first point) to range (the last point). Four points of
/// order 4 make a cubic Bezier curve.
/// </summary>
public class NurbsInterpolation3D
{
	private Vector3[] points;
	private int degree;
	private float range;
	private float[] knots;

	public NurbsInterpolation3D(Vector3[] points, int order, float range)
	{
		this.points = points;
		this.range = range;
		degree = Mathf.Min(order, points.Length) - 1;
		int n = points.Length;
		knots = new float[n + degree + 1];
		for (int i = 0; i < knots.Length; i++)
		{
			knots[i] = Mathf.Clamp01((i - degree) / (float)(n - degree));
		}
	}

	/// <summary>The point at t, by de Boor's algorithm.</summary>
	public Vector3 GetValue(float t)
	{
		float x = Mathf.Clamp01(t / range);
		int span = degree;
		while (span < points.Length - 1 && x >= knots[span + 1])
		{
			span++;
		}
		Vector3[] d = new Vector3[degree + 1];
		for (int j = 0; j <= degree; j++)
		{
			d[j] = points[j + span - degree];
		}
		for (int r = 1; r <= degree; r++)
		{
			for (int j = degree; j >= r; j--)
			{
				float left = knots[j + span - degree];
				float alpha = (x - left) / (knots[j + 1 + span - r] - left);
				d[j] = (1f - alpha) * d[j - 1] + alpha * d[j];
			}
		}
		return d[degree];
	}
}
