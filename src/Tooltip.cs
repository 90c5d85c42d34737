using UnityEngine;

/// <summary>
/// A text bubble that points at an object: a box as wide as tooltipRelativeWidth of the menu camera's view,
/// with the text on it and an arrow on the side that faces the object.
/// </summary>
[RequireComponent(typeof(MeshFilter), typeof(MeshRenderer))]
public class Tooltip : MonoBehaviour
{
	/// <summary>Where the tooltip stands from the object it points at.</summary>
	public enum Orientation
	{
		N
	}

	private const float Height = 0.25f;

	/// <summary>The width of the bubble as a part of the menu camera's view width.</summary>
	public float tooltipRelativeWidth = 0.3f;

	private TextMeshWrapper text;
	private tk2dSprite arrow;

	public bool IsShown { get; private set; }

	public static Tooltip Create()
	{
		Tooltip tooltip = new GameObject("Tooltip").AddComponent<Tooltip>();
		tooltip.gameObject.SetActive(false);
		return tooltip;
	}

	void Awake()
	{
		GetComponent<Renderer>().material.color = new Color(0.2f, 0.15f, 0.1f, 0.9f);
		text = new GameObject("Text").AddComponent<TextMeshWrapper>();
		text.transform.parent = transform;
		text.transform.localPosition = new Vector3(0f, 0f, -0.01f);
		text.Anchor = TextAnchor.MiddleCenter;
		text.Aligment = TextAlignment.Center;
		text.DefinedColor = TextMeshWrapper.ColorTable.Light;
		arrow = new GameObject("Arrow").AddComponent<tk2dSprite>();
		arrow.transform.parent = transform;
		arrow.SetSprite("tooltip_arrow");
		arrow.dimensions = new Vector2(0.1f, 0.08f);
		arrow.Build();
	}

	/// <summary>Shows the text in a bubble placed on the given side of the target, moved by the offset.</summary>
	public void Show(GameObject target, Vector3 offset, Orientation orientation, string text)
	{
		gameObject.SetActive(true);
		this.text.Text = text;
		float width = tooltipRelativeWidth * PositionHelper.GetSize(MainMenuManager.Instance.MenuCamera).x;
		float x = 0.5f * width, y = 0.5f * Height;
		Mesh mesh = new Mesh();
		mesh.vertices = new[] { new Vector3(-x, -y, 0f), new Vector3(x, -y, 0f), new Vector3(-x, y, 0f), new Vector3(x, y, 0f) };
		mesh.triangles = new[] { 0, 2, 1, 2, 3, 1 };
		mesh.RecalculateBounds();
		GetComponent<MeshFilter>().mesh = mesh;
		// North of the target: the arrow hangs under the bubble and its tip touches the target's top edge.
		arrow.transform.localPosition = new Vector3(0f, -y - 0.04f, 0f);
		Vector3 top = PositionHelper.GetPosition(target, PositionHelper.Top);
		transform.position = new Vector3(top.x, top.y + y + 0.08f, target.transform.position.z - 0.1f) + offset;
		IsShown = true;
	}

	public void Hide()
	{
		IsShown = false;
		gameObject.SetActive(false);
	}
}
