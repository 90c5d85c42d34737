using System.Globalization;
using UnityEngine;

/// <summary>
/// Reads and writes the colour of an object through whichever colour holder it has: a tk2d sprite,
/// a tk2d text mesh, a TextMeshWrapper, a TextMesh, or else its renderer's material.
/// </summary>
public static class ColorHelper
{
	public delegate Color GetColorDelegate();
	public delegate void SetColorDelegate(Color c);

	public static readonly Color WhiteTransparent = new Color(1f, 1f, 1f, 0f);

	/// <summary>"ffefd4" gives the colour with those red, green and blue bytes and alpha 1.</summary>
	public static Color FromHex(string hex)
	{
		int r = int.Parse(hex.Substring(0, 2), NumberStyles.HexNumber);
		int g = int.Parse(hex.Substring(2, 2), NumberStyles.HexNumber);
		int b = int.Parse(hex.Substring(4, 2), NumberStyles.HexNumber);
		return new Color(r / 255f, g / 255f, b / 255f, 1f);
	}

	/// <summary>
	/// Both delegates are null when the object holds no colour. A TextMeshWrapper is asked before
	/// the TextMesh that it drives, so the wrapper's own colour stays the one in force.
	/// </summary>
	public static void RetrieveGetAndSetDelegates(GameObject obj, out GetColorDelegate getColor, out SetColorDelegate setColor)
	{
		tk2dSprite sprite = obj.GetComponent<tk2dSprite>();
		if (sprite != null)
		{
			getColor = () => sprite.color;
			setColor = c => sprite.color = c;
			return;
		}

		tk2dTextMesh tk2dText = obj.GetComponent<tk2dTextMesh>();
		if (tk2dText != null)
		{
			getColor = () => tk2dText.color;
			setColor = c =>
			{
				tk2dText.color = c;
				tk2dText.Commit();
			};
			return;
		}

		TextMeshWrapper wrapper = obj.GetComponent<TextMeshWrapper>();
		if (wrapper != null)
		{
			getColor = () => wrapper.Color;
			setColor = c => wrapper.Color = c;
			return;
		}

		TextMesh textMesh = obj.GetComponent<TextMesh>();
		if (textMesh != null)
		{
			getColor = () => textMesh.color;
			setColor = c => textMesh.color = c;
			return;
		}

		Renderer renderer = obj.GetComponent<Renderer>();
		if (renderer != null)
		{
			getColor = () => renderer.material.color;
			setColor = c => renderer.material.color = c;
			return;
		}

		getColor = null;
		setColor = null;
	}

	public static Color GetColor(this GameObject obj)
	{
		GetColorDelegate getColor;
		SetColorDelegate setColor;
		RetrieveGetAndSetDelegates(obj, out getColor, out setColor);
		return getColor();
	}

	public static void SetColor(this GameObject obj, Color color)
	{
		GetColorDelegate getColor;
		SetColorDelegate setColor;
		RetrieveGetAndSetDelegates(obj, out getColor, out setColor);
		setColor(color);
	}
}
