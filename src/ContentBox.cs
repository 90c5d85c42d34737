using UnityEngine;

/// <summary>
/// A box drawn in code that frames other objects: a face of the given size with a stroke around it,
/// ornaments on its corners and edges, an optional overlay behind it that darkens the view and takes the
/// touches there, and a header and content laid on it. Show makes it visible, StartOpenAnimation unfolds
/// it and then runs the content's open callback; Hide folds it and runs the close callbacks. Recreate lays
/// the parts out again after the settings change.
/// </summary>
[RequireComponent(typeof(MeshFilter), typeof(MeshRenderer))]
public class ContentBox : MonoBehaviour
{
	public enum Type
	{
		Dialog
	}

	public enum BottomMode
	{
		Full
	}

	public enum OrnamentMode
	{
		Off,
		On
	}

	public enum OrnamentModeSpecial
	{
		Off,
		On
	}

	public enum RosetteMode
	{
		None
	}

	private const float StrokeWidth = 0.02f;

	public Type VisualType;
	public BottomMode Bottom;
	public RosetteMode Rosette;
	public OrnamentMode TopLeftOrnament = OrnamentMode.On;
	public OrnamentMode BottomRightOrnament = OrnamentMode.On;
	public OrnamentMode LeftOrnament = OrnamentMode.On;
	public OrnamentMode RightOrnament = OrnamentMode.On;
	public OrnamentModeSpecial TopOrnament = OrnamentModeSpecial.On;
	public OrnamentModeSpecial BottomOrnament = OrnamentModeSpecial.On;

	/// <summary>Whether opening and hiding unfold and fold the box over showTime and hideTime.</summary>
	public bool Animated = true;
	public float showTime = 0.2f;
	public float hideTime = 0.2f;

	/// <summary>The dark plane behind the box, covering the view; it takes the touches that miss the box.</summary>
	public GameObject overlay;
	public Color overlayColor = new Color(0f, 0f, 0f, 0.6f);
	public GameObject stroke;

	private float width = 1f;
	private float height = 1f;
	private GameObject[] ornaments;
	private GameObject header;
	private Vector3 headerOffset;
	private GameObject content;
	private Vector3 contentOffset;
	private ActionDelegate onOpen;
	private ActionDelegate onClose;
	private bool openOnce;
	private bool closeOnce;

	private float animationFrom;
	private float animationTo;
	private float animationTime;
	private float animationElapsed;
	private ActionDelegate onAnimationEnd;

	public bool IsShown { get; private set; }

	public static ContentBox Create()
	{
		return new GameObject("ContentBox").AddComponent<ContentBox>();
	}

	void Awake()
	{
		stroke = new GameObject("Stroke", typeof(MeshFilter), typeof(MeshRenderer));
		stroke.transform.parent = transform;
		stroke.GetComponent<Renderer>().material.color = new Color(0.36f, 0.25f, 0.13f);
		overlay = GameObject.CreatePrimitive(PrimitiveType.Quad);
		overlay.name = "Overlay";
		overlay.transform.parent = transform;
		overlay.GetComponent<Renderer>().material.color = overlayColor;
		overlay.AddComponent<ProcedurallyAnimatedButton>().PressedScale = 1f;
		overlay.SetActive(false);
		string[] names = { "TopLeftOrnament", "TopOrnament", "BottomOrnament", "BottomRightOrnament", "LeftOrnament", "RightOrnament" };
		ornaments = new GameObject[names.Length];
		for (int i = 0; i < names.Length; i++)
		{
			tk2dSprite ornament = new GameObject(names[i]).AddComponent<tk2dSprite>();
			ornament.transform.parent = transform;
			ornament.SetSprite("box_ornament");
			ornament.dimensions = new Vector2(0.12f, 0.12f);
			ornament.Build();
			ornaments[i] = ornament.gameObject;
		}
		GetComponent<Renderer>().material.color = new Color(0.93f, 0.86f, 0.7f);
		Recreate();
	}

	void Update()
	{
		if (onAnimationEnd == null)
		{
			return;
		}
		animationElapsed += Time.deltaTime;
		float t = animationTime > 0f ? Mathf.Clamp01(animationElapsed / animationTime) : 1f;
		SetOpenness(Mathf.Lerp(animationFrom, animationTo, t));
		if (t >= 1f)
		{
			ActionDelegate done = onAnimationEnd;
			onAnimationEnd = null;
			done();
		}
	}

	public float GetWidth()
	{
		return width;
	}

	/// <summary>Sets the size of the face in world units and lays the box out again.</summary>
	public void SetSize(float width, float height)
	{
		this.width = width;
		this.height = height;
		Recreate();
	}

	public void SetOverlay(bool enabled)
	{
		overlay.SetActive(enabled);
	}

	/// <summary>Lays the header on the top edge, moved by the offset. The callbacks run when the box opens and closes.</summary>
	public void SetHeader(GameObject header, Vector3 offset, ActionDelegate onOpen, ActionDelegate onClose, bool once)
	{
		this.header = header;
		headerOffset = offset;
		header.transform.parent = transform;
		SetCallbacks(onOpen, once, onClose, once);
		Recreate();
	}

	/// <summary>Lays the content in the middle, moved by the offset. onOpen runs when the box has opened and
	/// onClose when it has been hidden; a callback marked once runs only the next time.</summary>
	public void SetContent(GameObject content, Vector3 offset, ActionDelegate onOpen, bool openOnce, ActionDelegate onClose, bool closeOnce = false)
	{
		this.content = content;
		contentOffset = offset;
		content.transform.parent = transform;
		SetCallbacks(onOpen, openOnce, onClose, closeOnce);
		Recreate();
	}

	public void Recreate()
	{
		GetComponent<MeshFilter>().mesh = Rectangle(width, height);
		stroke.GetComponent<MeshFilter>().mesh = Rectangle(width + 2f * StrokeWidth, height + 2f * StrokeWidth);
		stroke.transform.localPosition = new Vector3(0f, 0f, 0.005f);
		Camera camera = MainMenuManager.Instance.MenuCamera;
		Vector3 view = PositionHelper.GetSize(camera);
		overlay.transform.localPosition = new Vector3(0f, 0f, 0.1f);
		overlay.transform.localScale = new Vector3(3f * view.x, 3f * view.y, 1f);
		float x = 0.5f * width, y = 0.5f * height;
		Vector3[] corners = { new Vector3(-x, y), new Vector3(0f, y), new Vector3(0f, -y), new Vector3(x, -y), new Vector3(-x, 0f), new Vector3(x, 0f) };
		bool[] shown = { TopLeftOrnament == OrnamentMode.On, TopOrnament == OrnamentModeSpecial.On, BottomOrnament == OrnamentModeSpecial.On,
			BottomRightOrnament == OrnamentMode.On, LeftOrnament == OrnamentMode.On, RightOrnament == OrnamentMode.On };
		for (int i = 0; i < ornaments.Length; i++)
		{
			ornaments[i].transform.localPosition = corners[i] + new Vector3(0f, 0f, -0.01f);
			ornaments[i].SetActive(shown[i]);
		}
		if (header != null)
		{
			header.transform.localPosition = new Vector3(0f, y, -0.02f) + headerOffset;
		}
		if (content != null)
		{
			content.transform.localPosition = new Vector3(0f, 0f, -0.01f) + contentOffset;
		}
	}

	/// <summary>Makes the box visible, fully open.</summary>
	public void Show()
	{
		onAnimationEnd = null;
		gameObject.SetActive(true);
		SetOpenness(1f);
		IsShown = true;
	}

	/// <summary>Unfolds the box, then runs the open callback.</summary>
	public void StartOpenAnimation()
	{
		Animate(0f, 1f, showTime, Opened);
	}

	/// <summary>Folds the box and deactivates it, then runs the close callback and onHidden.</summary>
	public void Hide(ActionDelegate onHidden = null)
	{
		Animate(transform.localScale.y, 0f, hideTime, delegate
		{
			Closed(true);
			if (onHidden != null)
			{
				onHidden();
			}
		});
	}

	/// <summary>Hides the box at once, without running any callback.</summary>
	public void HideImmediately()
	{
		onAnimationEnd = null;
		Closed(false);
	}

	private void Animate(float from, float to, float time, ActionDelegate onEnd)
	{
		if (!Animated)
		{
			SetOpenness(to);
			onEnd();
			return;
		}
		animationFrom = from;
		animationTo = to;
		animationTime = time;
		animationElapsed = 0f;
		onAnimationEnd = onEnd;
		SetOpenness(from);
	}

	private void SetOpenness(float openness)
	{
		transform.localScale = new Vector3(transform.localScale.x, openness, transform.localScale.z);
	}

	private void SetCallbacks(ActionDelegate onOpen, bool openOnce, ActionDelegate onClose, bool closeOnce)
	{
		this.onOpen = onOpen;
		this.openOnce = openOnce;
		this.onClose = onClose;
		this.closeOnce = closeOnce;
	}

	private void Opened()
	{
		ActionDelegate callback = onOpen;
		if (openOnce)
		{
			onOpen = null;
		}
		if (callback != null)
		{
			callback();
		}
	}

	private void Closed(bool runCallback)
	{
		IsShown = false;
		SetOpenness(1f);
		gameObject.SetActive(false);
		ActionDelegate callback = onClose;
		if (closeOnce)
		{
			onClose = null;
		}
		if (runCallback && callback != null)
		{
			callback();
		}
	}

	private static Mesh Rectangle(float width, float height)
	{
		float x = 0.5f * width, y = 0.5f * height;
		Mesh mesh = new Mesh();
		mesh.vertices = new[] { new Vector3(-x, -y), new Vector3(x, -y), new Vector3(-x, y), new Vector3(x, y) };
		mesh.uv = new[] { new Vector2(0f, 0f), new Vector2(1f, 0f), new Vector2(0f, 1f), new Vector2(1f, 1f) };
		mesh.triangles = new[] { 0, 2, 1, 2, 3, 1 };
		mesh.RecalculateBounds();
		return mesh;
	}
}
