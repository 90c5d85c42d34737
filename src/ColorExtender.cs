using UnityEngine;

/// <summary>
/// Colours from 0-255 components, and copies of a colour with another alpha. The fromARGB and fromRGB forms that take
/// a colour ignore it: they are called on a blank colour, as ColorExtender.fromARGB(new Color(), ...).
/// </summary>
public static class ColorExtender
{
	/// <summary>Red, green, blue and alpha from 0 to 255, alpha last: (255, 204, 0, 100) is gold at alpha 0.39.</summary>
	public static Color fromARGB(int r, int g, int b, int a)
	{
		return new Color(r / 255f, g / 255f, b / 255f, a / 255f);
	}

	public static Color fromARGB(this Color color, int r, int g, int b, int a)
	{
		return fromARGB(r, g, b, a);
	}

	/// <summary>Red, green and blue from 0 to 255, and alpha from 0 to 1.</summary>
	public static Color fromRGB(this Color color, int r, int g, int b, float a)
	{
		return new Color(r / 255f, g / 255f, b / 255f, a);
	}

	public static Color getColorWithAlpha(this Color color, float alpha)
	{
		color.a = alpha;
		return color;
	}

	/// <summary>The same colour at alpha 0.</summary>
	public static Color ToTransparent(this Color color)
	{
		return color.getColorWithAlpha(0f);
	}
}
