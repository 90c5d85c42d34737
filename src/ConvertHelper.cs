using UnityEngine;

/// <summary>
/// Layout values that depend on the screen's shape. The game runs in landscape, so a ratio is the screen's height to
/// its width: 3:4 (0.75, a tablet) and 9:16 (0.5625, a phone). A value is given for two ratios, and the screen's
/// ratio picks the point between them; ratios beyond either end give that end's value.
/// </summary>
public static class ConvertHelper
{
	public enum AspectRatio
	{
		ar3_4,
		ar9_16
	}

	public const AspectRatio ar3_4 = AspectRatio.ar3_4;
	public const AspectRatio ar9_16 = AspectRatio.ar9_16;

	public static float LerpBetween(float valueA, float valueB, AspectRatio ratioA, AspectRatio ratioB)
	{
		return Mathf.Lerp(valueA, valueB, Factor(ratioA, ratioB));
	}

	public static Vector2 LerpBetween(Vector2 valueA, Vector2 valueB, AspectRatio ratioA, AspectRatio ratioB)
	{
		return Vector2.Lerp(valueA, valueB, Factor(ratioA, ratioB));
	}

	public static Vector3 LerpBetween(Vector3 valueA, Vector3 valueB, AspectRatio ratioA, AspectRatio ratioB)
	{
		return Vector3.Lerp(valueA, valueB, Factor(ratioA, ratioB));
	}

	/// <summary>Where the screen's ratio lies from ratioA (0) to ratioB (1), clamped.</summary>
	private static float Factor(AspectRatio ratioA, AspectRatio ratioB)
	{
		return Mathf.InverseLerp(Value(ratioA), Value(ratioB), (float)Screen.height / Screen.width);
	}

	private static float Value(AspectRatio ratio)
	{
		return ratio == AspectRatio.ar3_4 ? 3f / 4f : 9f / 16f;
	}
}
