using UnityEngine;

public static class CircleHelper
{
	/// <summary>The same angle (radians) brought into 0..2π, e.g. 7 gives 7 - 2π and -1 gives 2π - 1.</summary>
	public static float ToBaseAngle(float angle)
	{
		float full = 2f * Mathf.PI;
		angle %= full;
		return angle < 0f ? angle + full : angle;
	}
}
