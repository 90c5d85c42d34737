/*
 * Builds and runs a modal popup that frames a daily-quest carousel in a dialog ContentBox, with a
 * radial shading circle, side gradients, depth masks, a close button and a big go button. Awake
 * builds the box, circle and button once. OnLoad then creates the carousel, hides everything and
 * calls FitToResolution, which sizes and places each element against the menu camera and the box.
 * Show fades the parts in and registers the menu, and Close fades the box out before closing the
 * menu. SetTexts wraps and places texts by the box width, so it needs FitToResolution to have
 * sized the box first.
 */
using System;
using ST;
using UnityEngine;

public class DailyTaskWindow : MenuEventCallback {

	/// <summary>
	/// Created in OnLoad rather than Awake, so FitToResolution and OnMenuEvent need OnLoad to have
	/// run first.
	/// </summary>
	private DailyTaskScroll TaskScroll;

	[SerializeField]
	private GameObject TaskScrollPrefab;
    [SerializeField]
    private GameObject LeftGradient;
    [SerializeField]
    private GameObject RightGradient;
    [SerializeField]
    private GameObject LeftDepthMask;
    [SerializeField]
    private GameObject RightDepthMask;

    /// <summary>
    /// Dialog frame made in Awake. The size FitToResolution gives it is the reference for the
    /// circle, gradients, masks, go button and text wrapping.
    /// </summary>
    private ContentBox box;

    /// <summary>
    /// Shading mesh from CreateCircle, parented under BoxContent and stretched to the box in
    /// FitToResolution.
    /// </summary>
    private GameObject Circle;

    [SerializeField]
	private GameObject BoxContent;
	[SerializeField]
	private GameObject HeaderOrnament;
	[SerializeField]
    private TextMeshWrapper HeaderText;
    [SerializeField]
    private TextMeshWrapper TitleText;
    [SerializeField]
    private TextMeshWrapper InfoText;
    [SerializeField]
    private TextMeshWrapper NewBadgeText;

    [SerializeField]
    private GameObject TitleNewBadge;

    private BigButton GoButton;
    [SerializeField]
    private GameObject CloseButton;
    
    [SerializeField]
    private Font BigButtonFont;

    /// <summary>
    /// Local position of the carousel inside BoxContent. Its z is reused for the depth masks and
    /// gradients so they sit at the carousel's depth.
    /// </summary>
    private Vector3 CarouselPosition {
        get {
            return new Vector3(0f, 0.1f, -0.5f);
        }
    }

    /// <summary>
    /// Scale of the carousel, set once its cells are made (each cell keeps its world size when the pool parents it):
    /// its cells, 0.85 by 1.15, fill the space between the title and the info text.
    /// </summary>
    private float CarouselScale {
        get {
            return 2f;
        }
    }
    

    /// <summary>
    /// Anchor point on the menu camera view where the close button's center is placed.
    /// </summary>
    private Vector3 CloseButtonPosition {
        get {
            return new Vector3(0.06f, 0.96f, 1f);
        }
    }

    /// <summary>
    /// Recomputed on every read, so the window follows the current camera: 80% of its width here
    /// and 63% of its height below.
    /// </summary>
    private float WindowWidth {
        get {
            return 0.8f * PositionHelper.GetSize(MenuCamera).x;
        }
    }
    private float WindowHeight {
        get {
            return 0.63f * PositionHelper.GetSize(MenuCamera).y;
        }
    }

    /// <summary>
    /// Fraction of the camera width used for the go button, blended by aspect ratio from 0.18 at
    /// 3:4 to 0.15 at 9:16.
    /// </summary>
    private float GoButtonSize {
        get {
            return ConvertHelper.LerpBetween(0.18f, 0.15f, ConvertHelper.AspectRatio.ar3_4, ConvertHelper.AspectRatio.ar9_16);
        }
    }

    private Vector3 HeaderTextPosition {
        get {
            return new Vector3(0.5f, 0.6f, -0.05f);
        }
    }
    private Vector3 TitleTextPosition {
        get {
            return new Vector3(0.55f, 0.82f, -0.05f);
        }
    }
    private Vector3 InfoTextPosition {
        get {
            return new Vector3(0.5f, 0.23f, -0.05f);
        }
    }

    private float HeaderTextSize {
        get {
            return 3f;
        }
    }
    private float TitleTextSize {
        get {
            return 4f;
        }
    }
    private float BodyTextSize {
        get {
            return 2f;
        }
    }
    private float NewBadgeTextSize {
        get {
            return 2.4f;
        }
    }

    /// <summary>
    /// True builds the full carousel aimed at quest 1. False passes the easy-only flag to
    /// CreateCarousel and aims at quest 0. It is read in OnLoad, so it only counts if Show sets it
    /// before OnLoad runs.
    /// </summary>
    private bool showAll = true;

    /// <summary>
    /// Loads the prefab from the TavernMenu asset set and returns the instance's component. For an
    /// active prefab, Unity runs Awake inside Instantiate, so the box and go button already exist
    /// when this returns.
    /// </summary>
    public static DailyTaskWindow Create() {
		GameObject replicateObj = DynamicAssetsManager.Instance.Assets["TavernMenu"].Load<GameObject>("DailyTaskWindow");
		GameObject instanceObj = GameObject.Instantiate(replicateObj) as GameObject;
		DailyTaskWindow instanceComp = instanceObj.GetComponent<DailyTaskWindow>();
		return instanceComp;
	}
	
	public void Awake() {
        box = ContentBox.Create();
        box.transform.parent = this.transform;
        box.transform.localPosition = Vector3.zero;

        // The overlay starts on. Show later detaches it and fades it to the overlay color.
        box.SetOverlay(true);

        box.Animated = false;

        box.VisualType = ContentBox.Type.Dialog;
        box.Bottom = ContentBox.BottomMode.Full;
        box.BottomRightOrnament = ContentBox.OrnamentMode.On;
        box.LeftOrnament = ContentBox.OrnamentMode.On;
        box.RightOrnament = ContentBox.OrnamentMode.On;
        box.TopOrnament = ContentBox.OrnamentModeSpecial.Off;
        box.BottomOrnament = ContentBox.OrnamentModeSpecial.On;
        box.TopLeftOrnament = ContentBox.OrnamentMode.On;
        box.Rosette = ContentBox.RosetteMode.None;
        // A full 0 to 360 degree circle.
        Circle = CreateCircle(0f, 360f);
        Circle.transform.parent = BoxContent.transform;

        GoButton = BigButton.Create();
        GoButton.name = "GoButton";
        GoButton.transform.parent = this.transform;
        GoButton.LeftDecorations = BigButton.DecorationMode.None;
        GoButton.RightDecorations = BigButton.DecorationMode.None;
        GoButton.AddTranslatedTextContent(BigButtonFont, Sheet.Interface, 0, 5f, new Color(1f, 0.9372549f, 0.84705883f, 1f), -0.015f);

        // Render queue 3000 is Unity's transparent queue, so the masks draw in the transparent
        // pass along with the carousel.
        LeftDepthMask.GetComponent<Renderer>().material.renderQueue = 3000;
        RightDepthMask.GetComponent<Renderer>().material.renderQueue = 3000;
    }
	
	public override void OnLoad() {
		TaskScroll = GameObject.Instantiate(TaskScrollPrefab).GetComponent<DailyTaskScroll>();
        TaskScroll.transform.parent = BoxContent.transform;
		TaskScroll.CreateCarousel(false, !showAll);
		TaskScroll.TargetToQuest(showAll ? 1 : 0);

		// Shown before any fade is set up; the next step hides everything at once.
		box.Show();

		// Sets every renderer to zero visibility, so Show's fade from 0 to 1 starts from nothing
		// and the window never flashes at full opacity.
		GameObjectHelper.SetVisibilityRecursively(this.gameObject, 0f);

		FitToResolution();
		// The texts wrap and stand by the box, which is sized only now (AfterTranslation ran before).
		SetTexts();
    }

    /// <summary>
    /// Runs on every language change, not just the first. SetTexts also redoes the layout, because
    /// new strings change the wrapped lines and text widths.
    /// </summary>
    public override void AfterTranslation(Language language, bool firstTime) {
        SetTexts();
    }

    /// <summary>
    /// Order matters here. The box must be sized before anything is measured against
    /// box.gameObject. The carousel's local z must be set before the gradients copy it.
    /// </summary>
    public void FitToResolution() {
        PositionHelper.AdjustElement(gameObject, PositionHelper.Center, MainMenuManager.Instance.MenuCamera, PositionHelper.Center, Axis.X, Axis.Y);
        // Puts the window 1.5 units past the camera's z.
        transform.position = transform.position.getWithZ(MainMenuManager.Instance.MenuCamera.transform.position.z + 1.5f);

        box.SetSize(WindowWidth, WindowHeight);

        PositionHelper.AdjustSize(Circle, box.gameObject, Vector3.one, Axis.X, Axis.Y);
        PositionHelper.AdjustElement(Circle, PositionHelper.Center, box.gameObject, PositionHelper.Center, Axis.X, Axis.Y);

        // The header ornament's width is 1.03 of the box width (0.90 - 0.05 + 0.18), keeping its
        // aspect.
        PositionHelper.AdjustSizePerserveAspect(HeaderOrnament, box.gameObject, Axis.X, .90f -.05f+.18f, Axis.X, Axis.Y);

        box.SetHeader(HeaderOrnament, new Vector3(0f, -.045f, 0f), null, null, false);
        box.SetContent(BoxContent, Vector3.zero, null, false, null, false);

        TaskScroll.transform.localPosition = CarouselPosition;
        TaskScroll.transform.localScale = new Vector3(CarouselScale, CarouselScale, 1f);

        PositionHelper.AdjustElement(CloseButton, PositionHelper.Center, MenuCamera, CloseButtonPosition, Axis.X, Axis.Y);

        PositionHelper.AdjustSizePerserveAspect(GoButton.gameObject, MenuCamera, Axis.X, GoButtonSize, Axis.X, Axis.Y);
        PositionHelper.AdjustElement(GoButton.gameObject, PositionHelper.Center, box.gameObject, PositionHelper.Bottom, Axis.X, Axis.Y);
        // Sets the go button's local depth to -0.1, apart from the box's depth of 0.
        GoButton.transform.localPosition = GoButton.transform.localPosition.getWithZ(-0.1f);

        PositionHelper.AdjustSize(LeftDepthMask, MenuCamera, Vector3.one, Axis.X, Axis.Y);
        // The left mask's right edge sits at x 0.005 of the box, so the mask covers the area left
        // of the box. The right mask mirrors this with its left edge at 0.995.
        PositionHelper.AdjustElement(LeftDepthMask, PositionHelper.Right, box.gameObject, new Vector3(0.005f, 0.5f, 0f), Axis.X, Axis.Y);
        
        // The size was adjusted only in X and Y, so the z scale is reset to 1 and the depth is
        // matched to the carousel.
        LeftDepthMask.transform.localScale = LeftDepthMask.transform.localScale.getWithZ(1f);
        LeftDepthMask.transform.localPosition = LeftDepthMask.transform.localPosition.getWithZ(CarouselPosition.z);

        PositionHelper.AdjustSize(RightDepthMask, MenuCamera, Vector3.one, Axis.X, Axis.Y);
        PositionHelper.AdjustElement(RightDepthMask, PositionHelper.Left, box.gameObject, new Vector3(0.995f, 0.5f, 0f), Axis.X, Axis.Y);
        RightDepthMask.transform.localScale = RightDepthMask.transform.localScale.getWithZ(1f);
        RightDepthMask.transform.localPosition = RightDepthMask.transform.localPosition.getWithZ(CarouselPosition.z);

        // Each gradient is 80% of the box height, placed just inside its box edge at 0.002 or
        // 0.998, at the carousel's depth.
        PositionHelper.AdjustSize(LeftGradient, box.gameObject, Vector3.one * 0.8f, Axis.Y);
        PositionHelper.AdjustElement(LeftGradient, PositionHelper.Left, box.gameObject, new Vector3(0.002f, 0.5f, 0f), Axis.X, Axis.Y);
        LeftGradient.transform.localPosition = LeftGradient.transform.localPosition.getWithZ(TaskScroll.transform.localPosition.z);

        PositionHelper.AdjustSize(RightGradient, box.gameObject, Vector3.one * 0.8f, Axis.Y);
        PositionHelper.AdjustElement(RightGradient, PositionHelper.Right, box.gameObject, new Vector3(0.998f, 0.5f, 0f), Axis.X, Axis.Y);
        RightGradient.transform.localPosition = RightGradient.transform.localPosition.getWithZ(TaskScroll.transform.localPosition.z);
    }

    public override void OnUncaughtEvent(MenuEvent evt) {
        if (evt.Type == MenuEventType.Back) {
            Close();
        }
    }

	/// <summary>
	/// Every event goes to the carousel first. After that, a Special event with value 2 on the
	/// close button closes the window. The same event on the go button posts the
	/// TAVERN_DAILY_QUESTS_GO_TO event, closes the window and enters the tavern's QuestMenu submenu,
	/// which closes the city under it.
	/// </summary>
	public override void OnMenuEvent(MenuElement element, MenuEvent evt) {
		TaskScroll.OnMenuEvent(element, evt);

		if (CloseButton == element.gameObject && evt.Type == MenuEventType.Special && evt.SpecialValue == 2) {
            Close();
        } else if (element == GoButton && evt.Type == MenuEventType.Special && evt.SpecialValue == 2) {
            SwrveEventsDictionary.TAVERN_DAILY_QUESTS_GO_TO.post();
            MainMenuManager.Instance.CloseMenu(name);
            CardMenuHelper.Tavern.GetSubmenu("QuestMenu", false).Enter();
        }
	}

    public void Show(bool onlyEasy = false) {
        // Unparented while it fades, so the box's recursive visibility fade does not reach it. It
        // is reattached at local z 0.1 once its color transition finishes.
        box.overlay.transform.parent = null;
        GameObjectHelper.SetVisibility(box.overlay, 0f);

        showAll = !onlyEasy;


        // The buttons and box fade from 0 to 1 over 0.35, while the overlay goes linearly to
        // overlayColor over 0.2.
        TransformManager.Instance.AddTransform(GoButton.gameObject, new ST.RecursiveVisibilityTransform(0f, 1f, 0.35f, true));
			TransformManager.Instance.AddTransform(CloseButton, new ST.RecursiveVisibilityTransform(0f, 1f, 0.35f, true));
			TransformManager.Instance.AddTransform(box.gameObject, new ST.RecursiveVisibilityTransform(0f, 1f, 0.35f, false));
			TransformManager.Instance.AddTransform(box.overlay.gameObject, delegate(int id, GameObject obj, ITransform transform, TransformEventType t) {
				if(t == TransformEventType.OnListFinished) {
                    box.overlay.transform.parent = box.transform;
                    box.overlay.transform.localPosition = new Vector3(0f, 0f, 0.1f);
				}
			}, new ST.LinearColorTransformParam(box.overlayColor, 0.2f, true, (float t) => { return t; }));


		// Registers this menu with the manager and makes it the active one, so it begins receiving
		// events.
		MainMenuManager.Instance.AddMenu(this.GetComponent<TouchMenuManager>());
		MainMenuManager.Instance.AddActiveMenu(this.name);
    }

    /// <summary>
    /// Fades the box out first. The menu closes only in box.Hide's callback, after both animations
    /// end.
    /// </summary>
    public void Close() {
		TransformManager.Instance.AddTransform(box.gameObject, delegate(int id, GameObject obj, ITransform transform, TransformEventType t) {
			if(t == TransformEventType.OnListFinished) {
				box.Hide(delegate() {
					MainMenuManager.Instance.CloseMenu(this.name);
				});
			}
		}, new ST.RecursiveVisibilityTransform(0f, 0.2f, true));
	}

    /// <summary>
    /// Sizes, colors and strings are set before wrapping, and wrapping before positioning, because
    /// placement depends on the final text extents.
    /// </summary>
    private void SetTexts() {
        HeaderText.ScreenCharacterSize = HeaderTextSize;
        TitleText.ScreenCharacterSize = TitleTextSize;
        InfoText.ScreenCharacterSize = BodyTextSize;
        NewBadgeText.ScreenCharacterSize = NewBadgeTextSize;

        HeaderText.DefinedColor = TextMeshWrapper.ColorTable.Brown;
        TitleText.DefinedColor = TextMeshWrapper.ColorTable.Light;
        InfoText.DefinedColor = TextMeshWrapper.ColorTable.Light;
        NewBadgeText.DefinedColor = TextMeshWrapper.ColorTable.Light;

        HeaderText.Text = LanguageManager.Instance.Text[Sheet.Interface, 776];
        TitleText.Text = LanguageManager.Instance.Text[Sheet.Interface, 777];
        // The info line uses one of two strings, chosen by whether the special daily reward is
        // already claimed.
        InfoText.Text = LanguageManager.Instance.Text[Sheet.Interface, UserInterface.CurrentUser.HasClaimedSpecialDailyQuestReward ? 778 : 779];
        NewBadgeText.Text = LanguageManager.Instance.Text[Sheet.Interface, 477];

        // The go button's label is written into the first TextMesh found under it, so the button
        // must have at least one.
        GameObjectHelper.GetAllComponentsInChildren<TextMesh>(GoButton.gameObject)[0].text = LanguageManager.Instance.Text[Sheet.Interface, 780];

        TextHelper.WrapLines(HeaderText, box.GetWidth() * 0.6f);
        TextHelper.WrapLines(TitleText, box.GetWidth() * 0.7f);
        TextHelper.WrapLines(InfoText, box.GetWidth() * 0.75f);

        // Lays out the title and badge as a pair. The title is placed past the badge's right edge,
        // then the badge moves left by half of the title width plus 20% of the badge width.
        // Example: a title 1.0 wide and a badge 0.5 wide give badge x = -(1.0 + 0.1) / 2 = -0.55.
        PositionHelper.AdjustElement(TitleText.gameObject, PositionHelper.Left, TitleNewBadge.gameObject, new Vector3(1.25f, 0.5f, 1f), Axis.X, Axis.Y);
        TitleNewBadge.transform.localPosition = TitleNewBadge.transform.localPosition.getWithX((PositionHelper.GetSize(TitleText.gameObject).x + PositionHelper.GetSize(TitleNewBadge.gameObject).x * 0.2f) * (-0.5f));

        PositionHelper.AdjustElement(HeaderText.gameObject, PositionHelper.Center, HeaderOrnament, HeaderTextPosition, Axis.X, Axis.Y);
        // Only Y is taken from the box here, so the pair keeps the X centering set above.
        PositionHelper.AdjustElement(TitleNewBadge.gameObject, PositionHelper.Center, box.gameObject, TitleTextPosition, Axis.Y);
        PositionHelper.AdjustElement(InfoText.gameObject, PositionHelper.Center, box.gameObject, InfoTextPosition, Axis.X, Axis.Y);
    }

    /// <summary>
    /// Colors vertex 0 opaque white and every other vertex transparent, so the mesh fades from its
    /// first vertex toward the rest.
    /// </summary>
    private GameObject CreateCircle(float minAngle, float maxAngle) {
        GameObject circle = PrimitiveCreator.CreateCircle(minAngle, maxAngle);
        Mesh mesh = circle.GetComponent<MeshFilter>().sharedMesh;
        Color[] colors = new Color[mesh.vertices.Length];
        colors[0] = new Color(1f, 1f, 1f, 1f);
        for (int i = 1; i < colors.Length; i++) colors[i] = new Color(1f, 1f, 1f, 0f);
        mesh.colors = colors;
        circle.transform.parent = this.transform;
        circle.transform.localPosition = new Vector3(0f, 0f, -0.01f);

        ColorHelper.SetColor(circle, new Color(0.36f, 0.31f, 0.23f, 0f));

        circle.layer = LayerMask.NameToLayer("Menu");

        return circle;
    }
}
