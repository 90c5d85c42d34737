using UnityEngine;

/// <summary>
/// A frame with its corners cut off, drawn in code: sizeX by sizeY, shaded from the top colour to the
/// bottom colour. Recreate builds it from the current settings.
/// </summary>
[RequireComponent(typeof(MeshFilter), typeof(MeshRenderer))]
public class CutFrame : MonoBehaviour
{
	/// <summary>The corner cut as a part of the shorter side.</summary>
	private const float CutPart = 0.12f;

	public float sizeX = 1f;
	public float sizeY = 1f;

	private Color topColor = Color.white;
	private Color bottomColor = Color.white;

	void Awake()
	{
		Recreate();
	}

	public void SetColors(Color top, Color bottom)
	{
		topColor = top;
		bottomColor = bottom;
		Recreate();
	}

	/// <summary>Sets the size in world units, or, with a camera, as parts of the camera's view.</summary>
	public void SetSize(float x, float y, Camera camera)
	{
		Vector3 view = camera != null ? PositionHelper.GetSize(camera) : Vector3.one;
		sizeX = x * view.x;
		sizeY = y * view.y;
		Recreate();
	}

	public void Recreate()
	{
		float x = 0.5f * sizeX, y = 0.5f * sizeY, cut = CutPart * Mathf.Min(sizeX, sizeY);
		Vector3[] vertices =
		{
			Vector3.zero,
			new Vector3(-x + cut, y), new Vector3(x - cut, y), new Vector3(x, y - cut), new Vector3(x, -y + cut),
			new Vector3(x - cut, -y), new Vector3(-x + cut, -y), new Vector3(-x, -y + cut), new Vector3(-x, y - cut)
		};
		Color[] colors = new Color[vertices.Length];
		int[] triangles = new int[3 * (vertices.Length - 1)];
		for (int i = 0; i < vertices.Length; i++)
		{
			colors[i] = Color.Lerp(bottomColor, topColor, sizeY > 0f ? vertices[i].y / sizeY + 0.5f : 0.5f);
		}
		for (int i = 1; i < vertices.Length; i++)
		{
			triangles[3 * (i - 1)] = 0;
			triangles[3 * (i - 1) + 1] = i;
			triangles[3 * (i - 1) + 2] = i % (vertices.Length - 1) + 1;
		}
		Mesh mesh = GetComponent<MeshFilter>().mesh;
		mesh.Clear();
		mesh.vertices = vertices;
		mesh.colors = colors;
		mesh.triangles = triangles;
		mesh.RecalculateBounds();
	}
}
