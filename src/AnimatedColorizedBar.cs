using UnityEngine;

/// <summary>
/// A bar coloured along its length: Colors[i] at Points[i] (0 at the left end, 1 at the right), blended between;
/// Rebuild applies them to the bar's mesh, and Animate blends to new points and colours.
/// </summary>
[RequireComponent(typeof(MeshFilter), typeof(MeshRenderer))]
public class AnimatedColorizedBar : MonoBehaviour
{
	public float Width = 1f;
	public float Height = 0.1f;

	public float[] Points = new float[0];
	public Color[] Colors = new Color[0];

	private ActionDelegate cancelAnimation;

	/// <summary>Builds the bar's mesh: two vertices (bottom and top) at each point, in the point's colour.</summary>
	public void Rebuild(bool immediate)
	{
		Vector3[] vertices = new Vector3[2 * Points.Length];
		Color[] colors = new Color[vertices.Length];
		int[] triangles = new int[6 * Mathf.Max(0, Points.Length - 1)];
		for (int i = 0; i < Points.Length; i++)
		{
			float x = (Points[i] - 0.5f) * Width;
			vertices[2 * i] = new Vector3(x, -0.5f * Height, 0f);
			vertices[2 * i + 1] = new Vector3(x, 0.5f * Height, 0f);
			colors[2 * i] = colors[2 * i + 1] = Colors[i];
			if (i > 0)
			{
				int t = 6 * (i - 1), v = 2 * (i - 1);
				triangles[t] = v; triangles[t + 1] = v + 1; triangles[t + 2] = v + 2;
				triangles[t + 3] = v + 2; triangles[t + 4] = v + 1; triangles[t + 5] = v + 3;
			}
		}
		Mesh mesh = GetComponent<MeshFilter>().mesh;
		mesh.vertices = vertices;
		mesh.colors = colors;
		mesh.triangles = triangles;
		mesh.RecalculateBounds();
	}

	/// <summary>Blends the points and colours to the targets over time seconds, then calls onFinish.</summary>
	public void Animate(float[] points, Color[] colors, float time, ActionDelegate onFinish)
	{
		if (cancelAnimation != null)
		{
			cancelAnimation();
		}
		float[] fromPoints = (float[])Points.Clone();
		Color[] fromColors = (Color[])Colors.Clone();
		cancelAnimation = TransformManagerHelper.AnimateFloat(0f, 1f, time, (float t) =>
		{
			for (int i = 0; i < Points.Length; i++)
			{
				Points[i] = Mathf.Lerp(fromPoints[i], points[i], t);
				Colors[i] = Color.Lerp(fromColors[i], colors[i], t);
			}
			Rebuild(true);
		}, onFinish);
	}
}
