/*
 * Wraps the object's TextMesh: text, colour (free or from the fixed table of UI colours), font size,
 * alignment, anchor, and the character size in world units or relative to the menu camera's height.
 */
using UnityEngine;

// A TextMesh draws through the object's MeshRenderer (callers read GetComponent<Renderer>()).
[RequireComponent(typeof(TextMesh), typeof(MeshRenderer))]
public class TextMeshWrapper : MonoBehaviour
{
	/// <summary>The named UI text colours.</summary>
	public enum ColorTable
	{
		Light,
		DarkLight,
		Brown,
		Beige,
		Yellow,
		Gold,
		Silver,
		Red,
		GreenHighlight
	}

	private TextMesh Mesh
	{
		get { return GetComponent<TextMesh>(); }
	}

	public string Text
	{
		get { return Mesh.text; }
		set { Mesh.text = value; }
	}

	public Color Color
	{
		get { return Mesh.color; }
		set { Mesh.color = value; }
	}

	public ColorTable DefinedColor
	{
		set { Color = GetColorFromTable(value); }
	}

	public int FontSize
	{
		get { return Mesh.fontSize; }
		set { Mesh.fontSize = value; }
	}

	public TextAlignment Aligment
	{
		get { return Mesh.alignment; }
		set { Mesh.alignment = value; }
	}

	public TextAnchor Anchor
	{
		get { return Mesh.anchor; }
		set { Mesh.anchor = value; }
	}

	/// <summary>Character size in world units: the mesh's characterSize times the object's world height scale.</summary>
	public float WorldCharacterSize
	{
		get { return Mesh.characterSize * transform.lossyScale.y; }
		set { Mesh.characterSize = value / transform.lossyScale.y; }
	}

	/// <summary>Character size in percent of the screen height, seen through the menu camera.</summary>
	public float ScreenCharacterSize
	{
		get { return 100f * WorldCharacterSize / (2f * MainMenuManager.Instance.MenuCamera.orthographicSize); }
		set { WorldCharacterSize = value / 100f * 2f * MainMenuManager.Instance.MenuCamera.orthographicSize; }
	}

	public Color GetColor(ColorTable color)
	{
		return GetColorFromTable(color);
	}

	public static Color GetColorFromTable(ColorTable color)
	{
		switch (color)
		{
			case ColorTable.Light: return new Color(0.96f, 0.91f, 0.80f);
			case ColorTable.DarkLight: return new Color(0.78f, 0.72f, 0.60f);
			case ColorTable.Brown: return new Color(0.33f, 0.22f, 0.12f);
			case ColorTable.Beige: return new Color(0.85f, 0.75f, 0.58f);
			case ColorTable.Yellow: return new Color(1f, 0.84f, 0.30f);
			case ColorTable.Gold: return new Color(0.93f, 0.73f, 0.22f);
			case ColorTable.Silver: return new Color(0.78f, 0.80f, 0.82f);
			case ColorTable.Red: return new Color(0.85f, 0.18f, 0.13f);
			default: return new Color(0.45f, 0.90f, 0.35f); // GreenHighlight
		}
	}
}
