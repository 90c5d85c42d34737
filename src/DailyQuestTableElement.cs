/*
 * Builds and lays out one daily quest card inside a dynamic table. Awake creates a CutFrame
 * background and a progress bar, and moves every serialized child under the frame, which then
 * becomes the carousel's resizable object. DoInitialize fills the texts, colors, optional button,
 * badge and claimed state from a DailyQuestTableElementData. It ends with PositionElements, which
 * sizes the frame and places every child relative to it. DailyQuestElementListener forwards table
 * press and target-finished callbacks to optional delegates. MakeInBackground and MakeInForeground
 * queue visibility transforms on the button and shadows.
 */
using ST;
using UnityEngine;

/// <summary>
/// Quest Element
/// </summary>
/// 
public class DailyQuestTableElementData : DynamicTableElementData
{
    /// <summary>
    /// When true the card may get a button, but DoInitialize creates one only if the quest is also
    /// unclaimed.
    /// </summary>
    public bool HasButtons;
	/// <summary>
	/// Get the Quest related with the quest, if any
	/// </summary>
	public DailyQuestData dailyQuestData;
}

/// <summary>
/// Turns table callbacks into optional delegates; either may be null, and then that callback does
/// nothing.
/// </summary>
public class DailyQuestElementListener : DynamicTableListenerAdapter
{
    private ActionDelegate onPress;
    private ActionDelegate onFinish;

    public DailyQuestElementListener(ActionDelegate onPress = null, ActionDelegate onFinish = null)
    {
        this.onPress = onPress;
        this.onFinish = onFinish;
    }

    public override void OnTargetFinished()
    {
        if (onFinish != null)
            onFinish();
    }

    /// <summary>
    /// The press position is dropped, because onPress takes no arguments.
    /// </summary>
    public override void OnPressed(Vector3 position)
    {
        if (onPress != null)
            onPress();
    }
}

/// <summary>
/// Quest element in Dynamic Table
/// </summary>
/// 
public class DailyQuestElement : DynamicTableHorizontalCarouselAlikeElement
{
	/// <summary>
	/// Text details in the UI
	/// </summary>
	[SerializeField]
	GameObject QuestProgressPrefab;
	[SerializeField]
	TextMeshWrapper TitleText;
	[SerializeField]
	GameObject Rewards;
	[SerializeField]
	TextMeshWrapper RewardOneText;
	[SerializeField]
	tk2dSprite RewardOneIcon;
	[SerializeField]
	TextMeshWrapper RewardTwoText;
	[SerializeField]
	tk2dSprite RewardTwoIcon;

	[SerializeField]
	GameObject TopLine;
	[SerializeField]
	GameObject BottomLine;

	[SerializeField]
	GameObject ShadowLeft;
	[SerializeField]
	GameObject ShadowRight;
	[SerializeField]
	GameObject ShadowBottom;

	/// <summary>
	/// UI
	/// </summary>
	CutFrame Background;
	QuestProgressBar ProgressBar;

    /// <summary>
    /// Frame color for claimed cards, which SetClaimedElements applies to both frame colors.
    /// </summary>
    Color strangeGreenishColor = ColorExtender.fromRGB(new Color(), 115, 105, 31, 1);

    /// <summary>
	/// QuestElement Buttons for acceptance or claiming rewards
	/// </summary>
	RectangleButton Button;
    public GameObject NewBadge;
    public tk2dSprite ClaimedIcon;

	private Vector2 cutFrameSize {
		// Both aspect-ratio endpoints are given the same size, 0.85 by 1.15.
		get { return ConvertHelper.LerpBetween(new Vector2(0.85f, 1.15f), new Vector2(0.85f, 1.15f), ConvertHelper.AspectRatio.ar3_4, ConvertHelper.AspectRatio.ar9_16); }
	}
	private Vector3 progressBarPosition {
		get { return ConvertHelper.LerpBetween(new Vector3(0.0f, 0.06f), new Vector3(0.0f, 0.06f), ConvertHelper.AspectRatio.ar3_4, ConvertHelper.AspectRatio.ar9_16); }
	}
	/// <summary>
	/// The position properties below are relative anchors that PositionElements passes to
	/// PositionHelper against the background, for example the title at 0.9 and the rewards at 0.22
	/// on Y.
	/// </summary>
	private Vector3 TopLinePosition {
		get { return new Vector3(0.5f, 0.67f, 0f); }
	}

	private Vector3 BottomLinePosition {
		get { return new Vector3(0.5f, 0.39f, 0f); }
	}

	private float LineWidth {
		get { return 0.74f; }
	}
	
	private Vector3 ButtonPosition {
		get { return new Vector3(0.5f, 0.0f, 0.0f); }
	}
	
	private Vector3 TitleTextPosition {
		get { return new Vector3(0.5f, 0.9f, 0.0f); }
	}

	private Vector3 RewardsPosition {
		get { return new Vector3(0.5f, 0.22f, 0.0f); }
	}

	public void Awake()
	{
		// The background must exist before the reparenting below. Each child is moved under the
		// frame so it moves and scales with the frame, which is registered as ResizableObject
		// last. The frame starts with one color used for both of its colors, and
		// SetClaimedElements replaces it for claimed quests.
		var cutFrameGameObject = (GameObject)Instantiate(DynamicAssetsManager.Instance.Assets["CutFrame"].Load<GameObject>());
		cutFrameGameObject.transform.parent = transform;
		Background = cutFrameGameObject.GetComponent<CutFrame>();
		Background.SetColors(new Color(0.4549f, 0.3137f, 0.1333f), new Color(0.4549f, 0.3137f, 0.1333f));
		var progressGo = (GameObject) Instantiate(QuestProgressPrefab);
		progressGo.transform.parent = Background.transform;
		ProgressBar = progressGo.GetComponent<QuestProgressBar>();
		TitleText.transform.parent = Background.transform;
		Rewards.transform.parent = Background.transform;
		TopLine.transform.parent = Background.transform;
		BottomLine.transform.parent = Background.transform;
		ShadowLeft.transform.parent = Background.transform;
		ShadowRight.transform.parent = Background.transform;
		ShadowBottom.transform.parent = Background.transform;

		GetComponent<DynamicTableHorizontalCarouselAlikeElement>().ResizableObject = Background.transform;
	}

	protected override void DoInitialize(DynamicTableElementData data)
	{
	    // The data must be a DailyQuestTableElementData with a quest set; it is cast with as and
	    // not checked.
	    DailyQuestTableElementData dailyQuestTableElementData = data as DailyQuestTableElementData;
		QuestData questData = dailyQuestTableElementData.dailyQuestData.GetQuestData();
		ProgressBar.SetProgress(questData, true);
		ProgressBar.Animate(true, 1.4f, null);
		// The progress, title and reward texts all take one color from GetColor: 5 of 5 done but
		// unclaimed gives Yellow, and 3 of 5 gives Light.
		ProgressBar.ProgressText.DefinedColor = GetColor(questData.CurrentProgress == questData.MaxProgress, questData.IsClaimed);
		TitleText.Text = dailyQuestTableElementData.dailyQuestData.GetQuestDescription();
		TitleText.DefinedColor = GetColor(questData.CurrentProgress == questData.MaxProgress, questData.IsClaimed);

		RewardOneText.Text = "+" + dailyQuestTableElementData.dailyQuestData.Points;
        RewardOneText.DefinedColor = GetColor(questData.CurrentProgress == questData.MaxProgress, questData.IsClaimed);
		RewardTwoText.Text = dailyQuestTableElementData.dailyQuestData.CurrencyValue.ToString();
        RewardTwoText.DefinedColor = GetColor(questData.CurrentProgress == questData.MaxProgress, questData.IsClaimed);

		// CreateQuestButton reuses an existing button, so the button is created once and kept
		// while the card needs one; its label and color follow whether progress equals max.
		if (dailyQuestTableElementData.HasButtons && !dailyQuestTableElementData.dailyQuestData.IsClaimed())
		{
			CreateQuestButton(questData.CurrentProgress == questData.MaxProgress);
		}
		else if (Button != null)
		{
			Destroy(Button.gameObject);
			Button = null;
		}
	    // ClaimedIcon is always set active or inactive here, so its state follows the current
	    // quest.
	    if (questData.IsClaimed)
	    {
	     SetClaimedElements();
	    }
        else
	    {
	    ClaimedIcon.gameObject.SetActive(false);
	    Background.SetColors(new Color(0.4549f, 0.3137f, 0.1333f), new Color(0.4549f, 0.3137f, 0.1333f));
	    }

		//Badge
		NewBadge.GetComponentInChildren<TextMeshWrapper>().Text = GetTextForBadge(questData.Group);

        // Runs last so that the button just created and the new badge text are included in the
        // layout.
        PositionElements();
	}

    /// <summary>
    /// Claimed wins over complete, so a quest that is both still returns GreenHighlight; isProgress
    /// is true when progress equals max.
    /// </summary>
    private TextMeshWrapper.ColorTable GetColor(bool isProgress, bool isClaimed)
    {
        if (isClaimed) return TextMeshWrapper.ColorTable.GreenHighlight;
        if (isProgress) return TextMeshWrapper.ColorTable.Yellow;
        return TextMeshWrapper.ColorTable.Light;
    }

    private void SetClaimedElements()
    {
        ClaimedIcon.gameObject.SetActive(true);
        Background.SetColors(strangeGreenishColor, strangeGreenishColor);
        ClaimedIcon.color = new Color(0.0f, 0.898f, 0.043f);
    }

	protected override void DoClear()
	{
		// Nothing here so far.
	}

	/// <summary>
	/// Queues a RecursiveVisibilityTransform on the button and each shadow with a first argument of
	/// 0.0, or 0.3 for the bottom shadow, against 1.0 and 0.5 in MakeInForeground; the 0.15 second
	/// argument is the same in both. The button is skipped when none was created.
	/// </summary>
	public void MakeInBackground()
	{
		if (Button != null)
		{
			TransformManager.Instance.AddTransform(Button.gameObject, new ST.RecursiveVisibilityTransform(0.0f, 0.15f, true, false));
		}

		TransformManager.Instance.AddTransform(ShadowLeft, new ST.RecursiveVisibilityTransform(0.0f, 0.15f, true, false));
		TransformManager.Instance.AddTransform(ShadowRight, new ST.RecursiveVisibilityTransform(0.0f, 0.15f, true, false));
		TransformManager.Instance.AddTransform(ShadowBottom, new ST.RecursiveVisibilityTransform(0.3f, 0.15f, true, false));
	}

	public void MakeInForeground()
	{
		if (Button != null)
		{
			TransformManager.Instance.AddTransform(Button.gameObject, new ST.RecursiveVisibilityTransform(1.0f, 0.15f, true, false));
		}

		TransformManager.Instance.AddTransform(ShadowLeft, new ST.RecursiveVisibilityTransform(0.5f, 0.15f, true, false));
		TransformManager.Instance.AddTransform(ShadowRight, new ST.RecursiveVisibilityTransform(0.5f, 0.15f, true, false));
		TransformManager.Instance.AddTransform(ShadowBottom, new ST.RecursiveVisibilityTransform(0.5f, 0.15f, true, false));
	}

    /// <summary>
    /// Every child is placed relative to Background, so the frame must be recreated and sized
    /// first. The z offsets then set the layering, from the button at -0.2 through the claimed icon
    /// at -0.07, the lines at -0.05, the badge at -0.03 and the title at -0.01, to the shadows at
    /// +0.02.
    /// </summary>
    private void PositionElements()
    {
        // Background.
        Background.Recreate();
        Background.sizeX = cutFrameSize.x;
        Background.sizeY = cutFrameSize.y;
        Background.SetSize(cutFrameSize.x, cutFrameSize.y, null);
        
        ProgressBar.FitToResolution();
        ProgressBar.transform.localPosition = progressBarPosition;

		// Upper Line.

		PositionHelper.AdjustSizePerserveAspect(TopLine, Background.gameObject, Axis.X, LineWidth, Axis.X, Axis.Y);
		PositionHelper.AdjustElement(TopLine, PositionHelper.Center, Background.gameObject, TopLinePosition, Axis.X, Axis.Y);
		TopLine.transform.localPosition = TopLine.transform.localPosition.getWithZ(-0.05f);

		// Bottom Line.
		PositionHelper.AdjustSizePerserveAspect(BottomLine, Background.gameObject, Axis.X, LineWidth, Axis.X, Axis.Y);
		PositionHelper.AdjustElement(BottomLine, PositionHelper.Center, Background.gameObject, BottomLinePosition, Axis.X, Axis.Y);
		BottomLine.transform.localPosition = BottomLine.transform.localPosition.getWithZ(-0.05f);

		// Button.
		if (Button != null)
		{
			PositionHelper.AdjustButton(Button.gameObject, PositionHelper.Center, Background.gameObject, ButtonPosition, Axis.X, Axis.Y);
			Button.transform.localPosition = Button.transform.localPosition.getWithZ(-0.2f);
		}

		// Title.
		TextHelper.WrapLines(TitleText, PositionHelper.GetSize(Background.gameObject).x * 0.85f, 0, 0.0f);
		// The title is anchored by its top after the line wrap above, which limits it to 85% of
		// the frame width.
		PositionHelper.AdjustElement(TitleText.gameObject, PositionHelper.Top, Background.gameObject, TitleTextPosition, Axis.X, Axis.Y);
		TitleText.transform.localPosition = TitleText.transform.localPosition.getWithZ(-0.01f);

		// Shadows.
		ShadowLeft.transform.localPosition = new Vector3(0.0f, 0.0f, 0.02f);
		// The left and right shadows get z 0.02 first, and the size and anchor calls pass only the
		// X and Y axes. Each is scaled to 1.2 of the frame on Y and anchored to the frame's left
		// or right side.
		PositionHelper.AdjustSize(ShadowLeft, Background.gameObject, Vector3.one * 1.2f, Axis.Y);
		PositionHelper.AdjustElement(ShadowLeft, new Vector3(0.4f, 0.5f, 0), Background.gameObject, PositionHelper.Left, Axis.X, Axis.Y);

		ShadowRight.transform.localPosition = new Vector3(0.0f, 0.0f, 0.02f);
		PositionHelper.AdjustSize(ShadowRight, Background.gameObject, Vector3.one * 1.2f, Axis.Y);
		PositionHelper.AdjustElement(ShadowRight, new Vector3(0.6f, 0.5f, 0), Background.gameObject, PositionHelper.Right, Axis.X, Axis.Y);

		ShadowBottom.transform.localPosition = Vector3.zero;
		// The bottom shadow spans 1.3 of the frame width and 0.1 of its height, centered at -0.05
		// on Y below the frame.
		PositionHelper.AdjustSize(ShadowBottom, Background.gameObject, new Vector3(1.3f, 0.1f, 0.0f), Axis.X, Axis.Y);
		PositionHelper.AdjustElement(ShadowBottom, PositionHelper.Center, Background.gameObject, new Vector3(0.5f, -0.05f, 0), Axis.X, Axis.Y);

		// Rewards.
		Rewards.transform.localPosition = new Vector3(0.0f, 0.0f, -0.01f);

		// Reward 1.
		PositionHelper.AdjustElement(RewardOneText.gameObject, PositionHelper.Right, Background.gameObject, new Vector3(0.4f, 0.0f, 0.0f), Axis.X);
		// For reward one, the text's right side sits at 0.4 of the frame width and its icon is
		// placed off the text's left side.
		PositionHelper.AdjustElement(RewardOneIcon.gameObject, new Vector3(1.5f, 0.5f, 0.0f), RewardOneText.gameObject, PositionHelper.Left, Axis.X);

		// Reward 2.
		PositionHelper.AdjustElement(RewardTwoIcon.gameObject, PositionHelper.Left, Background.gameObject, new Vector3(0.6f, 0.0f, 0.0f), Axis.X);
		// Reward two mirrors reward one from 0.6, placing the icon first and then the text after
		// it. AdjustCompound then centres the whole Rewards group at RewardsPosition.
		PositionHelper.AdjustElement(RewardTwoText.gameObject, PositionHelper.Left, RewardTwoIcon.gameObject, new Vector3(1.2f, 0.5f, 0.0f), Axis.X);

		// Rewards group.
		PositionHelper.AdjustCompound(Rewards, PositionHelper.Center, Background.gameObject, RewardsPosition, Axis.X, Axis.Y);

        //Badge
	    NewBadge.transform.parent = TitleText.transform.parent;
        // TitleText's parent is Background, as set in Awake, so the badge joins the frame. Its
        // text is sized to 2 and its texture refit before it is centered at 0.5, 1.
        NewBadge.GetComponentInChildren<TextMeshWrapper>().ScreenCharacterSize = 2f;
        NewBadge.GetComponent<GridTextureAutoSize>().Refit();
        NewBadge.transform.localPosition = new Vector3(0.0f, 0.0f, -0.03f);
        PositionHelper.AdjustElement(NewBadge, PositionHelper.Center, Background.gameObject, new Vector3(0.5f, 1f, 0.0f), Axis.X, Axis.Y);

        //ClaimedIcon
        ClaimedIcon.transform.parent = TitleText.transform.parent;
        // ClaimedIcon also joins the frame. It is scaled to 0.35 of the frame height with its
        // aspect kept, then centered at 0.5, 0.53.
        ClaimedIcon.transform.localPosition = new Vector3(0.0f, 0.0f, -0.07f);
        PositionHelper.AdjustSizePerserveAspect(ClaimedIcon.gameObject, Background.gameObject, Axis.Y, 0.35f, Axis.X, Axis.Y);
		PositionHelper.AdjustElement(ClaimedIcon.gameObject, PositionHelper.Center, Background.gameObject, new Vector3(0.5f,0.53f,0.0f), Axis.X, Axis.Y);
	}

    /// <summary>
    /// Creates a green medium button under the frame only when none exists; later calls only
    /// relabel and recolor it. canClaim picks between two interface text entries and color set 1 or
    /// 0.
    /// </summary>
    private void CreateQuestButton(bool canClaim)
    {
        if (Button == null)
        {
            Button = RectangleButton.Create(Background.transform, ProcedurallyColoredButton.ColorSet.Green, RectangleButton.Size.M);
        }

        Button.SetText(canClaim ? LanguageManager.Instance.Text[Sheet.Interface, 173] : LanguageManager.Instance.Text[Sheet.Interface, 310]);
        Button.SetColor((ProcedurallyColoredButton.ColorSet)(canClaim ? 1 : 0));
    }

    /// <summary>
    /// Maps the three daily difficulty groups to interface text; any other group yields an empty
    /// string, which leaves the badge blank.
    /// </summary>
    private string GetTextForBadge(QuestGroup type)
    {
        switch (type)
        {
            case QuestGroup.DailyQuestEasy:
			    return LanguageManager.Instance.Text[Sheet.Interface, 879];
		    case QuestGroup.DailyQuestNormal:
			    return LanguageManager.Instance.Text[Sheet.Interface, 880];
		    case QuestGroup.DailyQuestHard:
			    return LanguageManager.Instance.Text[Sheet.Interface, 881];

            default:
                return string.Empty;
        }
    }
}
