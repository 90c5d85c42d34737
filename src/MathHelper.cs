using UnityEngine;

public static class MathHelper
{
	/// <summary>value limited to the range min..max.</summary>
	public static float Bound(float value, float min, float max)
	{
		if (value < min)
		{
			return min;
		}
		if (value > max)
		{
			return max;
		}
		return value;
	}

	/// <summary>v turned counter-clockwise by angle radians.</summary>
	public static Vector2 RotateVector(Vector2 v, float angle)
	{
		float cos = Mathf.Cos(angle);
		float sin = Mathf.Sin(angle);
		return new Vector2(v.x * cos - v.y * sin, v.x * sin + v.y * cos);
	}

	/// <summary>Drops z.</summary>
	public static Vector2 ToVector2(Vector3 v)
	{
		return new Vector2(v.x, v.y);
	}

	/// <summary>The same x and y at z 0.</summary>
	public static Vector3 ToVector3(Vector2 v)
	{
		return new Vector3(v.x, v.y, 0f);
	}
}
