using UnityEngine;

/// <summary>
/// A rectangular text button built in code: a coloured face of one of the standard sizes with its label,
/// optional ornaments at both ends, and wings at the sides that can hold content (a price, say).
/// Recreate lays the parts out again after a change.
/// </summary>
public class RectangleButton : ProcedurallyColoredButton
{
	public enum Size
	{
		M,
		L,
		XL
	}

	public enum Ornaments
	{
		None,
		Both
	}

	public enum WingMode
	{
		None,
		Right,
		Both
	}

	private const float WingWidth = 0.35f;

	/// <summary>The face of the button: the part that the label and the size belong to.</summary>
	public GameObject EditorDebugForeground;

	private Size size;
	private Ornaments ornaments;
	private WingMode wingMode;
	private TextMeshWrapper label;
	private GameObject leftWing;
	private GameObject rightWing;
	private GameObject leftOrnament;
	private GameObject rightOrnament;
	private TextMeshWrapper wingPrice;
	private tk2dSprite wingCurrency;

	public static RectangleButton Create(Transform parent, ColorSet color, Size size)
	{
		RectangleButton button = new GameObject("RectangleButton").AddComponent<RectangleButton>();
		button.transform.parent = parent;
		button.transform.localPosition = Vector3.zero;
		button.size = size;
		button.Build();
		button.SetColor(color);
		button.Recreate();
		return button;
	}

	public override void SetText(string text)
	{
		label.Text = text;
	}

	public void SetOrnaments(Ornaments ornaments)
	{
		this.ornaments = ornaments;
		Recreate();
	}

	public void SetWingMode(WingMode wingMode)
	{
		this.wingMode = wingMode;
		Recreate();
	}

	/// <summary>Puts the content in the middle of the right wing.</summary>
	public void SetRightWingContent(GameObject content)
	{
		content.transform.parent = rightWing.transform;
		content.transform.localPosition = new Vector3(0f, 0f, -0.01f);
	}

	/// <summary>Shows a price in the right wing: the amount over the icon of its currency.</summary>
	public void SetRightWingCurrency(PurchaseCurrency currency, int price)
	{
		if (wingPrice == null)
		{
			wingPrice = new GameObject("Price").AddComponent<TextMeshWrapper>();
			wingPrice.Anchor = TextAnchor.MiddleCenter;
			wingPrice.Aligment = TextAlignment.Center;
			wingPrice.DefinedColor = TextMeshWrapper.ColorTable.Light;
			SetRightWingContent(wingPrice.gameObject);
			wingPrice.transform.localPosition = new Vector3(0f, 0.2f, -0.01f);
			wingCurrency = new GameObject("Currency").AddComponent<tk2dSprite>();
			SetRightWingContent(wingCurrency.gameObject);
			wingCurrency.transform.localPosition = new Vector3(0f, -0.25f, -0.01f);
		}
		wingPrice.Text = price.ToString();
		wingCurrency.SetSprite("currency_" + currency.ToString().ToLower());
	}

	/// <summary>Sizes the face, places the wings and ornaments that are on, and fits the touch box to them.</summary>
	public override void Recreate()
	{
		Vector2 faceSize = GetFaceSize(size);
		EditorDebugForeground.transform.localScale = new Vector3(faceSize.x, faceSize.y, 1f);
		float wingX = 0.5f * (faceSize.x + WingWidth);
		leftWing.SetActive(wingMode == WingMode.Both);
		rightWing.SetActive(wingMode != WingMode.None);
		leftWing.transform.localPosition = new Vector3(-wingX, 0f, 0.01f);
		rightWing.transform.localPosition = new Vector3(wingX, 0f, 0.01f);
		float outerX = 0.5f * faceSize.x + (wingMode == WingMode.None ? 0f : WingWidth);
		leftOrnament.SetActive(ornaments == Ornaments.Both);
		rightOrnament.SetActive(ornaments == Ornaments.Both);
		leftOrnament.transform.localPosition = new Vector3(-outerX, 0f, -0.01f);
		rightOrnament.transform.localPosition = new Vector3(outerX, 0f, -0.01f);
		GenerateTouchbox();
	}

	private void Build()
	{
		EditorDebugForeground = Part("Foreground", Vector3.zero, Vector3.one);
		Face = EditorDebugForeground.GetComponent<Renderer>();
		label = new GameObject("Text").AddComponent<TextMeshWrapper>();
		label.transform.parent = transform;
		label.transform.localPosition = new Vector3(0f, 0f, -0.02f);
		label.Anchor = TextAnchor.MiddleCenter;
		label.Aligment = TextAlignment.Center;
		label.GetComponent<TextMesh>().characterSize = 0.7f * GetFaceSize(size).y;
		label.DefinedColor = TextMeshWrapper.ColorTable.Light;
		leftWing = Part("LeftWing", Vector3.zero, new Vector3(WingWidth, 0.8f * GetFaceSize(size).y, 1f));
		rightWing = Part("RightWing", Vector3.zero, new Vector3(WingWidth, 0.8f * GetFaceSize(size).y, 1f));
		leftOrnament = Ornament("LeftOrnament");
		rightOrnament = Ornament("RightOrnament");
	}

	private GameObject Ornament(string name)
	{
		tk2dSprite ornament = new GameObject(name).AddComponent<tk2dSprite>();
		ornament.transform.parent = transform;
		ornament.SetSprite("button_ornament");
		ornament.dimensions = new Vector2(0.15f, 0.15f);
		ornament.Build();
		return ornament.gameObject;
	}

	private GameObject Part(string name, Vector3 localPosition, Vector3 localScale)
	{
		GameObject part = GameObject.CreatePrimitive(PrimitiveType.Quad);
		Destroy(part.GetComponent<Collider>());
		part.name = name;
		part.transform.parent = transform;
		part.transform.localPosition = localPosition;
		part.transform.localScale = localScale;
		return part;
	}

	private static Vector2 GetFaceSize(Size size)
	{
		switch (size)
		{
			case Size.M:
				return new Vector2(0.9f, 0.22f);
			case Size.L:
				return new Vector2(1.2f, 0.26f);
			default:
				return new Vector2(1.6f, 0.3f);
		}
	}
}
