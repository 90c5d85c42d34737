using UnityEngine;

/// <summary>
/// Flat circle meshes in the XY plane, centred on their object and coloured by their vertices; vertex 0 is the centre.
/// Angles are in degrees, anticlockwise from +X.
/// </summary>
public static class PrimitiveCreator
{
	/// <summary>CreateCircle spends this many segments on a full turn.</summary>
	private const int SegmentsPerTurn = 32;

	/// <summary>
	/// A white slice of a circle of radius 0.5 from minAngle to maxAngle (0 to 360 for a whole circle): the centre,
	/// then the rim in order, drawn with the vertex-colour shader.
	/// </summary>
	public static GameObject CreateCircle(float minAngle, float maxAngle)
	{
		int segments = Mathf.Max(1, Mathf.CeilToInt(SegmentsPerTurn * Mathf.Abs(maxAngle - minAngle) / 360f));
		Vector3[] vertices = new Vector3[segments + 2];
		Color[] colors = new Color[vertices.Length];
		int[] triangles = new int[3 * segments];
		colors[0] = Color.white;
		for (int i = 0; i <= segments; i++)
		{
			vertices[i + 1] = 0.5f * Direction(Mathf.Lerp(minAngle, maxAngle, (float)i / segments));
			colors[i + 1] = Color.white;
		}
		for (int i = 0; i < segments; i++)
		{
			SetTriangle(triangles, i, 0, i + 2, i + 1);
		}
		return CreateObject("Circle", vertices, colors, triangles, new Material(Shader.Find("Tequila/VertexColorize")));
	}

	/// <summary>
	/// A whole circle of rings around the centre: ring k is widths[k] wide and has colors[k] on its outer edge, the
	/// centre has centerColor, and the colours blend in between. Each ring has the given number of segments.
	/// </summary>
	public static GameObject CreateAdvancedCircle(Material material, int segments, Color centerColor, float[] widths, params Color[] colors)
	{
		Vector3[] vertices = new Vector3[1 + widths.Length * segments];
		Color[] vertexColors = new Color[vertices.Length];
		int[] triangles = new int[3 * segments * (2 * widths.Length - 1)];
		vertexColors[0] = centerColor;
		float radius = 0f;
		int triangle = 0;
		for (int ring = 0; ring < widths.Length; ring++)
		{
			radius += widths[ring];
			int first = 1 + ring * segments;
			for (int i = 0; i < segments; i++)
			{
				vertices[first + i] = radius * Direction(360f * i / segments);
				vertexColors[first + i] = colors[ring];
				int next = first + (i + 1) % segments;
				if (ring == 0)
				{
					SetTriangle(triangles, triangle++, 0, next, first + i);
				}
				else
				{
					SetTriangle(triangles, triangle++, first + i - segments, next - segments, next);
					SetTriangle(triangles, triangle++, first + i - segments, next, first + i);
				}
			}
		}
		return CreateObject("AdvancedCircle", vertices, vertexColors, triangles, material);
	}

	private static Vector3 Direction(float angle)
	{
		return new Vector3(Mathf.Cos(angle * Mathf.Deg2Rad), Mathf.Sin(angle * Mathf.Deg2Rad), 0f);
	}

	/// <summary>Corners in clockwise order as seen from the camera (looking along +Z), so the front faces it.</summary>
	private static void SetTriangle(int[] triangles, int index, int a, int b, int c)
	{
		triangles[3 * index] = a;
		triangles[3 * index + 1] = b;
		triangles[3 * index + 2] = c;
	}

	private static GameObject CreateObject(string name, Vector3[] vertices, Color[] colors, int[] triangles, Material material)
	{
		Mesh mesh = new Mesh();
		mesh.vertices = vertices;
		mesh.colors = colors;
		mesh.triangles = triangles;
		mesh.RecalculateBounds();
		GameObject obj = new GameObject(name);
		obj.AddComponent<MeshFilter>().sharedMesh = mesh;
		obj.AddComponent<MeshRenderer>().material = material;
		return obj;
	}
}
