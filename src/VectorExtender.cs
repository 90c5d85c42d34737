using UnityEngine;

/// <summary>
/// Copies of a vector with some components replaced (getWith..., withX) or moved by an amount (addTo...).
/// </summary>
public static class VectorExtender
{
	public static Vector3 addToX(this Vector3 vector, float x)
	{
		vector.x += x;
		return vector;
	}

	public static Vector3 addToY(this Vector3 vector, float y)
	{
		vector.y += y;
		return vector;
	}

	public static Vector3 addToZ(this Vector3 vector, float z)
	{
		vector.z += z;
		return vector;
	}

	public static Vector3 getWithX(this Vector3 vector, float x)
	{
		vector.x = x;
		return vector;
	}

	public static Vector3 withX(this Vector3 vector, float x)
	{
		return vector.getWithX(x);
	}

	public static Vector3 getWithY(this Vector3 vector, float y)
	{
		vector.y = y;
		return vector;
	}

	public static Vector3 getWithZ(this Vector3 vector, float z)
	{
		vector.z = z;
		return vector;
	}

	public static Vector3 getWithXZ(this Vector3 vector, float x, float z)
	{
		vector.x = x;
		vector.z = z;
		return vector;
	}

	public static Vector3 getWithYZ(this Vector3 vector, float y, float z)
	{
		vector.y = y;
		vector.z = z;
		return vector;
	}

	/// <summary>Component by component: (a.x / b.x, a.y / b.y, a.z / b.z).</summary>
	public static Vector3 DivideByVector(this Vector3 vector, Vector3 divisor)
	{
		return new Vector3(vector.x / divisor.x, vector.y / divisor.y, vector.z / divisor.z);
	}
}
