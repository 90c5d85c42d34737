/*
 * Drives a big menu button: it takes press, move and release events, shows the pressed look, and
 * reports press, release and click through SendSpecialEvent. The look comes from a few values (dot
 * alpha, saturation, content offset) that each ButtonState maps to; ChangeState tweens toward them
 * and the State setter snaps to them, and every change pushes the values into the dots, the
 * content materials and positions, and the particle groups. Awake must build the dot material and
 * dots before Update moves them each frame. Content added with the AddContent family is kept in a
 * list whose materials this button creates and destroys.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using ST;

/// <summary>
/// Content objects, dots and particle groups are all parented to this transform, so their offsets
/// and scales are local to the button.
/// </summary>
public class BigButton : MenuElement
{
	/// <summary>
	/// Current visual state; writing through State snaps the visuals, while ChangeState tweens
	/// them.
	/// </summary>
	[SerializeField]
	private ButtonState state;

	[SerializeField]
	private BigButton.DecorationMode leftDecorations;

	[SerializeField]
	private BigButton.DecorationMode rightDecorations;

	/// <summary>
	/// Local offset applied to content in full at contentDeltaPercent 1 (the Pressed state), a
	/// 0.012 drop along Y.
	/// </summary>
	private readonly Vector3 ContentDelta = new Vector3(0f, -0.012f, 0f);

	/// <summary>
	/// Codes passed to SendSpecialEvent: Press sends 0, CancelPress sends 1 and the delayed click
	/// after Release sends 2.
	/// </summary>
	public const int SPECIAL_EVENT_PRESS = 0;

	public const int SPECIAL_EVENT_RELEASE = 1;

	public const int SPECIAL_EVENT_CLICK = 2;

	/// <summary>
	/// Indices into DecorationObjects used by RefreshDecorations; the array needs at least ten
	/// entries.
	/// </summary>
	private const int LEFT_TOP = 0;

	private const int LEFT_BOTTOM = 1;

	private const int RIGHT_TOP = 2;

	private const int RIGHT_BOTTOM = 3;

	private const int LEFT = 4;

	private const int RIGHT = 5;

	private const int LEFT_TOP_FLIP = 6;

	private const int LEFT_BOTTOM_FLIP = 7;

	private const int RIGHT_TOP_FLIP = 8;

	private const int RIGHT_BOTTOM_FLIP = 9;

	private const int DotsCount = 7;

	private const float DotsRange = 0.15f;

	private const float MinDotVelocity = 0.08f;

	private const float MaxDotVelocity = 0.12f;

	/// <summary>
	/// Bounds of the random angle passed to MathHelper.RotateVector when a dot bounces off the edge
	/// of its circle.
	/// </summary>
	private const float MinBounceAngle = 0.37699112f;

	private const float MaxBounceAngle = 1.2566371f;

	private const float ActiveDotAlpha = 1f;

	private const float NonactiveDotAlpha = 1f;

	private const float PressedDotAlpha = 0.2f;

	private const float ActiveSaturation = 1f;

	private const float NonactiveSaturation = 0f;

	private const float PressedSaturation = 1f;

	private const float ChangeStateTime = 0.08f;

	private static readonly Color MinDotColor = Color.white;

	private static readonly Color MaxDotColor = new Color(0.7f, 0.7f, 0.7f, 1f);

	private static readonly Vector3 MinDotSize = 0.8f * Vector3.one;

	private static readonly Vector3 MaxDotSize = 1.3f * Vector3.one;

	/// <summary>
	/// State to return to when a press ends, captured on Press before the Pressed state replaces
	/// it.
	/// </summary>
	private ButtonState savedState;

	/// <summary>
	/// Created in CreateDotMaterial, shared by every dot and destroyed in OnDestroy.
	/// </summary>
	private Material dotMaterial;

	private BigButton.DotData[] Dots;

	private float dotAlpha = 1f;

	private float saturation = 1f;

	/// <summary>
	/// Blend factor from 0 to 1 between content rest positions and rest plus ContentDelta.
	/// </summary>
	private float contentDeltaPercent;

	[SerializeField]
	private bool fireVisible = true;

	/// <summary>
	/// When false, RefreshDotColor does nothing, so dot colours and content alpha stop following
	/// dotAlpha.
	/// </summary>
	private bool animateDotColor = true;

	private Vector3 lastTouchPosition = Vector3.zero;

	/// <summary>
	/// Ids returned by TransformManager.AddTransform, kept so CancelChangeStateAnimations can stop
	/// the running tweens.
	/// </summary>
	private int dotAlphaTransformID;

	private int saturationTranformID;

	private int contentDeltaTransformID;

	/// <summary>
	/// True from Release until the scheduled click runs; CheckEvent refuses new presses meanwhile.
	/// </summary>
	private bool waitForClick;

	private bool isPressed;

	/// <summary>
	/// Path length the touch has travelled since Press, summed over every Move rather than measured
	/// as straight-line distance.
	/// </summary>
	private float shiftSincePress;

	/// <summary>
	/// Added content in insertion order; each entry owns a material copy made in ContentData.Init.
	/// </summary>
	private List<BigButton.ContentData> contents = new List<BigButton.ContentData>();

	private ParticleGroup hiperactiveParticles;

	private ParticleGroup activeParticles;

	/// <summary>
	/// Multiplies text alpha in RefreshTextContentColor; setting it does not refresh, so it shows
	/// at the next saturation or dot colour refresh.
	/// </summary>
	private float textVisibility = 1f;

	private bool blockParticles;

	public tk2dSprite[] DecorationObjects;

	public tk2dSprite Glow;

	public tk2dSprite Shadow;

	public GameObject DotPrefab;

	public GameObject ContentSpritePrefab;

	public tk2dSprite Fire;

	/// <summary>
	/// Delegates returned by TransformManagerHelper.ColorTo; UpdateParticleAlpha invokes and clears
	/// them before starting new fades.
	/// </summary>
	private List<ActionDelegate> cancelParticleAlphaTransform = new List<ActionDelegate>();

	public bool ReleaseOnLeaveTouchbox = true;

	/// <summary>
	/// With this on, a press is cancelled once shiftSincePress exceeds ReleaseDelta.
	/// </summary>
	public bool ReleaseOnBigDelta;

	public float ReleaseDelta = 2f;

	/// <summary>
	/// Switches hit testing to a collider raycast through PerspectiveCamera and changes the dot
	/// count, dot depth and particle layer and scale; CreateDots reads it in Awake, so it must be
	/// set by then.
	/// </summary>
	public bool IsPerspective;

	public Camera PerspectiveCamera;

	/// <summary>
	/// The setter applies the new state at once with no tween, and cancels any running one.
	/// </summary>
	public ButtonState State
	{
		get
		{
			return this.state;
		}
		set
		{
			this.state = value;
			this.RefreshStateImmediately();
		}
	}

	public BigButton.DecorationMode LeftDecorations
	{
		get
		{
			return this.leftDecorations;
		}
		set
		{
			this.leftDecorations = value;
			this.RefreshDecorations();
		}
	}

	public BigButton.DecorationMode RightDecorations
	{
		get
		{
			return this.rightDecorations;
		}
		set
		{
			this.rightDecorations = value;
			this.RefreshDecorations();
		}
	}

	public bool AnimateDotsColors
	{
		get
		{
			return this.animateDotColor;
		}
		set
		{
			this.animateDotColor = value;
		}
	}

	/// <summary>
	/// Only stored; the new value is applied on the next RefreshSaturation or RefreshDotColor pass.
	/// </summary>
	public float TextVisibility
	{
		get
		{
			return this.textVisibility;
		}
		set
		{
			this.textVisibility = value;
		}
	}

	/// <summary>
	/// Recreates both particle groups so emission matches the flag, then fades their particles to
	/// alpha 0 when blocked or 1 when not over 0.2 seconds.
	/// </summary>
	public bool BlockParticles
	{
		get
		{
			return this.blockParticles;
		}
		set
		{
			this.blockParticles = value;
			this.RefreshActiveParticles();
			this.RefreshHiperactiveParticles();
			this.UpdateParticleAlpha((!this.blockParticles) ? 1f : 0f);
		}
	}

	/// <summary>
	/// Also applied in SetWidth, which hides Fire during a resize and then restores it from this
	/// field.
	/// </summary>
	public bool FireVisible
	{
		get
		{
			return this.fireVisible;
		}
		set
		{
			this.fireVisible = value;
			this.Fire.gameObject.SetActive(this.fireVisible);
		}
	}

	/// <summary>
	/// Material first, since CreateDots assigns it to every dot it creates.
	/// </summary>
	public void Awake()
	{
		this.CreateDotMaterial();
		this.CreateDots();
	}

	/// <summary>
	/// Moves, scales and recolours every dot each frame.
	/// </summary>
	public void Update()
	{
		for (int i = 0; i < this.Dots.Length; i++)
		{
			this.UpdateDot(this.Dots[i], i);
		}
	}

	/// <summary>
	/// Stops the three state tweens, then destroys the dot material and each content material copy,
	/// which are created by this class.
	/// </summary>
	public void OnDestroy()
	{
		this.CancelChangeStateAnimations();
		UnityEngine.Object.Destroy(this.dotMaterial);
		for (int i = 0; i < this.contents.Count; i++)
		{
			if (this.contents[i].Renderer != null)
			{
				UnityEngine.Object.Destroy(this.contents[i].Renderer.sharedMaterial);
			}
		}
	}

	/// <summary>
	/// Ends any press in progress so the button does not stay in Pressed while the application is
	/// paused.
	/// </summary>
	public void OnApplicationPause()
	{
		this.CancelPress();
	}

	public void SetDotVisible(bool visible)
	{
		for (int i = 0; i < this.Dots.Length; i++)
		{
			this.Dots[i].Sprite.GetComponent<Renderer>().enabled = visible;
		}
	}

	/// <summary>
	/// A press is taken only when no press or pending click is active and the point hits the touch
	/// box; after that, every Move and Release goes to this button while isPressed holds, even
	/// outside the box.
	/// </summary>
	public override bool CheckEvent(MenuEvent e)
	{
		if (e.Type == MenuEventType.Press && !this.isPressed && !this.waitForClick)
		{
			if (this.IsInTouchBox(e.WorldPosition.x, e.WorldPosition.y, 0f))
			{
				return true;
			}
		}
		return this.isPressed && (e.Type == MenuEventType.Move || e.Type == MenuEventType.Release);
	}

	/// <summary>
	/// Press saves the state and enters Pressed; Move may cancel the press; Release schedules the
	/// click 0.1 seconds later instead of firing it at once.
	/// </summary>
	public override void ProcessEvent(MenuEvent e)
	{
		switch (e.Type)
		{
		case MenuEventType.Press:
		{
			// Must be saved before ChangeState below overwrites state with Pressed.
			this.savedState = this.state;
			if (!this.IsPerspective)
			{
				this.ShowClickParticles();
			}
			this.isPressed = true;
			this.shiftSincePress = 0f;
			this.lastTouchPosition = e.WorldPosition;
			this.ChangeState(ButtonState.Pressed);
			this.SendSpecialEvent(0);
			SoundManager.Instance.PlaySfx("tap_universal_in2", 1.2f);
			break;
		}
		case MenuEventType.Move:
		{
			// Example: moves of 1.5 and then 1.0 give 2.5, which passes the default ReleaseDelta
			// of 2 even if the touch has come back to where it started.
			this.shiftSincePress += (e.WorldPosition - this.lastTouchPosition).magnitude;
			this.lastTouchPosition = e.WorldPosition;
			if ((this.ReleaseOnLeaveTouchbox && !this.IsInTouchBox(e.WorldPosition.x, e.WorldPosition.y, 0f)) || (this.ReleaseOnBigDelta && this.shiftSincePress > this.ReleaseDelta))
			{
				this.CancelPress();
			}
			break;
		}
		case MenuEventType.Release:
		{
			// A release does not call CancelPress, so no release code 1 is sent; the click is
			// reported later instead.
			this.isPressed = false;
			this.waitForClick = true;
			ActionDelegate action = delegate
			{
				// Unity's overloaded comparison is false once the button is destroyed, so a click
				// scheduled before destruction does nothing.
				if (this != null)
				{
					this.waitForClick = false;
					this.ChangeState(this.savedState);
					this.SendSpecialEvent(2);
				}
			};
			Scheduler.Instance.AddTask(0.1f, action);
			break;
		}
		}
	}

	/// <summary>
	/// In perspective mode the menu-space point is turned into screen space with MenuCamera and
	/// cast as a ray from PerspectiveCamera against this object's collider, up to 1000 units;
	/// otherwise the base touch box decides.
	/// </summary>
	public override bool IsInTouchBox(float x, float y, float z = 0f)
	{
		if (this.IsPerspective)
		{
			Vector3 position = this.MenuCamera.WorldToScreenPoint(new Vector3(x, y, z));
			Ray ray = this.PerspectiveCamera.ScreenPointToRay(position);
			RaycastHit raycastHit;
			return base.GetComponent<Collider>().Raycast(ray, out raycastHit, 1000f);
		}
		return base.IsInTouchBox(x, y, z);
	}

	/// <summary>
	/// Loads the BigButton prefab from the Components asset group and returns the BigButton
	/// component of a fresh instance.
	/// </summary>
	public static BigButton Create()
	{
		GameObject gameObject = DynamicAssetsManager.Instance.Assets["Components"].Load<GameObject>("BigButton");
		GameObject gameObject2 = UnityEngine.Object.Instantiate<GameObject>(gameObject);
		return gameObject2.GetComponent<BigButton>();
	}

	/// <summary>
	/// Does nothing when no press is active; otherwise clears the press, sends the release code 1
	/// and tweens back to the state saved on Press.
	/// </summary>
	public void CancelPress()
	{
		if (this.isPressed)
		{
			this.isPressed = false;
			this.SendSpecialEvent(1);
			this.ChangeState(this.savedState);
		}
	}

	/// <summary>
	/// Scales the whole button on X and Y, keeping its aspect, so its size along X becomes width,
	/// then rebuilds the touch box to the new size.
	/// </summary>
	public void SetWidth(float width)
	{
		// Fire stays off across the resize and touch box rebuild and is set back from fireVisible
		// afterwards, not from whatever it was before.
		this.Fire.gameObject.SetActive(false);
		PositionHelper.AdjustSizePerserveAspect(base.gameObject, PositionHelper.GetSizeFromBounds, base.gameObject, (GameObject obj) => Vector3.one, Axis.X, width, PositionHelper.Resize, new Axis[]
		{
			Axis.X,
			Axis.Y
		});
		this.GenerateTouchbox();
		this.Fire.gameObject.SetActive(this.fireVisible);
	}

	/// <summary>
	/// Uses the default 0.08 second scale from ChangeStateTime.
	/// </summary>
	public void ChangeState(ButtonState state)
	{
		this.ChangeState(state, 0.08f);
	}

	/// <summary>
	/// Tween length scales with how far each value must move; the tweens run from the current
	/// values, so an interrupted change continues smoothly from where it stopped.
	/// </summary>
	public void ChangeState(ButtonState state, float changeStateTime)
	{
		this.state = state;
		// Running tweens are stopped first, or they would keep pulling the values toward the old
		// state's targets.
		this.CancelChangeStateAnimations();
		this.AnimateDotAlpha(this.GetDotAlpha(state), changeStateTime);
		this.AnimateSaturation(this.GetSaturation(state), changeStateTime);
		this.AnimateContentDelta(this.GetContentDelta(state), changeStateTime);
		this.RefreshActiveParticles();
		this.RefreshHiperactiveParticles();
		// A Nonactive button stops receiving events; every other state responds.
		this.ResponseForEvents = (state != ButtonState.Nonactive);
	}

	public void AddContent(GameObject content)
	{
		this.AddContent(content, PositionHelper.Center);
	}

	public void AddContent(GameObject content, Vector3 buttonPivot)
	{
		this.AddContent(content, buttonPivot, PositionHelper.Center, -0.015f);
	}

	/// <summary>
	/// The entry is listed before Init runs; Init reparents the object, gives it its own material
	/// copy and places it by matching contentPivot on the content to buttonPivot on the button.
	/// </summary>
	public void AddContent(GameObject content, Vector3 buttonPivot, Vector3 contentPivot, float positionZ = -0.015f)
	{
		BigButton.ContentData contentData = new BigButton.ContentData();
		contentData.Obj = content;
		contentData.ButtonPivot = buttonPivot;
		contentData.ContentPivot = contentPivot;
		contentData.PositionZ = positionZ;
		this.contents.Add(contentData);
		contentData.Init(this);
	}

	public tk2dSprite AddSpriteContent(string spriteName)
	{
		return this.AddSpriteContent(spriteName, PositionHelper.Center);
	}

	public tk2dSprite AddSpriteContent(string spriteName, Vector3 buttonPivot)
	{
		return this.AddSpriteContent(spriteName, buttonPivot, PositionHelper.Center, -0.015f);
	}

	/// <summary>
	/// Instantiates ContentSpritePrefab, picks the sprite by name and adds it as content; the
	/// returned sprite can be changed later by the caller.
	/// </summary>
	public tk2dSprite AddSpriteContent(string spriteName, Vector3 buttonPivot, Vector3 contentPivot, float positionZ = -0.015f)
	{
		GameObject gameObject = UnityEngine.Object.Instantiate<GameObject>(this.ContentSpritePrefab);
		tk2dSprite component = gameObject.GetComponent<tk2dSprite>();
		gameObject.transform.parent = base.transform;
		gameObject.transform.localScale = Vector3.one;
		component.spriteId = component.GetSpriteIdByName(spriteName);
		this.AddContent(gameObject, buttonPivot, contentPivot, positionZ);
		return component;
	}

	public TextMeshWrapper AddTranslatedTextContent(Font font, Sheet sheet, int textID, float characterSize, Color color, float positionZ = -0.015f)
	{
		return this.AddTranslatedTextContent(font, sheet, textID, characterSize, color, PositionHelper.Center, positionZ);
	}

	public TextMeshWrapper AddTranslatedTextContent(Font font, Sheet sheet, int textID, float characterSize, Color color, Vector3 buttonPivot, float positionZ = -0.015f)
	{
		return this.AddTranslatedTextContent(font, sheet, textID, characterSize, color, buttonPivot, PositionHelper.Center, positionZ);
	}

	/// <summary>
	/// The text is looked up now from the language sheet, and the sheet and id are recorded on a
	/// LanguageItem3dText component on the text object.
	/// </summary>
	public TextMeshWrapper AddTranslatedTextContent(Font font, Sheet sheet, int textID, float characterSize, Color color, Vector3 buttonPivot, Vector3 contentPivot, float positionZ = -0.015f)
	{
		TextMeshWrapper textMeshWrapper = this.AddTextContent(font, LanguageManager.Instance.Text[sheet, textID], characterSize, color, buttonPivot, contentPivot, positionZ);
		LanguageItem languageItem = textMeshWrapper.gameObject.AddComponent<LanguageItem3dText>();
		languageItem.Sheet = sheet;
		languageItem.id = textID;
		return textMeshWrapper;
	}

	public TextMeshWrapper AddTextContent(Font font, string text, float characterSize, Color color, float positionZ = -0.015f)
	{
		return this.AddTextContent(font, text, characterSize, color, PositionHelper.Center, positionZ);
	}

	public TextMeshWrapper AddTextContent(Font font, string text, float characterSize, Color color, Vector3 buttonPivot, float positionZ = -0.015f)
	{
		return this.AddTextContent(font, text, characterSize, color, buttonPivot, PositionHelper.Center, positionZ);
	}

	/// <summary>
	/// Builds a centred TextMesh on the Menu layer using the font's material; the returned wrapper
	/// sets screen character size and colour.
	/// </summary>
	public TextMeshWrapper AddTextContent(Font font, string text, float characterSize, Color color, Vector3 buttonPivot, Vector3 contentPivot, float positionZ = -0.015f)
	{
		GameObject gameObject = new GameObject("Text");
		TextMesh textMesh = gameObject.AddComponent<TextMesh>();
		textMesh.font = font;
		textMesh.anchor = TextAnchor.MiddleCenter;
		textMesh.text = text;
		textMesh.alignment = TextAlignment.Center;
		gameObject.AddComponent<MeshRenderer>();
		textMesh.GetComponent<Renderer>().material = font.material;
		CardsTextMeshWrapper cardsTextMeshWrapper = gameObject.AddComponent<CardsTextMeshWrapper>();
		cardsTextMeshWrapper.ScreenCharacterSize = characterSize;
		cardsTextMeshWrapper.Color = color;
		gameObject.transform.parent = base.transform;
		gameObject.transform.localScale = Vector3.one;
		gameObject.layer = LayerMask.NameToLayer("Menu");
		this.AddContent(gameObject, buttonPivot, contentPivot, positionZ);
		return cardsTextMeshWrapper;
	}

	/// <summary>
	/// A dot prefab is instantiated only to read its texture, then destroyed; the new material uses
	/// that texture with its own shader so saturation can be set in one place for all dots.
	/// </summary>
	private void CreateDotMaterial()
	{
		this.dotMaterial = new Material(Shader.Find("Tequila/SaturationColorizeVertexColorize"));
		GameObject gameObject = UnityEngine.Object.Instantiate<GameObject>(this.DotPrefab);
		this.dotMaterial.mainTexture = gameObject.GetComponent<Renderer>().sharedMaterial.mainTexture;
		UnityEngine.Object.Destroy(gameObject);
	}

	/// <summary>
	/// Each dot starts at a random point inside a circle of radius 0.15, just in front of the
	/// button at z -0.01, with its own velocity, sine phase and phase speed.
	/// </summary>
	private void CreateDots()
	{
		// Perspective buttons get 4 dots, others 7.
		int num = (!this.IsPerspective) ? 7 : 4;
		this.Dots = new BigButton.DotData[num];
		for (int i = 0; i < this.Dots.Length; i++)
		{
			BigButton.DotData dotData = new BigButton.DotData();
			dotData.Dot = UnityEngine.Object.Instantiate<GameObject>(this.DotPrefab);
			dotData.Sprite = dotData.Dot.GetComponent<tk2dSprite>();
			dotData.Transform = dotData.Dot.transform;
			dotData.Transform.parent = base.transform;
			dotData.Transform.localScale = Vector3.one;
			Vector3 localPosition = 0.15f * UnityEngine.Random.insideUnitCircle;
			localPosition.z = -0.01f;
			dotData.Transform.localPosition = localPosition;
			dotData.Dot.GetComponent<Renderer>().material = this.dotMaterial;
			// Both velocity components start positive, so every dot first drifts up and to the
			// right until it reaches the edge.
			dotData.Velocity = new Vector3(UnityEngine.Random.Range(0.08f, 0.12f), UnityEngine.Random.Range(0.08f, 0.12f), 0f);
			// A random start over a full sine period keeps the dots from pulsing in step.
			dotData.Phase = UnityEngine.Random.Range(0f, 6.28318548f);
			dotData.TimeScale = UnityEngine.Random.Range(0.7f, 1.2f);
			this.Dots[i] = dotData;
		}
	}

	/// <summary>
	/// One-off burst shown on Press for non-perspective buttons, placed 0.3 in front of the button
	/// with start size scaled to half the button's world X scale.
	/// </summary>
	private void ShowClickParticles()
	{
		ParticleGroup flipParticles = UnityEngine.Object.Instantiate<GameObject>(ParticleManager.Instance.BigButtonGameplayFlipParticles).GetComponent<ParticleGroup>();
		flipParticles.transform.parent = base.transform;
		flipParticles.transform.localPosition = new Vector3(0f, 0f, -0.3f);
		flipParticles.transform.localScale = new Vector3(1f, 1f, 1f);
		flipParticles.ScaleStartParticleSize(0.5f * base.transform.lossyScale.x);
		flipParticles.SetLayer("Menu");
		flipParticles.SetShader(Shader.Find("Tequila/PixelPerfectVertexColorizeAdditive"));
		// A second later the group is told to destroy over one second, unless it is already gone.
		Scheduler.Instance.AddTask(1f, base.gameObject, delegate
		{
			if (flipParticles != null)
			{
				flipParticles.Destroy(1f);
			}
		});
	}

	/// <summary>
	/// Moves the dot by velocity times frame time; past radius 0.15 it is pulled back onto the
	/// circle and its velocity is reversed and turned by a random angle, so dots stay within the
	/// circle.
	/// </summary>
	private void UpdateDot(BigButton.DotData data, int dotIndex)
	{
		Vector3 vector = data.Transform.localPosition;
		vector += data.Velocity * Time.deltaTime;
		float magnitude = vector.magnitude;
		if (magnitude > 0.15f)
		{
			vector = 0.15f * vector.normalized;
			float ang = UnityEngine.Random.Range(0.37699112f, 1.2566371f);
			Vector2 v = MathHelper.RotateVector(MathHelper.ToVector2(-data.Velocity), ang);
			data.Velocity = MathHelper.ToVector3(v);
		}
		// Perspective dots are spread in depth by index, for example index 3 sits at z -0.105;
		// flat dots all sit at -0.01.
		vector.z = ((!this.IsPerspective) ? -0.01f : (-0.035f * (float)dotIndex));
		data.Transform.localPosition = vector;
		data.Phase += data.TimeScale * Time.deltaTime;
		// Scale runs from 0.8 to 1.3 by the absolute sine of the phase: 0.8 at phase 0 and 1.3 at
		// a quarter period.
		data.Transform.localScale = Vector3.Lerp(BigButton.MinDotSize, BigButton.MaxDotSize, Mathf.Abs(Mathf.Sin(data.Phase)));
		this.RefreshDotColor(data);
	}

	/// <summary>
	/// Sets the three state values to their targets at once and pushes them to dots, materials,
	/// content positions and particles.
	/// </summary>
	private void RefreshStateImmediately()
	{
		this.CancelChangeStateAnimations();
		this.dotAlpha = this.GetDotAlpha(this.state);
		this.saturation = this.GetSaturation(this.state);
		this.contentDeltaPercent = this.GetContentDelta(this.state);
		this.ResponseForEvents = (this.state != ButtonState.Nonactive);
		this.RefreshDotsColors();
		this.RefreshSaturation();
		this.RefreshContentDelta();
		this.RefreshActiveParticles();
		this.RefreshHiperactiveParticles();
	}

	private void CancelChangeStateAnimations()
	{
		TransformManager.Instance.Cancel(this.dotAlphaTransformID);
		TransformManager.Instance.Cancel(this.saturationTranformID);
		TransformManager.Instance.Cancel(this.contentDeltaTransformID);
	}

	/// <summary>
	/// All ten renderers are hidden first; each side then shows one piece for Single, two for
	/// Double and two flipped pieces for DoubleFlip, while None leaves that side empty.
	/// </summary>
	private void RefreshDecorations()
	{
		for (int i = 0; i < this.DecorationObjects.Length; i++)
		{
			this.DecorationObjects[i].GetComponent<Renderer>().enabled = false;
		}
		switch (this.LeftDecorations)
		{
		case BigButton.DecorationMode.Single:
			this.DecorationObjects[4].GetComponent<Renderer>().enabled = true;
			break;
		case BigButton.DecorationMode.Double:
			this.DecorationObjects[0].GetComponent<Renderer>().enabled = true;
			this.DecorationObjects[1].GetComponent<Renderer>().enabled = true;
			break;
		case BigButton.DecorationMode.DoubleFlip:
			this.DecorationObjects[6].GetComponent<Renderer>().enabled = true;
			this.DecorationObjects[7].GetComponent<Renderer>().enabled = true;
			break;
		}
		switch (this.RightDecorations)
		{
		case BigButton.DecorationMode.Single:
			this.DecorationObjects[5].GetComponent<Renderer>().enabled = true;
			break;
		case BigButton.DecorationMode.Double:
			this.DecorationObjects[2].GetComponent<Renderer>().enabled = true;
			this.DecorationObjects[3].GetComponent<Renderer>().enabled = true;
			break;
		case BigButton.DecorationMode.DoubleFlip:
			this.DecorationObjects[8].GetComponent<Renderer>().enabled = true;
			this.DecorationObjects[9].GetComponent<Renderer>().enabled = true;
			break;
		}
	}

	private void RefreshDotsColors()
	{
		for (int i = 0; i < this.Dots.Length; i++)
		{
			this.RefreshDotColor(this.Dots[i]);
		}
	}

	/// <summary>
	/// Image content gets saturation through its material, while text content gets it through alpha
	/// in RefreshTextContentColor.
	/// </summary>
	private void RefreshSaturation()
	{
		this.dotMaterial.SetFloat("_SaturationFactor", this.saturation);
		for (int i = 0; i < this.contents.Count; i++)
		{
			if (!this.contents[i].IsText)
			{
				this.contents[i].Renderer.sharedMaterial.SetFloat("_SaturationFactor", this.saturation);
			}
			else
			{
				this.RefreshTextContentColor(this.contents[i]);
			}
		}
	}

	/// <summary>
	/// Rest positions come from ContentData.LocalPosition, so the offset never builds up over
	/// repeated presses.
	/// </summary>
	private void RefreshContentDelta()
	{
		for (int i = 0; i < this.contents.Count; i++)
		{
			this.contents[i].Obj.transform.localPosition = this.contents[i].LocalPosition + Vector3.Lerp(Vector3.zero, this.ContentDelta, this.contentDeltaPercent);
		}
	}

	/// <summary>
	/// Dot colour moves between white and grey with the same sine as its scale, and its alpha is
	/// scaled by dotAlpha.
	/// </summary>
	private void RefreshDotColor(BigButton.DotData data)
	{
		if (this.AnimateDotsColors)
		{
			Color a = Color.Lerp(BigButton.MinDotColor, BigButton.MaxDotColor, Mathf.Abs(Mathf.Sin(data.Phase)));
			a.a *= this.dotAlpha;
			data.Sprite.color = a;
			for (int i = 0; i < this.contents.Count; i++)
			{
				if (!this.contents[i].IsText)
				{
					Color color = this.contents[i].Renderer.sharedMaterial.color;
					// Image content alpha is 2.5 times dotAlpha: 2.5 in Active, Nonactive and
					// HiperActive, 0.5 in Pressed.
					color.a = 2.5f * this.dotAlpha;
					this.contents[i].Renderer.sharedMaterial.color = color;
				}
				else
				{
					this.RefreshTextContentColor(this.contents[i]);
				}
			}
		}
	}

	/// <summary>
	/// Alpha is 2.5 times dotAlpha times saturation with a floor of 0.6, then times textVisibility.
	/// </summary>
	private void RefreshTextContentColor(BigButton.ContentData data)
	{
		Color color = data.Renderer.sharedMaterial.color;
		// Example: Pressed gives 2.5 * 0.2 * 1 = 0.5, raised to 0.6; Nonactive has saturation 0
		// and also gives 0.6; Active gives 2.5.
		color.a = Mathf.Max(0.6f, 2.5f * this.dotAlpha * this.saturation) * this.textVisibility;
		data.Renderer.sharedMaterial.color = color;
	}

	/// <summary>
	/// The group is destroyed and built again on every call, so anything holding the old group,
	/// such as a running alpha fade, is left on a destroyed object.
	/// </summary>
	private void RefreshActiveParticles()
	{
		if (this.activeParticles != null)
		{
			UnityEngine.Object.Destroy(this.activeParticles.gameObject);
		}
		this.activeParticles = UnityEngine.Object.Instantiate<GameObject>(ParticleManager.Instance.BigButtonGameplayActiveParticles).GetComponent<ParticleGroup>();
		this.activeParticles.transform.parent = base.transform;
		this.activeParticles.transform.localPosition = new Vector3(0f, 0f, -0.2f);
		this.activeParticles.transform.localScale = Vector3.one;
		this.activeParticles.ScaleStartParticleSize((!this.IsPerspective) ? (base.transform.lossyScale.x * 0.63f) : 1f);
		this.activeParticles.SetLayer((!this.IsPerspective) ? "Menu" : "GameParticles");
		this.activeParticles.SetShader(Shader.Find("Tequila/PixelPerfectVertexColorizeAdditive"));
		// Emits only while Active and particles are not blocked; the hiperactive group below does
		// the same for HiperActive.
		this.activeParticles.EnableEmission = (this.state == ButtonState.Active && !this.BlockParticles);
	}

	private void RefreshHiperactiveParticles()
	{
		if (this.hiperactiveParticles != null)
		{
			UnityEngine.Object.Destroy(this.hiperactiveParticles.gameObject);
		}
		this.hiperactiveParticles = UnityEngine.Object.Instantiate<GameObject>(ParticleManager.Instance.BigButtonGameplayHiperactiveParticles).GetComponent<ParticleGroup>();
		this.hiperactiveParticles.transform.parent = base.transform;
		this.hiperactiveParticles.transform.localPosition = new Vector3(0f, 0f, -0.02f);
		this.hiperactiveParticles.transform.localScale = Vector3.one;
		this.hiperactiveParticles.ScaleStartParticleSize((!this.IsPerspective) ? (base.transform.lossyScale.x * 0.63f) : 1f);
		this.hiperactiveParticles.SetLayer((!this.IsPerspective) ? "Menu" : "GameParticles");
		this.hiperactiveParticles.SetShader(Shader.Find("Tequila/PixelPerfectVertexColorizeAdditive"));
		this.hiperactiveParticles.EnableEmission = (this.state == ButtonState.HiperActive && !this.BlockParticles);
	}

	/// <summary>
	/// Earlier fades are cancelled before new ones start, so two fades never compete on the same
	/// particles.
	/// </summary>
	private void UpdateParticleAlpha(float alpha)
	{
		float changeTime = 0.2f;
		for (int i = 0; i < this.cancelParticleAlphaTransform.Count; i++)
		{
			this.cancelParticleAlphaTransform[i]();
		}
		this.cancelParticleAlphaTransform.Clear();
		if (this.activeParticles != null)
		{
			for (int j = 0; j < this.activeParticles.Particles.Length; j++)
			{
				if (this.activeParticles.Particles[j] != null)
				{
					this.cancelParticleAlphaTransform.Add(TransformManagerHelper.ColorTo(this.activeParticles.Particles[j].gameObject, new Color(1f, 1f, 1f, alpha), changeTime, null));
				}
			}
		}
		if (this.hiperactiveParticles != null)
		{
			for (int k = 0; k < this.hiperactiveParticles.Particles.Length; k++)
			{
				if (this.hiperactiveParticles.Particles[k] != null)
				{
					this.cancelParticleAlphaTransform.Add(TransformManagerHelper.ColorTo(this.hiperactiveParticles.Particles[k].gameObject, new Color(1f, 1f, 1f, alpha), changeTime, null));
				}
			}
		}
	}

	/// <summary>
	/// Duration is the distance to the target times changeStateTime; for example Active to Pressed
	/// moves 1 to 0.2 and takes 0.8 * 0.08 = 0.064 seconds.
	/// </summary>
	private void AnimateDotAlpha(float target, float changeStateTime)
	{
		float a = Mathf.Abs(target - this.dotAlpha);
		float num = a * changeStateTime;
		ST.LinearFloatTransformParam<BigButton> mode = new ST.LinearFloatTransformParam<BigButton>(
			target,
			num,
			true,
			new ST.UnitFunction((float t) => t),
			new ST.LinearFloatTransformParam<BigButton>.FloatGetter((BigButton button) => this.dotAlpha),
			new ST.LinearFloatTransformParam<BigButton>.FloatSetter(delegate(BigButton button, float v)
			{
				this.dotAlpha = v;
				button.RefreshDotsColors();
			}));
		this.dotAlphaTransformID = TransformManager.Instance.AddTransform(base.gameObject, new ITransform[]
		{
			mode
		});
	}

	private void AnimateSaturation(float target, float changeStateTime)
	{
		float a = Mathf.Abs(target - this.saturation);
		float num = a * changeStateTime;
		ST.LinearFloatTransformParam<BigButton> mode = new ST.LinearFloatTransformParam<BigButton>(
			target,
			num,
			true,
			new ST.UnitFunction((float t) => t),
			new ST.LinearFloatTransformParam<BigButton>.FloatGetter((BigButton button) => this.saturation),
			new ST.LinearFloatTransformParam<BigButton>.FloatSetter(delegate(BigButton button, float v)
			{
				button.saturation = v;
				button.RefreshSaturation();
			}));
		this.saturationTranformID = TransformManager.Instance.AddTransform(base.gameObject, new ITransform[]
		{
			mode
		});
	}

	/// <summary>
	/// Uses 0.6 of the time the other tweens would use; a full drop of 1 at 0.08 lasts 0.048
	/// seconds.
	/// </summary>
	private void AnimateContentDelta(float target, float changeStateTime)
	{
		float a = Mathf.Abs(target - this.contentDeltaPercent);
		float num = 0.6f * a * changeStateTime;
		ST.LinearFloatTransformParam<BigButton> mode = new ST.LinearFloatTransformParam<BigButton>(
			target,
			num,
			true,
			new ST.UnitFunction((float t) => t),
			new ST.LinearFloatTransformParam<BigButton>.FloatGetter((BigButton button) => this.contentDeltaPercent),
			new ST.LinearFloatTransformParam<BigButton>.FloatSetter(delegate(BigButton button, float v)
			{
				button.contentDeltaPercent = v;
				button.RefreshContentDelta();
			}));
		this.contentDeltaTransformID = TransformManager.Instance.AddTransform(base.gameObject, new ITransform[]
		{
			mode
		});
	}

	/// <summary>
	/// Only Pressed dims the dots, to 0.2; every other state, including unknown values, gives 1.
	/// </summary>
	private float GetDotAlpha(ButtonState state)
	{
		switch (state)
		{
		case ButtonState.Active:
			return 1f;
		case ButtonState.Nonactive:
			return 1f;
		case ButtonState.Pressed:
			return 0.2f;
		case ButtonState.HiperActive:
			return 1f;
		default:
			return 1f;
		}
	}

	/// <summary>
	/// Only Nonactive drops saturation to 0, greying the dots and content.
	/// </summary>
	private float GetSaturation(ButtonState state)
	{
		switch (state)
		{
		case ButtonState.Active:
		default:
			return 1f;
		case ButtonState.Nonactive:
			return 0f;
		case ButtonState.Pressed:
			return 1f;
		case ButtonState.HiperActive:
			return 1f;
		}
	}

	/// <summary>
	/// Only Pressed shifts content, with factor 1; every other state keeps it at rest.
	/// </summary>
	private float GetContentDelta(ButtonState state)
	{
		switch (state)
		{
		case ButtonState.Active:
			return 0f;
		case ButtonState.Nonactive:
			return 0f;
		case ButtonState.Pressed:
			return 1f;
		case ButtonState.HiperActive:
			return 0f;
		default:
			return 0f;
		}
	}

	/// <summary>
	/// Chooses which decoration pieces RefreshDecorations shows on one side of the button.
	/// </summary>
	public enum DecorationMode
	{
		None,
		Single,
		Double,
		DoubleFlip
	}

	/// <summary>
	/// Per-dot motion state: Velocity in local units per second, Phase advanced by TimeScale each
	/// second and fed to the sine that drives size and colour.
	/// </summary>
	private class DotData
	{
		public GameObject Dot;

		public Transform Transform;

		public tk2dSprite Sprite;

		public Vector3 Velocity;

		public float Phase;

		public float TimeScale;
	}

	/// <summary>
	/// One content object with its pivots, depth and the rest position recorded after placement,
	/// which RefreshContentDelta offsets from.
	/// </summary>
	private class ContentData
	{
		public GameObject Obj;

		public Vector3 ButtonPivot;

		public Vector3 ContentPivot;

		public Vector3 LocalPosition;

		public Renderer Renderer;

		public bool IsText;

		public float PositionZ;

		/// <summary>
		/// Needs the object to have a Renderer; a TextMesh decides whether it is treated as text or
		/// as an image.
		/// </summary>
		public void Init(BigButton button)
		{
			this.Obj.transform.parent = button.transform;
			this.Obj.transform.localPosition = new Vector3(0f, 0f, this.PositionZ);
			this.IsText = (this.Obj.GetComponent<TextMesh>() != null);
			// The copy keeps saturation and alpha changes off any material other objects share,
			// and is destroyed in the button's OnDestroy.
			Material material = new Material(this.Obj.GetComponent<Renderer>().sharedMaterial);
			material.shader = ((!this.IsText) ? Shader.Find("Tequila/SaturationColorize") : Shader.Find("Tequila/SaturationColorizeText"));
			this.Obj.GetComponent<Renderer>().material = material;
			PositionHelper.AdjustElement(this.Obj, this.ContentPivot, button.gameObject, this.ButtonPivot, new Axis[]
			{
				Axis.X,
				Axis.Y
			});
			// Captured after AdjustElement so it holds the placed position, which becomes the rest
			// position for the pressed offset.
			this.LocalPosition = this.Obj.transform.localPosition;
			this.Renderer = this.Obj.GetComponent<Renderer>();
		}
	}
}
