using UnityEngine;

/// <summary>
/// A texture drawn on a grid of cells (nine, by default: a frame that stretches without distorting its
/// borders). ColumnWidths run left to right and RowHeights bottom to top, in world units at scale one;
/// UVx and UVy are the texture coordinates of the grid lines. Recreate builds the mesh, centred on the
/// object, from the current values.
/// </summary>
[RequireComponent(typeof(MeshFilter), typeof(MeshRenderer))]
public class GridTexture : MonoBehaviour
{
	public float[] ColumnWidths = { 0.1f, 0.8f, 0.1f };
	public float[] RowHeights = { 0.1f, 0.8f, 0.1f };
	public float[] UVx = { 0f, 0.25f, 0.75f, 1f };
	public float[] UVy = { 0f, 0.25f, 0.75f, 1f };

	void Awake()
	{
		Recreate();
	}

	/// <summary>Spaces the texture's vertical lines as the columns are: each column takes its share of the width.</summary>
	public void CalculateUVsFromColumnWidths()
	{
		UVx = Shares(ColumnWidths);
	}

	public void CalculateUVsFromRowHeights()
	{
		UVy = Shares(RowHeights);
	}

	public void Recreate()
	{
		float[] xs = Lines(ColumnWidths);
		float[] ys = Lines(RowHeights);
		int columns = xs.Length, rows = ys.Length;
		Vector3[] vertices = new Vector3[columns * rows];
		Vector2[] uv = new Vector2[vertices.Length];
		for (int r = 0; r < rows; r++)
		{
			for (int c = 0; c < columns; c++)
			{
				vertices[r * columns + c] = new Vector3(xs[c], ys[r], 0f);
				uv[r * columns + c] = new Vector2(UVx[c], UVy[r]);
			}
		}
		int[] triangles = new int[6 * (columns - 1) * (rows - 1)];
		int t = 0;
		for (int r = 0; r < rows - 1; r++)
		{
			for (int c = 0; c < columns - 1; c++)
			{
				int corner = r * columns + c;
				triangles[t++] = corner;
				triangles[t++] = corner + columns;
				triangles[t++] = corner + 1;
				triangles[t++] = corner + columns;
				triangles[t++] = corner + columns + 1;
				triangles[t++] = corner + 1;
			}
		}
		Mesh mesh = GetComponent<MeshFilter>().mesh;
		mesh.Clear();
		mesh.vertices = vertices;
		mesh.uv = uv;
		mesh.triangles = triangles;
		mesh.RecalculateBounds();
	}

	/// <summary>The positions of the lines between and around the cells, centred on zero.</summary>
	private static float[] Lines(float[] sizes)
	{
		float total = 0f;
		foreach (float size in sizes)
		{
			total += size;
		}
		float[] lines = new float[sizes.Length + 1];
		lines[0] = -0.5f * total;
		for (int i = 0; i < sizes.Length; i++)
		{
			lines[i + 1] = lines[i] + sizes[i];
		}
		return lines;
	}

	/// <summary>The lines as parts of the whole, from 0 to 1.</summary>
	private static float[] Shares(float[] sizes)
	{
		float[] lines = Lines(sizes);
		float total = lines[lines.Length - 1] - lines[0];
		float[] shares = new float[lines.Length];
		for (int i = 0; i < lines.Length; i++)
		{
			shares[i] = total > 0f ? (lines[i] - lines[0]) / total : 0f;
		}
		return shares;
	}
}
