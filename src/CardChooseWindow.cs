/*
 * Presents a modal card picker over the menu camera. The static Show entry creates the menu, then
 * ShowImpl stores the open parameters and callback and fades in a radial background circle and the
 * dark overlay. The menu framework drives four steps. Initialize builds the background and buttons
 * once. FitToResolution lays every element out as fractions of the camera view or the background
 * box. AfterTranslation fills the texts, and OnLoad loads the cards and scrolls to the start card.
 * The last two read the stored parameters. Every exit goes through Hide, which closes the menu
 * before passing the card nearest the view centre, or null, to the callback.
 */
using ST;
using System;
using System.Collections.Generic;
using UnityEngine;

public class CardChooseWindow : MenuEventCallback {
	/// <summary>
	/// Everything the window reads on load and on translation. The text fields default to empty
	/// strings, so unset ones show blank rather than null.
	/// </summary>
	public class OpenParameters {
		/// <summary>
		/// Decides in OnLoad whether OkButton or ClaimButton is visible, and which label
		/// AfterTranslation gives the claim button.
		/// </summary>
		public CardChooseWindow.ButtonMode Button;

		public List<CardData> CardList;

		/// <summary>
		/// Column passed to GetCellPosition in OnLoad; that cell is scrolled to the middle of the
		/// visible strip.
		/// </summary>
		public int InitialCardIndex;

		public int PointsCount;

		public string Title = string.Empty;

		public string TopText1 = string.Empty;

		public string TopText2 = string.Empty;

		public string BottomText = string.Empty;

		public string ZoomTitle = string.Empty;

		/// <summary>
		/// Also gates the Back event in OnUncaughtEvent. When false, the window can only be left
		/// through the OK or claim button.
		/// </summary>
		public bool ShowCloseButton = true;
	}

	/// <summary>
	/// Both modes return the centred card; they differ only in which button is shown and in the
	/// claim button label.
	/// </summary>
	public enum ButtonMode {
		Choose,
		Claim
	}

	/// <summary>
	/// Replaced in Initialize by a freshly created content box. Its bounds are the reference
	/// rectangle for almost every fraction used in FitToResolution.
	/// </summary>
	public ContentBox Background;

	public SimpleCardScrollableList CardSet;

	public BigButton OkButton;

	public RectangleButton ClaimButton;

	public SimpleCloseButton CloseButton;

	public GameObject ContentRoot;

	public GameObject HeaderRoot;

	public GameObject TopPart;

	public GameObject BottomPart;

	public TextMeshWrapper Title;

	public TextMeshWrapper TopText1;

	public TextMeshWrapper TopText2;

	public GameObject PointsCountRoot;

	public tk2dSprite PointIcon;

	public TextMeshWrapper PointsCountText;

	public TextMeshWrapper BottomText;

	public tk2dSprite HeaderLine;

	public tk2dSprite TopLine;

	public tk2dSprite BottomLine;

	public Font ButtonFont;

	/// <summary>
	/// Both masks get render queue 3000 in Initialize and are placed at the left and right edges of
	/// the card list in FitToResolution.
	/// </summary>
	public GameObject LeftDepthMask;

	public GameObject RightDepthMask;

	public GradientPlane LeftShadow;

	public GradientPlane RightShadow;

	public tk2dSprite Glow;

	/// <summary>
	/// Set only by ShowImpl and null before it. AfterTranslation, OnLoad and the event handlers all
	/// dereference it.
	/// </summary>
	private CardChooseWindow.OpenParameters parameters;

	/// <summary>
	/// Radial mesh from CreateCircle, parented to Background. It stays fully transparent until
	/// ShowAnimation tints it toward backgroundGradientColor.
	/// </summary>
	private GameObject backgroundCircle;

	private Color backgroundGradientColor = new Color(0.36f, 0.31f, 0.23f, 1f);

	/// <summary>
	/// Called once from Hide's completion callback, after the menu is closed. It may be null.
	/// </summary>
	private ActionDelegate<CardData> onCardChoosen;

	/// <summary>
	/// 81% of the camera's visible width; a 10-unit-wide view gives an 8.1-unit background.
	/// </summary>
	private float Width {
		get {
			return 0.81f * PositionHelper.GetSize(base.MenuCamera).x;
		}
	}

	private float Height {
		get {
			return 0.759f * PositionHelper.GetSize(base.MenuCamera).y;
		}
	}

	/// <summary>
	/// Fraction of the background height for the top line, taken from 0.65 and 0.69 with the 3:4
	/// and 9:16 aspect ratios as the two ends.
	/// </summary>
	private float TopLinePosition {
		get {
			return ConvertHelper.LerpBetween(0.65f, 0.69f, ConvertHelper.AspectRatio.ar3_4, ConvertHelper.AspectRatio.ar9_16);
		}
	}

	private float BottomLinePosition {
		get {
			return ConvertHelper.LerpBetween(0.26f, 0.234f, ConvertHelper.AspectRatio.ar3_4, ConvertHelper.AspectRatio.ar9_16);
		}
	}

	/// <summary>
	/// Fraction of the background width that the top and bottom lines span.
	/// </summary>
	private float LineWidth {
		get {
			return 0.95f;
		}
	}

	/// <summary>
	/// The text sizes below are written to ScreenCharacterSize of the text wrappers in
	/// FitToResolution.
	/// </summary>
	private float TextSize {
		get {
			return 2.45f;
		}
	}

	private float PointsCountTextSize {
		get {
			return 2.8f;
		}
	}

	private float TitleTextSize {
		get {
			return 2.8f;
		}
	}

	private float OkButtonSize {
		get {
			return 0.4f;
		}
	}

	/// <summary>
	/// Vertical fraction of the background where the centre of the combined icon-and-count row is
	/// placed.
	/// </summary>
	private float PointsCountPosition {
		get {
			return 0.805f;
		}
	}

	private float DistanceTextToIcon {
		get {
			return 0.024f * PositionHelper.GetSize(base.MenuCamera).x;
		}
	}

	/// <summary>
	/// Vertical offset of the two top texts from the count text. It scales with the camera width,
	/// not the height.
	/// </summary>
	private float DistanceTextToText {
		get {
			return 0.032f * PositionHelper.GetSize(base.MenuCamera).x;
		}
	}

	private float BottomTextPosition {
		get {
			return 0.167f;
		}
	}

	private float IconWidth {
		get {
			return 0.024f * PositionHelper.GetSize(base.MenuCamera).x;
		}
	}

	private float HeaderLineWidth {
		get {
			return 0.8f;
		}
	}

	private float HeaderLinePosition {
		get {
			return 0.925f;
		}
	}

	private float TitleTextPosition {
		get {
			return 0.962f;
		}
	}

	/// <summary>
	/// Uniform scale applied to the close button before it is anchored to the background corner.
	/// </summary>
	private float CloseButtonSize {
		get {
			return 0.63f;
		}
	}

	/// <summary>
	/// With a 10-unit-wide view, cards are 2.2 units wide and spaced 0.469 units apart.
	/// </summary>
	private float CardWidth {
		get {
			return 0.22f * PositionHelper.GetSize(base.MenuCamera).x;
		}
	}

	private float DistanceBetweenCards {
		get {
			return 0.0469f * PositionHelper.GetSize(base.MenuCamera).x;
		}
	}

	private float ShadowWidth {
		get {
			return 0.055f;
		}
	}

	/// <summary>
	/// Builds the runtime-only parts. The OK and claim buttons go under ContentRoot, so they move
	/// with the content once OnLoad hands ContentRoot to the background.
	/// </summary>
	public override void Initialize()
	{
		this.Background = ContentBox.Create();
		this.Background.transform.parent = base.transform;
		// CreateCircle parents the circle to Background, so the background has to be created
		// first.
		this.backgroundCircle = this.CreateCircle(0f, 360f);
		this.CloseButton = SimpleCloseButton.Create(base.transform, false);
		this.OkButton = BigButton.Create();
		this.OkButton.transform.parent = this.ContentRoot.transform;
		// Placed 0.1 units in front of the window root so it draws over the background.
		this.OkButton.transform.position = base.transform.position + new Vector3(0f, 0f, -0.1f);
		this.OkButton.AddTranslatedTextContent(this.ButtonFont, Sheet.Interface, 818, 5.5f, new Color(1f, 0.9372549f, 0.83137256f, 1f), -0.015f);
		// The chained assignment gives both masks the same render queue.
		this.LeftDepthMask.GetComponent<Renderer>().material.renderQueue = this.RightDepthMask.GetComponent<Renderer>().material.renderQueue = 3000;
		// Both masks are registered under the same cache key.
		TequilaOptimizer.Runtime.CacheMaterial("depth_mask", this.LeftDepthMask);
		TequilaOptimizer.Runtime.CacheMaterial("depth_mask", this.RightDepthMask);
		this.ClaimButton = RectangleButton.Create(this.ContentRoot.transform, ProcedurallyColoredButton.ColorSet.Green, RectangleButton.Size.L);
		this.RetrieveElements();
	}

	/// <summary>
	/// Lays out in dependency order. The background size comes first. The lines, parts and texts
	/// are placed from it, the card list from the lines, the masks from the card list, and the
	/// shadows from the masks. Moving a step earlier would make it measure positions that have not
	/// been set yet.
	/// </summary>
	public override void FitToResolution(bool firstTime)
	{
		this.Background.gameObject.SetActive(true);
		this.Background.VisualType = ContentBox.Type.Dialog;
		this.Background.SetSize(this.Width, this.Height);
		this.Background.SetOverlay(true);
		// The overlay starts fully transparent; ShowAnimation later fades its visibility in.
		this.Background.overlay.GetComponent<Renderer>().material.color = new Color(0f, 0f, 0f, 0f);
		this.Background.Recreate();
		this.CloseButton.transform.position = base.transform.position + new Vector3(0f, 0f, -0.01f);
		this.CloseButton.SetScale(this.CloseButtonSize * Vector3.one);
		// Anchors the point at 63% of the close button's compound bounds onto the background's
		// top-right corner (1, 1).
		PositionHelper.AdjustElement(this.CloseButton.gameObject, new Vector3(0.63f, 0.63f, 0f), new PositionHelper.GetSizeDelegate(PositionHelper.GetCompoundSize), new PositionHelper.GetCenterDelegate(PositionHelper.GetCompoundCenter), this.Background.gameObject, new Vector3(1f, 1f, 0f), new PositionHelper.GetSizeDelegate(PositionHelper.GetSizeFromBounds), new PositionHelper.GetCenterDelegate(PositionHelper.GetCenterFromBounds), new PositionHelper.MoveDelegate(PositionHelper.Move), new Axis[]
		{
			Axis.X,
			Axis.Y
		});
		// The circle is stretched to the background box and centred on it.
		PositionHelper.AdjustSize(this.backgroundCircle, this.Background.gameObject, new Vector3(1f, 1f, 0f), new Axis[]
		{
			Axis.X,
			Axis.Y
		});
		PositionHelper.AdjustElement(this.backgroundCircle, PositionHelper.Center, this.Background.gameObject, new Vector3(0.5f, 0.5f, 0f), new Axis[]
		{
			Axis.X,
			Axis.Y
		});
		this.OkButton.SetWidth(this.OkButtonSize);
		// The OK button's centre sits on the middle of the background's bottom edge.
		PositionHelper.AdjustElement(this.OkButton.gameObject, PositionHelper.Center, this.Background.gameObject, PositionHelper.Bottom, new Axis[]
		{
			Axis.X,
			Axis.Y
		});
		// The claim button takes the OK button's place; OnLoad shows only one of them.
		this.ClaimButton.transform.position = this.OkButton.transform.position;
		PositionHelper.AdjustSizePerserveAspect(this.TopLine.gameObject, this.Background.gameObject, Axis.X, this.LineWidth, new Axis[]
		{
			Axis.X,
			Axis.Y
		});
		PositionHelper.AdjustSizePerserveAspect(this.BottomLine.gameObject, this.Background.gameObject, Axis.X, this.LineWidth, new Axis[]
		{
			Axis.X,
			Axis.Y
		});
		// GetAdjustElement returns an offset rather than moving the line. Adding it to TopPart
		// moves the line together with everything else under that part.
		Vector3 topOffset = PositionHelper.GetAdjustElement(this.TopLine.gameObject, PositionHelper.Center, this.Background.gameObject, new Vector3(0.5f, this.TopLinePosition, 0f), new Axis[]
		{
			Axis.X,
			Axis.Y
		});
		this.TopPart.transform.position += topOffset;
		Vector3 bottomOffset = PositionHelper.GetAdjustElement(this.BottomLine.gameObject, PositionHelper.Center, this.Background.gameObject, new Vector3(0.5f, this.BottomLinePosition, 0f), new Axis[]
		{
			Axis.X,
			Axis.Y
		});
		this.BottomPart.transform.position += bottomOffset;
		this.TopText1.ScreenCharacterSize = this.TextSize;
		this.TopText2.ScreenCharacterSize = this.TextSize;
		this.PointsCountText.ScreenCharacterSize = this.PointsCountTextSize;
		this.BottomText.ScreenCharacterSize = this.TextSize;
		this.Title.ScreenCharacterSize = this.TitleTextSize;
		PositionHelper.AdjustWidth(this.PointIcon.gameObject, this.IconWidth);
		// The count text starts to the right of the icon and is then centred vertically on it.
		this.PointsCountText.transform.position = this.PointIcon.transform.position + this.DistanceTextToIcon * PositionHelper.Right;
		PositionHelper.AdjustElement(this.PointsCountText.gameObject, PositionHelper.Center, this.PointIcon.gameObject, new Vector3(0.5f, 0.5f, 0f), new Axis[]
		{
			Axis.Y
		});
		// The icon and text are centred as one compound block, so the row stays centred whatever
		// the text width.
		PositionHelper.AdjustElement(this.PointsCountRoot, PositionHelper.Center, new PositionHelper.GetSizeDelegate(PositionHelper.GetCompoundSize), new PositionHelper.GetCenterDelegate(PositionHelper.GetCompoundCenter), this.Background.gameObject, new Vector3(0.5f, this.PointsCountPosition, 0f), new PositionHelper.GetSizeDelegate(PositionHelper.GetSizeFromBounds), new PositionHelper.GetCenterDelegate(PositionHelper.GetCenterFromBounds), new PositionHelper.MoveDelegate(PositionHelper.Move), new Axis[]
		{
			Axis.X,
			Axis.Y
		});
		// The first top text sits above the count text and the second below it. Each is then
		// recentred on the background along a single axis.
		this.TopText1.transform.position = this.PointsCountText.transform.position + this.DistanceTextToText * Vector3.up;
		PositionHelper.AdjustElement(this.TopText1.gameObject, PositionHelper.Center, this.Background.gameObject, PositionHelper.Center, new Axis[1]);
		this.TopText2.transform.position = this.PointsCountText.transform.position + this.DistanceTextToText * Vector3.down;
		PositionHelper.AdjustElement(this.TopText2.gameObject, PositionHelper.Center, this.Background.gameObject, PositionHelper.Center, new Axis[1]);
		PositionHelper.AdjustElement(this.BottomText.gameObject, PositionHelper.Center, this.Background.gameObject, new Vector3(0.5f, this.BottomTextPosition, 0f), new Axis[]
		{
			Axis.X,
			Axis.Y
		});
		PositionHelper.AdjustSizePerserveAspect(this.HeaderLine.gameObject, this.Background.gameObject, Axis.X, this.HeaderLineWidth, new Axis[]
		{
			Axis.X,
			Axis.Y
		});
		PositionHelper.AdjustElement(this.HeaderLine.gameObject, PositionHelper.Center, this.Background.gameObject, new Vector3(0.5f, this.HeaderLinePosition, 0f), new Axis[]
		{
			Axis.X,
			Axis.Y
		});
		PositionHelper.AdjustElement(this.Title.gameObject, PositionHelper.Center, this.Background.gameObject, new Vector3(0.5f, this.TitleTextPosition, 0f), new Axis[]
		{
			Axis.X,
			Axis.Y
		});
		// The visible strip spans the full background width and the vertical gap between the two
		// lines. The touchbox is fitted first because the next two alignments measure it.
		this.CardSet.VisiblePartWidth = PositionHelper.GetSize(this.Background.gameObject).x;
		this.CardSet.VisiblePartHeight = Mathf.Abs(this.TopLine.transform.position.y - this.BottomLine.transform.position.y);
		this.CardSet.FitTouchboxToVisiblePart();
		// Left edge to the background's left edge, then top edge onto the top line's centre.
		PositionHelper.AdjustElement(this.CardSet.gameObject, PositionHelper.Left, new PositionHelper.GetSizeDelegate(PositionHelper.GetSizeFromTouchbox), new PositionHelper.GetCenterDelegate(PositionHelper.GetCenterFromTouchbox), this.Background.gameObject, PositionHelper.Left, new PositionHelper.GetSizeDelegate(PositionHelper.GetSizeFromBounds), new PositionHelper.GetCenterDelegate(PositionHelper.GetCenterFromBounds), new PositionHelper.MoveDelegate(PositionHelper.Move), new Axis[1]);
		PositionHelper.AdjustElement(this.CardSet.gameObject, PositionHelper.Top, new PositionHelper.GetSizeDelegate(PositionHelper.GetSizeFromTouchbox), new PositionHelper.GetCenterDelegate(PositionHelper.GetCenterFromTouchbox), this.TopLine.gameObject, PositionHelper.Center, new PositionHelper.GetSizeDelegate(PositionHelper.GetSizeFromBounds), new PositionHelper.GetCenterDelegate(PositionHelper.GetCenterFromBounds), new PositionHelper.MoveDelegate(PositionHelper.Move), new Axis[]
		{
			Axis.Y
		});
		this.CardSet.CardWidth = this.CardWidth;
		this.CardSet.DistanceBetweenCards = this.DistanceBetweenCards;
		this.CardSet.SliderPosition = -0.9f;
		this.CardSet.AnchorEnabled = true;
		// Anchor at the middle of the visible strip. OnLoad scrolls the start card to this point,
		// and GetChoosenCard reads the cell there.
		this.CardSet.AnchorPosition = 0.5f * this.CardSet.VisiblePartWidth;
		this.LeftDepthMask.transform.localPosition = new Vector3(0f, 0f, -0.39f);
		// Each mask is 30% of the camera width and as tall as the list touchbox. Its inner edge
		// sits 1% in from the touchbox's left edge, or 99% for the right mask.
		PositionHelper.AdjustSize(this.LeftDepthMask, this.MenuCamera, new Vector3(0.3f, 0f, 0f), new Axis[1]);
		PositionHelper.AdjustSize(this.LeftDepthMask, new PositionHelper.GetSizeDelegate(PositionHelper.GetSizeFromBounds), this.CardSet.gameObject, new PositionHelper.GetSizeDelegate(PositionHelper.GetSizeFromTouchbox), Vector3.one, new PositionHelper.ResizeDelegate(PositionHelper.Resize), new Axis[]
		{
			Axis.Y
		});
		PositionHelper.AdjustElement(this.LeftDepthMask, PositionHelper.Right, new PositionHelper.GetSizeDelegate(PositionHelper.GetSizeFromBounds), new PositionHelper.GetCenterDelegate(PositionHelper.GetCenterFromBounds), this.CardSet.gameObject, new Vector3(0.01f, 0.5f, 0f), new PositionHelper.GetSizeDelegate(PositionHelper.GetSizeFromTouchbox), new PositionHelper.GetCenterDelegate(PositionHelper.GetCenterFromTouchbox), new PositionHelper.MoveDelegate(PositionHelper.Move), new Axis[]
		{
			Axis.X,
			Axis.Y
		});
		this.RightDepthMask.transform.localPosition = new Vector3(0f, 0f, -0.39f);
		PositionHelper.AdjustSize(this.RightDepthMask, this.MenuCamera, new Vector3(0.3f, 0f, 0f), new Axis[1]);
		PositionHelper.AdjustSize(this.RightDepthMask, new PositionHelper.GetSizeDelegate(PositionHelper.GetSizeFromBounds), this.CardSet.gameObject, new PositionHelper.GetSizeDelegate(PositionHelper.GetSizeFromTouchbox), Vector3.one, new PositionHelper.ResizeDelegate(PositionHelper.Resize), new Axis[]
		{
			Axis.Y
		});
		PositionHelper.AdjustElement(this.RightDepthMask, PositionHelper.Left, new PositionHelper.GetSizeDelegate(PositionHelper.GetSizeFromBounds), new PositionHelper.GetCenterDelegate(PositionHelper.GetCenterFromBounds), this.CardSet.gameObject, new Vector3(0.99f, 0.5f, 0f), new PositionHelper.GetSizeDelegate(PositionHelper.GetSizeFromTouchbox), new PositionHelper.GetCenterDelegate(PositionHelper.GetCenterFromTouchbox), new PositionHelper.MoveDelegate(PositionHelper.Move), new Axis[]
		{
			Axis.X,
			Axis.Y
		});
		// Each shadow matches its mask's height and takes 5.5% of the camera width. It sits at z
		// -0.48, in front of the masks at -0.39, and is attached to the mask edge that faces the
		// cards.
		PositionHelper.AdjustSize(this.LeftShadow.gameObject, this.LeftDepthMask, Vector3.one, new Axis[]
		{
			Axis.Y
		});
		PositionHelper.AdjustSize(this.LeftShadow.gameObject, this.MenuCamera, 0.055f * Vector3.one, new Axis[1]);
		this.LeftShadow.transform.localPosition = new Vector3(0f, 0f, -0.48f);
		PositionHelper.AdjustElement(this.LeftShadow.gameObject, PositionHelper.Left, this.LeftDepthMask, PositionHelper.Right, new Axis[]
		{
			Axis.X,
			Axis.Y
		});
		PositionHelper.AdjustSize(this.RightShadow.gameObject, this.RightDepthMask, Vector3.one, new Axis[]
		{
			Axis.Y
		});
		PositionHelper.AdjustSize(this.RightShadow.gameObject, this.MenuCamera, 0.055f * Vector3.one, new Axis[1]);
		this.RightShadow.transform.localPosition = new Vector3(0f, 0f, -0.48f);
		PositionHelper.AdjustElement(this.RightShadow.gameObject, PositionHelper.Right, this.RightDepthMask, PositionHelper.Left, new Axis[]
		{
			Axis.X,
			Axis.Y
		});
		this.Glow.transform.localPosition = new Vector3(0f, 0f, -0.05f);
		// The glow spans exactly from the bottom line to the top line, with its bottom on the
		// bottom line.
		PositionHelper.AdjustHeight(this.Glow.gameObject, this.TopLine.transform.position.y - this.BottomLine.transform.position.y);
		PositionHelper.AdjustElement(this.Glow.gameObject, PositionHelper.Bottom, this.BottomLine.gameObject, PositionHelper.Center, new Axis[]
		{
			Axis.X,
			Axis.Y
		});
		// The overlay is pushed one unit behind the window and activated.
		this.Background.SetOverlay(true);
		this.Background.overlay.SetActive(true);
		this.Background.overlay.transform.localPosition = new Vector3(0f, 0f, 1f);
	}

	/// <summary>
	/// Copies the stored texts into the wrappers. It runs per language, so it rewraps the texts and
	/// recentres the points row, whose width changes with the formatted number.
	/// </summary>
	public override void AfterTranslation(Language language, bool firstTime)
	{
		this.TopText1.Text = this.parameters.TopText1;
		this.TopText2.Text = this.parameters.TopText2;
		this.TopText2.Aligment = TextAlignment.Center;
		// Wrapped to 80% of the background width; the same limit is used for the bottom text.
		TextHelper.WrapLines(this.TopText2.GetComponent<TextMesh>(), PositionHelper.GetSize(this.Background.gameObject).x * 0.8f, 0, 0f);
		// The digit-group separator is the first character of a localized text entry.
		this.PointsCountText.Text = TextHelper.ValueTo3GroupedString(this.parameters.PointsCount, (char)LanguageManager.Instance.Text[Sheet.Command, 101][0]);
		PositionHelper.AdjustElement(this.PointsCountRoot, PositionHelper.Center, new PositionHelper.GetSizeDelegate(PositionHelper.GetCompoundSize), new PositionHelper.GetCenterDelegate(PositionHelper.GetCompoundCenter), this.Background.gameObject, new Vector3(0.5f, this.PointsCountPosition, 0f), new PositionHelper.GetSizeDelegate(PositionHelper.GetSizeFromBounds), new PositionHelper.GetCenterDelegate(PositionHelper.GetCenterFromBounds), new PositionHelper.MoveDelegate(PositionHelper.Move), new Axis[]
		{
			Axis.X,
			Axis.Y
		});
		this.BottomText.Text = this.parameters.BottomText;
		TextHelper.WrapLines(this.BottomText.GetComponent<TextMesh>(), PositionHelper.GetSize(this.Background.gameObject).x * 0.8f, 0, 0f);
		this.Title.Text = this.parameters.Title;
		// Claim mode takes entry 816 and Choose takes 817.
		this.ClaimButton.SetText(LanguageManager.Instance.Text[Sheet.Interface, (this.parameters.Button == CardChooseWindow.ButtonMode.Claim) ? 816 : 817]);
		this.CardSet.ZoomTitle = this.parameters.ZoomTitle;
	}

	/// <summary>
	/// Attaches the content, places the window 0.5 units beyond the near clip plane and registers
	/// it with the camera. It then loads the cards and scrolls to the start card.
	/// </summary>
	public override void OnLoad()
	{
		this.Background.SetContent(this.ContentRoot, Vector3.zero, null, false, null, false);
		base.transform.position = base.MenuCamera.transform.position + (base.MenuCamera.nearClipPlane + 0.5f) * Vector3.forward;
		base.EmplaceCurrentMenuToCamera();
		this.CardSet.SetContent(this.parameters.CardList);
		// Only the slider's z is reset to 0; x and y are kept.
		this.CardSet.Slider.transform.localPosition = this.CardSet.Slider.transform.localPosition.getWithZ(0f);
		this.CloseButton.gameObject.SetActive(this.parameters.ShowCloseButton);
		this.OkButton.gameObject.SetActive(this.parameters.Button == CardChooseWindow.ButtonMode.Choose);
		this.ClaimButton.gameObject.SetActive(this.parameters.Button == CardChooseWindow.ButtonMode.Claim);
		// Subtracting half the visible width brings the chosen cell to the anchor in the middle. A
		// cell at x = 7.5 with a 8.1-unit strip gives a scroll position of 3.45. Zeroing y keeps
		// the scroll horizontal.
		Vector3 scrollPosition = this.CardSet.GetCellPosition(this.parameters.InitialCardIndex, 0) - new Vector2(0.5f * this.CardSet.VisiblePartWidth, 0f);
		scrollPosition.y = 0f;
		this.CardSet.Position = scrollPosition;
	}

	/// <summary>
	/// Back acts like the close button, and only when that button is allowed. The callback then
	/// receives null.
	/// </summary>
	public override void OnUncaughtEvent(MenuEvent evt)
	{
		if (evt.Type == MenuEventType.Back && this.parameters.ShowCloseButton)
		{
			this.Hide(null);
		}
	}

	/// <summary>
	/// The card list hears of its cards' taps (it zooms them). OK and Claim both hand back the centred card, while
	/// Close hands back null. All three react only to special value 2.
	/// </summary>
	public override void OnMenuEvent(MenuElement element, MenuEvent evt)
	{
		this.CardSet.OnMenuEvent(element, evt);
		if (element == this.OkButton && evt.Type == MenuEventType.Special && evt.SpecialValue == 2)
		{
			this.Hide(this.GetChoosenCard());
		}
		if (element == this.ClaimButton && evt.Type == MenuEventType.Special && evt.SpecialValue == 2)
		{
			this.Hide(this.GetChoosenCard());
		}
		if (element == this.CloseButton && evt.Type == MenuEventType.Special && evt.SpecialValue == 2)
		{
			this.Hide(null);
		}
	}

	public static void Show(CardChooseWindow.OpenParameters parameters, ActionDelegate<CardData> onCardChoosen)
	{
		MainMenuManager.Instance.CreateDynamicMenu("CardChooseWindow");
		CardChooseWindow cardChooseWindow = MainMenuManager.Instance.Menus["CardChooseWindow"].EventCallback as CardChooseWindow;
		cardChooseWindow.ShowImpl(parameters, onCardChoosen);
	}

	/// <summary>
	/// Only Choose mode gets a close button, so in Claim mode a card must be taken. The bottom text
	/// also depends on the mode. allCards is read with ToArray, so it cannot be null.
	/// </summary>
	public static void ShowForDailyTask(List<CardData> allCards, CardChooseWindow.ButtonMode buttonMode, int initialCardIndex, int pointsCount, ActionDelegate<CardData> onCardChoosen)
	{
		CardChooseWindow.OpenParameters parameters = new CardChooseWindow.OpenParameters
		{
			CardList = allCards,
			InitialCardIndex = initialCardIndex,
			Button = buttonMode,
			PointsCount = pointsCount,
			ShowCloseButton = (buttonMode == CardChooseWindow.ButtonMode.Choose),
			TopText1 = LanguageManager.Instance.Text[Sheet.Interface, 813],
			TopText2 = LanguageManager.Instance.Text[Sheet.Interface, 878],
			BottomText = LanguageManager.Instance.Text[Sheet.Interface, (buttonMode == CardChooseWindow.ButtonMode.Claim) ? 815 : 814],
			Title = LanguageManager.Instance.Text[Sheet.Interface, 819],
			ZoomTitle = LanguageManager.Instance.Text[Sheet.Interface, 820]
		};
		// The window opens only once the card images are cached, from the caching helper's
		// completion callback.
		CacheImageHelper.CardsToCachedMaterials(allCards.ToArray(), delegate
		{
			CardChooseWindow.Show(parameters, onCardChoosen);
		});
	}

	/// <summary>
	/// Stores the parameters before the menu is marked active and animated, so later lifecycle
	/// steps find them set.
	/// </summary>
	private void ShowImpl(CardChooseWindow.OpenParameters parameters, ActionDelegate<CardData> onCardChoosen)
	{
		this.parameters = parameters;
		this.onCardChoosen = onCardChoosen;
		MainManager.AddActiveMenu(base.name);
		this.ShowAnimation();
	}

	/// <summary>
	/// Starts two timed transforms owned by this window. The circle is tinted toward
	/// backgroundGradientColor, and the overlay gets a recursive visibility transform with 0, 0.9
	/// and 0.3 as its values.
	/// </summary>
	private void ShowAnimation()
	{
		ITransform transform = new ToolkitColorTransform(this.backgroundGradientColor, 0.5f, false);
		TransformManager.Instance.AddTransform(this.backgroundCircle, 0.3f, null, base.gameObject, new ITransform[]
		{
			transform
		});
		ITransform transform2 = new ST.RecursiveVisibilityTransform(0f, 0.9f, 0.3f, false, false);
		TransformManager.Instance.AddTransform(this.Background.overlay, 0.3f, null, base.gameObject, new ITransform[]
		{
			transform2
		});
	}

	/// <summary>
	/// A loading indicator covers the background's hide animation. The completion callback closes
	/// the menu, hides the loader, and only then hands the captured card to the callback.
	/// </summary>
	private void Hide(CardData choosenCard)
	{
		Loading.Instance.Show(this, Loading.LoadingSource.menu, null);
		this.Background.Hide(delegate
		{
			MainManager.CloseMenu(this.name);
			Loading.Instance.Hide(this);
			if (this.onCardChoosen != null)
			{
				this.onCardChoosen(choosenCard);
			}
		});
	}

	/// <summary>
	/// Finds the cell nearest the centre of the list touchbox and uses only its column as the index
	/// into CardList. The row and exactness results are ignored.
	/// </summary>
	private CardData GetChoosenCard()
	{
		int column;
		int row;
		bool exact;
		this.CardSet.GetNearestCell(PositionHelper.GetPosition(this.CardSet.gameObject, new PositionHelper.GetSizeDelegate(PositionHelper.GetSizeFromTouchbox), new PositionHelper.GetCenterDelegate(PositionHelper.GetCenterFromTouchbox), PositionHelper.Center), out column, out row, out exact);
		return this.parameters.CardList[column];
	}

	/// <summary>
	/// Colours the shared mesh with the first vertex white at 0.7 alpha and every other vertex
	/// fully transparent. The whole object is then set to transparent black, so it stays invisible
	/// until ShowAnimation tints it.
	/// </summary>
	private GameObject CreateCircle(float minAngle, float maxAngle)
	{
		GameObject gameObject = PrimitiveCreator.CreateCircle(minAngle, maxAngle);
		Mesh sharedMesh = gameObject.GetComponent<MeshFilter>().sharedMesh;
		Color[] colors = new Color[sharedMesh.vertices.Length];
		colors[0] = new Color(1f, 1f, 1f, 0.7f);
		for (int i = 1; i < colors.Length; i++)
		{
			colors[i] = new Color(1f, 1f, 1f, 0f);
		}
		sharedMesh.colors = colors;
		gameObject.transform.parent = this.Background.transform;
		gameObject.transform.localPosition = new Vector3(0f, 0f, -0.1f);
		gameObject.SetColor(new Color(0f, 0f, 0f, 0f));
		gameObject.layer = LayerMask.NameToLayer("Menu");
		return gameObject;
	}
}
