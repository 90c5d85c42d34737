/*
 * A unit quad in the XY plane, centred on its object, whose four corners take the four Colors, so
 * the colours blend across it. Colors run bottom left, bottom right, top left, top right: the first
 * two colour the bottom edge and the last two the top edge. The plane is built on Awake;
 * RecreatePlane builds it again, UpdateColors applies Colors.
 */
using UnityEngine;

[RequireComponent(typeof(MeshFilter), typeof(MeshRenderer))]
public class GradientPlane : MonoBehaviour
{
	public Color[] Colors = new Color[] { Color.white, Color.white, Color.white, Color.white };

	void Awake()
	{
		RecreatePlane();
	}

	public void RecreatePlane()
	{
		Mesh mesh = new Mesh();
		mesh.vertices = new Vector3[] { new Vector3(-0.5f, -0.5f, 0), new Vector3(0.5f, -0.5f, 0), new Vector3(-0.5f, 0.5f, 0), new Vector3(0.5f, 0.5f, 0) };
		mesh.uv = new Vector2[] { new Vector2(0, 0), new Vector2(1, 0), new Vector2(0, 1), new Vector2(1, 1) };
		mesh.triangles = new int[] { 0, 2, 1, 2, 3, 1 };
		mesh.colors = (Color[])Colors.Clone();
		mesh.RecalculateNormals();
		mesh.RecalculateBounds();
		GetComponent<MeshFilter>().mesh = mesh;
	}

	public void UpdateColors()
	{
		GetComponent<MeshFilter>().mesh.colors = (Color[])Colors.Clone();
	}
}
