using UnityEngine;

/// <summary>
/// A strip of columns coloured in code, Height high and as wide as its ColumnWidths together (world units at
/// scale one), centred on the object. Colors holds the colour of each line between and around the columns,
/// left to right, and the colours blend across each column. Recreate builds the mesh from the current values.
/// </summary>
[RequireComponent(typeof(MeshFilter), typeof(MeshRenderer))]
public class GridTextureColor : MonoBehaviour
{
	public float[] ColumnWidths = { 0.25f, 0.5f, 0.25f };
	public float Height = 1f;
	public Color[] Colors = { Color.white, Color.white, Color.white, Color.white };

	void Awake()
	{
		Recreate();
	}

	/// <summary>Colours the strip from the first colour at the left edge through the second over the middle
	/// to the third at the right edge.</summary>
	public void ThreeColorGradient(Color left, Color middle, Color right)
	{
		Colors = new Color[ColumnWidths.Length + 1];
		for (int i = 0; i < Colors.Length; i++)
		{
			Colors[i] = middle;
		}
		Colors[0] = left;
		Colors[Colors.Length - 1] = right;
	}

	/// <summary>Widens or narrows the column so that the strip's width is aspect times its height.</summary>
	public void ChangeAspectByResizeColumn(float aspect, int column, bool recreate)
	{
		float others = TotalWidth() - ColumnWidths[column];
		ColumnWidths[column] = Mathf.Max(0f, aspect * Height - others);
		if (recreate)
		{
			Recreate();
		}
	}

	/// <summary>Shares the strip's width out among the columns by the weights, keeping the width.</summary>
	public void SetColumnWeightPerserveSize(float[] weights)
	{
		float width = TotalWidth();
		float weightSum = 0f;
		foreach (float weight in weights)
		{
			weightSum += weight;
		}
		for (int i = 0; i < ColumnWidths.Length; i++)
		{
			ColumnWidths[i] = width * weights[i] / weightSum;
		}
		Recreate();
	}

	public void Recreate()
	{
		int lines = ColumnWidths.Length + 1;
		Vector3[] vertices = new Vector3[2 * lines];
		Color[] colors = new Color[2 * lines];
		int[] triangles = new int[6 * ColumnWidths.Length];
		float x = -0.5f * TotalWidth(), y = 0.5f * Height;
		for (int i = 0; i < lines; i++)
		{
			vertices[2 * i] = new Vector3(x, -y, 0f);
			vertices[2 * i + 1] = new Vector3(x, y, 0f);
			colors[2 * i] = colors[2 * i + 1] = Colors[i];
			if (i < ColumnWidths.Length)
			{
				x += ColumnWidths[i];
				int t = 6 * i;
				triangles[t] = 2 * i;
				triangles[t + 1] = 2 * i + 1;
				triangles[t + 2] = 2 * i + 2;
				triangles[t + 3] = 2 * i + 1;
				triangles[t + 4] = 2 * i + 3;
				triangles[t + 5] = 2 * i + 2;
			}
		}
		Mesh mesh = GetComponent<MeshFilter>().mesh;
		mesh.Clear();
		mesh.vertices = vertices;
		mesh.colors = colors;
		mesh.triangles = triangles;
		mesh.RecalculateBounds();
	}

	private float TotalWidth()
	{
		float width = 0f;
		foreach (float column in ColumnWidths)
		{
			width += column;
		}
		return width;
	}
}
