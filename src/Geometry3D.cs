using System.Collections.Generic;
using UnityEngine;

/// <summary>A plane: the points p with Dot(Normal, p - Point) == 0.</summary>
public class Plane3D
{
	public Vector3 Normal;
	public Vector3 Point;

	public static Plane3D FromNormalAndPoint(Vector3 normal, Vector3 point)
	{
		return new Plane3D { Normal = normal.normalized, Point = point };
	}
}

/// <summary>A straight line through Point along Direction (unit length).</summary>
public class Line3D
{
	public Vector3 Point;
	public Vector3 Direction;

	public static Line3D FromRay(Ray ray)
	{
		return new Line3D { Point = ray.origin, Direction = ray.direction };
	}
}

public static class Intersection3D
{
	/// <summary>The points where the line meets the plane: one, or none when the line runs parallel to it.</summary>
	public static Vector3[] GetIntersectionPoints(Plane3D plane, Line3D line)
	{
		float along = Vector3.Dot(plane.Normal, line.Direction);
		if (Mathf.Abs(along) < 1e-6f)
		{
			return new Vector3[0];
		}
		float distance = Vector3.Dot(plane.Normal, plane.Point - line.Point) / along;
		return new[] { line.Point + distance * line.Direction };
	}
}
