/*
 * Runs the gold doubler shop panel: it shows whether the timed or permanent bonus is active, lets
 * the player start, renew or buy it, and pays out stored gold. Initialize must run before
 * DoInitialize, because SetGoldDoublerMode uses the buttons and Timer that Initialize creates.
 * SetGoldDoublerMode is the single point that turns the current user's doubler fields into
 * visibility, colours, texts and layout, and every state change ends by calling it. A scheduled
 * task named by taskID fires at expiry and resets the user fields. Purchases and renewals wait for
 * a server time sync, then update the user and the ring animation, then push player info to the
 * server.
 */
using System;
using UnityEngine;
using static SFSAPIResponses;
using ST;
using System.Collections.Generic;

/// <summary>
/// Panel element that is shown in a dynamic table. The static instance field points to the most
/// recently initialized panel so that static timer code can reach it.
/// </summary>
public class GoldDoublerItem : DynamicTableElement
{
    [SerializeField]
    private TextMeshWrapper MainText;
    /// <summary>
    /// Key of the scheduler task that fires when the timed doubler expires; the countdown timer and
    /// the steel ring progress both read this task's timing.
    /// </summary>
    public const string taskID = "golddoubler";
    public const string notificationTaskID = "golddoubler_notification";
    public GameObject TopPart;

    public GameObject GoldDoublerUnlimited;

	/// <summary>
	/// Explanation line shown only while the permanent doubler is owned; its text is wrapped to 80%
	/// of the top unlimited line's width.
	/// </summary>
	[SerializeField]
    private TextMeshWrapper UnlimitedActiveInfoText;
	[SerializeField]
	private TextMeshWrapper UnlimitedBuyText;
	[SerializeField]
	private tk2dSprite TopLineUnlimitedGD;
	[SerializeField]
	private tk2dSprite BottomLineUnlimitedGD;

	public GameObject MainPart;

    private TimerComponent Timer;

	/// <summary>
	/// Group holding the 0 to start-hours range labels; it is hidden once the doubler is permanent,
	/// because a permanent doubler has no range.
	/// </summary>
	[SerializeField]
    private GameObject Range;
	/// <summary>
	/// Ring whose material "_Slice" value shows how much of the current timed period is left; it is
	/// shown whenever the doubler is active.
	/// </summary>
	[SerializeField]
    private GameObject SteelRing;
	/// <summary>
	/// Marker rotated around the ring in step with the slice so that it sits at the edge of the
	/// remaining time.
	/// </summary>
	[SerializeField]
    private GameObject ProgressMarker;
	[SerializeField]
    private tk2dSprite GoldRing;
	[SerializeField]
    private tk2dSprite GoldenCrowns;

	[SerializeField]
    private TextMeshWrapper UnlimitedActiveText;

	[SerializeField]
    private TextMeshWrapper BuyPriceText;
    [SerializeField]
    private TextMeshWrapper RangeLowText;
    [SerializeField]
    private TextMeshWrapper RangeHighText;

    public GameObject BottomPart;

	[SerializeField]
    private tk2dSprite ClaimGoldIcon;
	[SerializeField]
    private tk2dSprite TopLineClaim;
	[SerializeField]
    private tk2dSprite BottomLineClaim;

	[SerializeField]
    private TextMeshWrapper ClaimGoldText;
	[SerializeField]
    private TextMeshWrapper ClaimGoldValueText;
	[SerializeField]
    private TextMeshWrapper ClaimGoldClaimedText;

	/// <summary>
	/// These three pieces form the strip behind the claim row; the middle one is sized first, the
	/// two ends are attached to its sides, and the claim icon and claim button are placed against
	/// the ends.
	/// </summary>
	[SerializeField]
	private GameObject BottomGradientLeft;
	[SerializeField]
	private GameObject BottomGradientMiddle;
	[SerializeField]
	private GameObject BottomGradientRight;

    /// <summary>
    /// Buttons are built in code by CreateButtons rather than assigned in the inspector, so they
    /// are null until Initialize has run.
    /// </summary>
    [HideInInspector]
    public RectangleButton ClaimGoldButton;

    [HideInInspector]
    public RectangleButton BuyGoldDoublerButton;
    [HideInInspector]
    public RectangleButton ClaimGoldDoublerButton;
    [HideInInspector]
    public RectangleButton RefreshButton;
    [HideInInspector]
    public RectangleButton BuyUnlimitedButton;


    [SerializeField]
    private tk2dSprite RibbonTopLeft;
    [SerializeField]
    private tk2dSprite RibbonTopRight;
    [SerializeField]
    private tk2dSprite RibbonBottomLeft;
    [SerializeField]
    private tk2dSprite RibbonBottomRight;

	/// <summary>
	/// Seconds left on the expiry task at the moment SetGoldDoublerTimer scheduled it.
	/// </summary>
	private static float initialTimerSeconds;


    /// <summary>
    /// Base local positions written to each button before every layout pass, so that the
    /// PositionHelper adjustments in FitToResolution always start from the same point.
    /// </summary>
    private Vector3 ClaimGoldDoublerButtonPosition = new Vector3(0.0f, 0.0f, -0.015f);
    private Vector3 BuyGoldDoublerButtonPosition = new Vector3(0.0f, 0.0f, -0.015f);
    private Vector3 RefreshButtonPosition = new Vector3(0.0f, -0.666f, -0.015f);
    private Vector3 ClaimButtonPosition = new Vector3(0.0f, 0.0f, -0.015f);
    private Vector3 BuyUnlimitedButtonPosition = new Vector3(0.0f, 0.0f, -0.015f);

    private float UnlimitedActiveTextSize = 4.0f;
    /// <summary>
    /// Text and line scales are slightly larger on iPhone, so these two values are read each time
    /// instead of being stored.
    /// </summary>
    private float ClaimGoldTextCharacterSize { get { return CardDynamicAssets.IsThisIPhone() ? 2.3f : 2.0f; } }
    private float LargeButtonTextSize = 2.6f;
    private float ClaimButtonTextSize = 1.8f;
    private float LineClaimScale { get { return CardDynamicAssets.IsThisIPhone() ? 0.33f : 0.4f; } }
    private float MainTextCharacterSize = 2.2f;
    private float UnlimitedTextSize = 2.1f;
    private float ClaimGoldValueCharacterSize = 4f;
    private float CurrencyNameTextSize = 2.3f;
    private float TimerValueCharacterSize = 6.2f;
    private float RangeTextCharacterSize = 2.2f;

    /// <summary>
    /// True once the permanent doubler has been bought; this state hides the timer, the range and
    /// the buy buttons.
    /// </summary>
    public static bool GoldDoublerForever
    {
        get { return UserInterface.CurrentUser.GoldDoublerUnlimited; }
    }

    /// <summary>
    /// "-1" in the expiration date means no timed period is running, which is the value
    /// GoldDoublerTimedOut writes. The permanent flag also counts as active, so timed-only checks
    /// elsewhere use GoldDoublerActive &amp;&amp; !GoldDoublerForever.
    /// </summary>
    public static bool GoldDoublerActive
    {
        get { return UserInterface.CurrentUser.GoldDoublerExpirationDate != "-1" || UserInterface.CurrentUser.GoldDoublerUnlimited; }
    }
    /// <summary>
    /// Derives the whole panel state from the user fields. Timer, marker and refresh button appear
    /// only in timed mode. The steel ring appears in either active mode. The claim button appears
    /// when a free period can be claimed and nothing is active; otherwise, when nothing is active,
    /// the buy button appears.
    /// </summary>
    private void SetGoldDoublerMode()
    {
        SetTexts();
        Timer.gameObject.SetActive(GoldDoublerActive && !GoldDoublerForever);
        SteelRing.SetActive(GoldDoublerActive);
        ProgressMarker.SetActive(GoldDoublerActive && !GoldDoublerForever);
        // Both active checks are in the condition, but GoldDoublerActive already includes the
        // permanent case; when inactive, the ring is greyed to 0.7 and the crowns to 0.5.
        GoldRing.color = (GoldDoublerActive || GoldDoublerForever) ? Color.white : new Color(0.7f, 0.7f, 0.7f, 1.0f);
        GoldenCrowns.color = (GoldDoublerActive || GoldDoublerForever) ? Color.white : new Color(0.5f, 0.5f, 0.5f, 1.0f);
        ClaimGoldDoublerButton.gameObject.SetActive(HasGoldDoublerToClaim && !GoldDoublerActive && !GoldDoublerForever);
        BuyGoldDoublerButton.gameObject.SetActive(!HasGoldDoublerToClaim && !GoldDoublerActive && !GoldDoublerForever);
        RefreshButton.gameObject.SetActive(GoldDoublerActive && !GoldDoublerForever);

        // Covers both the inactive and the permanent case: the countdown and ring spin stop. The
        // hyperactive particle is kept only while the doubler is inactive, as an invitation to
        // start it.
        if (!GoldDoublerActive || GoldDoublerForever)
        {
            Timer.StopTicking();
            StopAnimatingGoldRing();
            if (!GoldDoublerForever)
            {
                // The particle is created once and reused on later calls; it is reparented to
                // MainPart and placed just in front of it.
                hyperactiveEffectParticle = hyperactiveEffectParticle ?? ParticleManager.Instance.GetParticles(ParticleManager.Instance.GoldDoublerHiperactiveEffect);
                hyperactiveEffectParticle.transform.parent = MainPart.transform;
                hyperactiveEffectParticle.transform.localPosition = new Vector3(0.0f, 0.0f, -0.0005f);
			}
            else
            {
                Destroy(hyperactiveEffectParticle);
                hyperactiveEffectParticle = null;
            }
        }
        else
        {
            // Timed mode waits for a server time sync before reading the task's NextRunTime, so
            // the countdown shows server-based time rather than the device clock.
            SmartfoxScheduler.Instance.OnSynchronize(() =>
            {
                Timer.ChangeTime(SmartfoxScheduler.Instance.GetTask(taskID).NextRunTime);
                StartAnimatingGoldRing();
                Destroy(hyperactiveEffectParticle);
                hyperactiveEffectParticle = null;
            });
        }

        // The claim row shows either the stored gold amount with its icon and button, or a
        // "claimed" text when GoldDoublerGold is 0.
        ClaimGoldText.gameObject.SetActive(HasGoldToClaim);
        ClaimGoldValueText.gameObject.SetActive(HasGoldToClaim);
        ClaimGoldClaimedText.gameObject.SetActive(!HasGoldToClaim);

        SetClaimGoldIcon();

        ClaimGoldIcon.gameObject.SetActive(HasGoldToClaim);
        ClaimGoldButton.gameObject.SetActive(HasGoldToClaim);

        Range.SetActive(!GoldDoublerForever);
        UnlimitedActiveText.gameObject.SetActive(GoldDoublerForever);
        UnlimitedActiveInfoText.gameObject.SetActive(GoldDoublerForever);
        UnlimitedBuyText.gameObject.SetActive(!GoldDoublerForever);
        BuyUnlimitedButton.gameObject.SetActive(!GoldDoublerForever);

        // Layout runs last, because button texts and visibility set above change the sizes the
        // layout measures.
        FitToResolution();
    }

	private static GoldDoublerItem instance = null;

    /// <summary>
    /// Returns the panel set by the latest DoInitialize, or null before any panel has been
    /// initialized.
    /// </summary>
    public static GoldDoublerItem Instance()
    {
        return instance;
    }

    /// <summary>
    /// All buttons are parented to the part of the panel they belong to. The buy button carries
    /// BuyPriceText as its right wing. The refresh button shows the diamond cost from the balance
    /// data in its right wing.
    /// </summary>
    void CreateButtons()
    {
        BuyGoldDoublerButton = RectangleButton.Create(MainPart.transform, ProcedurallyColoredButton.ColorSet.Green, RectangleButton.Size.XL);
        BuyGoldDoublerButton.name = "BuyGoldDoublerButton";
		BuyGoldDoublerButton.SetWingMode(RectangleButton.WingMode.Right);
        BuyGoldDoublerButton.SetRightWingContent(BuyPriceText.gameObject);

        ClaimGoldDoublerButton = RectangleButton.Create(MainPart.transform, ProcedurallyColoredButton.ColorSet.Green, RectangleButton.Size.XL);
        ClaimGoldDoublerButton.name = "ClaimGoldDoublerButton";
        // The free-claim and gold-claim buttons are put into the HiperActive state as soon as they
        // are created.
        ClaimGoldDoublerButton.ChangeState(ButtonState.HiperActive);

		RefreshButton = RectangleButton.Create(MainPart.transform, ProcedurallyColoredButton.ColorSet.Green, RectangleButton.Size.XL);
        RefreshButton.name = "RefreshGoldDoublerButton";
		RefreshButton.SetWingMode(RectangleButton.WingMode.Right);
        RefreshButton.SetRightWingCurrency(PurchaseCurrency.Diamonds, GoldDoublerRefreshPrice);

		ClaimGoldButton = RectangleButton.Create(BottomPart.transform, ProcedurallyColoredButton.ColorSet.Green, RectangleButton.Size.M);
        ClaimGoldButton.name = "ClaimGoldButton";
        ClaimGoldButton.ChangeState(ButtonState.HiperActive);

		BuyUnlimitedButton = RectangleButton.Create(GoldDoublerUnlimited.transform, ProcedurallyColoredButton.ColorSet.Green, RectangleButton.Size.M);
		BuyUnlimitedButton.name = "BuyUnlimitedButton";
    }

    /// <summary>
    /// Fills every label from the language sheet and the user data; it is called from
    /// SetGoldDoublerMode, so a language change or a state change refreshes all texts together.
    /// </summary>
    void SetTexts()
    {
        MainText.ScreenCharacterSize = MainTextCharacterSize;
        MainText.Text = LanguageManager.Instance.Text[Sheet.Interface, 356];

		UnlimitedActiveText.ScreenCharacterSize = UnlimitedActiveTextSize;
        UnlimitedActiveText.Text = LanguageManager.Instance.Text[Sheet.Interface, 769];

        UnlimitedActiveInfoText.ScreenCharacterSize = UnlimitedTextSize;
        UnlimitedActiveInfoText.Text = LanguageManager.Instance.Text[Sheet.Interface, 768];
        UnlimitedActiveInfoText.DefinedColor = TextMeshWrapper.ColorTable.Yellow;
        // Wrapping depends on the current size of the top unlimited line, so it must run after
        // that sprite has been sized.
        TextHelper.WrapLines(UnlimitedActiveInfoText.GetComponent<TextMesh>(), PositionHelper.GetSize(TopLineUnlimitedGD.gameObject).x * 0.8f);

        UnlimitedBuyText.ScreenCharacterSize = UnlimitedTextSize;
        UnlimitedBuyText.Text = LanguageManager.Instance.Text[Sheet.Interface, 767];
        UnlimitedBuyText.DefinedColor = TextMeshWrapper.ColorTable.Yellow;
        TextHelper.WrapLines(UnlimitedBuyText.GetComponent<TextMesh>(), PositionHelper.GetSize(TopLineUnlimitedGD.gameObject).x * 0.77f);

        ClaimGoldText.ScreenCharacterSize = ClaimGoldTextCharacterSize;
        ClaimGoldText.Text = LanguageManager.Instance.Text[Sheet.Interface, 360];
        ClaimGoldValueText.ScreenCharacterSize = ClaimGoldValueCharacterSize;
        ClaimGoldValueText.Text = UserInterface.CurrentUser.GoldDoublerGold.ToString();
        ClaimGoldClaimedText.ScreenCharacterSize = ClaimGoldTextCharacterSize;
        // The claimed text uses one of two strings depending on whether the doubler is active.
        ClaimGoldClaimedText.Text = LanguageManager.Instance.Text[Sheet.Interface, (GoldDoublerActive) ? 462u : 461u];

        RangeLowText.ScreenCharacterSize = RangeTextCharacterSize;
        RangeLowText.Text = "0"+LanguageManager.Instance.Text[Sheet.Interface, 442];
        RangeHighText.ScreenCharacterSize = RangeTextCharacterSize;
        // The high end of the range is the starting period in hours; for example, a start time of
        // 2 h 30 min gives 150 minutes, and 150 / 60 = 2.5 is shown as "2.5" followed by the hour
        // suffix.
        RangeHighText.Text = (GoldDoublerStartingTimeMinutes/60.0f).ToString()+LanguageManager.Instance.Text[Sheet.Interface, 442];

        BuyPriceText.ScreenCharacterSize = LargeButtonTextSize;
        // The buy button's wing shows the maximum hours the next period would last, capped as
        // "99+".
        BuyPriceText.Text = RefreshMaxHoursValueString+LanguageManager.Instance.Text[Sheet.Interface, 442];
        BuyPriceText.Anchor = TextAnchor.MiddleCenter;

        // With a free claim pending, the refresh button uses only its right wing; otherwise it
        // uses both wings.
        RefreshButton.SetWingMode(HasGoldDoublerToClaim ? RectangleButton.WingMode.Right : RectangleButton.WingMode.Both);
        RefreshButton.SetText(LanguageManager.Instance.Text[Sheet.Interface, 354]);
        BuyGoldDoublerButton.SetText(GoldDoublerBuyPriceString + " " + GoldDoublerBuyPriceCurrencyNameString);
        ClaimGoldDoublerButton.SetText(LanguageManager.Instance.Text[Sheet.Interface, 443]);
        ClaimGoldButton.SetText(LanguageManager.Instance.Text[Sheet.Interface, 443]);
		BuyUnlimitedButton.SetText(GoldDoublerBuyForeverPrice);
    }

    /// <summary>
    /// Table hook that registers this panel as the static instance and then builds the full panel
    /// state.
    /// </summary>
    protected override void DoInitialize(DynamicTableElementData data)
    {
		base.DoInitialize(data);
		instance = this;

		SetGoldDoublerMode();
    }

    /// <summary>
    /// Cancels every scheduler task owned by this panel's GameObject, including the periodic gold
    /// ring rotation, which is registered with that owner.
    /// </summary>
    protected override void DoClear()
    {
        base.DoClear();
		Scheduler.Instance.CancelTasksFromOwner(gameObject);
    }

    /// <summary>
    /// Uses the store's price for the gold doubler product once product info has been retrieved,
    /// and a fixed fallback string before that.
    /// </summary>
    string GoldDoublerBuyPriceString
    {
        get
        {
			if (InAppBillingAND.Instance.IsInfoRetrieved) {
				return InAppBillingAND.Instance.GetInfoById(BalanceInterface.GetCurrentBalance().GoldDoublerInAppID).price;
			}
			else {
				return "5.99";
			}
        }
    }

	/// <summary>
	/// Same rule as the buy price, but for the permanent product.
	/// </summary>
	string GoldDoublerBuyForeverPrice
	{
		get
		{
			if (InAppBillingAND.Instance.IsInfoRetrieved) {
				return InAppBillingAND.Instance.GetInfoById(BalanceInterface.GetCurrentBalance().GoldDoublerUnlimitedInAppID).price;
			}
			else {
				return "19.99 USD";
			}
		}
	}

    string GoldDoublerBuyPriceCurrencyNameString
    {
        get
        {
			return string.Empty;
		}
    }

	/// <summary>
	/// Length of the first timed period in minutes, combined from hour and minute balance values.
	/// </summary>
	public static float GoldDoublerStartingTimeMinutes
	{
		get
		{
			return BalanceInterface.GetCurrentBalance().GoldDoublerStartTimeH * 60 + BalanceInterface.GetCurrentBalance().GoldDoublerStartTimeM;
		}
	}
	/// <summary>
	/// Extra minutes added to each new period for every refresh already made.
	/// </summary>
	public static float GoldDoublerStepMinutes
	{
		get
		{
			return BalanceInterface.GetCurrentBalance().GoldDoublerStepTimeH * 60 + BalanceInterface.GetCurrentBalance().GoldDoublerStepTimeM;
		}
	}

	public static int MinutesToNotification
	{
		get { return BalanceInterface.GetCurrentBalance().GoldDoublerTimeToNotification; }
	}

    public int GoldDoublerRefreshPrice
    {
        get { return BalanceInterface.GetCurrentBalance().GoldDoublerRefreshCost; }
    }

    /// <summary>
    /// Picks the reward icon size from the stored gold: below 500 uses the S icon, above 1200 uses
    /// the L icon, and 500 to 1200 uses the M icon.
    /// </summary>
    void SetClaimGoldIcon()
    {
        ClaimGoldIcon.spriteId = ClaimGoldIcon.GetSpriteIdByName(UserInterface.CurrentUser.GoldDoublerGold < 500 ? "ui_reward_gold_S" : 
                                                               (UserInterface.CurrentUser.GoldDoublerGold > 1200 ? "ui_reward_gold_L" : "ui_reward_gold_M"));
    }

	/// <summary>
	/// Same interval as GetNewExpirationDateIntervalSeconds, truncated to int; for example, a start
	/// of 150 minutes, a step of 60 minutes and 2 refreshes give 9000 + 7200 = 16200 seconds.
	/// </summary>
	public static int RefreshMaxHoursSecondsDebug
    {
        get { return (int)(GoldDoublerStartingTimeMinutes * 60.0f + UserInterface.CurrentUser.GoldDoublerNumRefreshes * GoldDoublerStepMinutes * 60.0f); }
    }

    private bool HasGoldToClaim
    {
        get { return UserInterface.CurrentUser.GoldDoublerGold > 0; }
    }

    /// <summary>
    /// A pending free claim lets the player start a period without paying diamonds, through
    /// ClaimGoldDoublerButton or the refresh path.
    /// </summary>
    private bool HasGoldDoublerToClaim
    {
        get { return UserInterface.CurrentUser.GoldDoublerCanClaim; }
    }

    /// <summary>
    /// Hours of the next period, truncated toward zero; for example, (150 + 2 × 60) / 60 = 4.5
    /// becomes 4.
    /// </summary>
    private int RefreshMaxHoursValue
    {
        get { return (int)((GoldDoublerStartingTimeMinutes + UserInterface.CurrentUser.GoldDoublerNumRefreshes * GoldDoublerStepMinutes) / 60.0f); }
    }

    private string RefreshMaxHoursValueString
    {
        get
        {
            return RefreshMaxHoursValue > 99 ? "99+" : RefreshMaxHoursValue.ToString();
        }
    }

    /// <summary>
    /// Must be called before the table initializes the element. The Timer starts from the expiry
    /// task's NextRunTime, so that task is expected to exist already.
    /// </summary>
    public void Initialize()
	{
        CreateButtons();

        Timer = TimerComponent.Create(MainPart.transform, TimerValueCharacterSize, SmartfoxScheduler.Instance.GetTask(taskID).NextRunTime);
    }

    /// <summary>
    /// The ring progress is recomputed every frame, but only during a timed period; the permanent
    /// mode shows a static ring.
    /// </summary>
    public void Update()
    {
        if (GoldDoublerActive && !GoldDoublerForever)
        {
            UpdateSteelRingAnimation();
        }
    }

    /// <summary>
    /// Rebuilds the panel when the app resumes, so the countdown, visibility and texts reflect any
    /// expiry that happened while paused.
    /// </summary>
    public void OnApplicationPause(bool pause)
    {
        if (!pause)
        {
            SetGoldDoublerMode();
        }
    }

    public void AfterTranslation(Language language)
    {
        SetGoldDoublerMode();
    }

    /// <summary>
    /// Lays out the panel relative to the player bar background and the menu camera, so it can be
    /// called again after any size or text change. Buttons are rebuilt first, because the later
    /// placement measures their new sizes.
    /// </summary>
    public void FitToResolution()
    {
        RefreshButton.Recreate();
        BuyGoldDoublerButton.Recreate();
        ClaimGoldDoublerButton.Recreate();
        BuyUnlimitedButton.Recreate();
        // The claim button is rebuilt in the plain Active state with no transition time, and the
        // HiperActive state is applied again afterwards.
        ClaimGoldButton.ChangeState(ButtonState.Active, 0.0f);
        ClaimGoldButton.Recreate();
        ClaimGoldButton.ChangeState(ButtonState.HiperActive);

        GameObject background = PlayerBar.Instance.Background.gameObject;
        PositionHelper.AdjustSizePerserveAspect(TopLineClaim.gameObject, background, Axis.X, 0.8f, new Axis[] { Axis.X, Axis.Y });
        PositionHelper.AdjustSizePerserveAspect(BottomLineClaim.gameObject, background, Axis.X, 0.8f, new Axis[] { Axis.X, Axis.Y });

        // Ribbon scale is interpolated between 0.45 at a 3:4 aspect ratio and 0.38 at 9:16.
        float ribbonScale = ConvertHelper.LerpBetween(0.45f, 0.38f, ConvertHelper.AspectRatio.ar3_4, ConvertHelper.AspectRatio.ar9_16);
        PositionHelper.AdjustSizePerserveAspect(RibbonTopLeft.gameObject, background, Axis.X, ribbonScale, new Axis[] { Axis.X, Axis.Y });
        PositionHelper.AdjustSizePerserveAspect(RibbonTopRight.gameObject, background, Axis.X, ribbonScale, new Axis[] { Axis.X, Axis.Y });
        PositionHelper.AdjustSizePerserveAspect(RibbonBottomLeft.gameObject, background, Axis.X, ribbonScale, new Axis[] { Axis.X, Axis.Y });
        PositionHelper.AdjustSizePerserveAspect(RibbonBottomRight.gameObject, background, Axis.X, ribbonScale, new Axis[] { Axis.X, Axis.Y });

        float ribbonInset = 0.12f;
        // At 3:4 the ribbons are anchored 12% in from their outer edge, and at 9:16 on the edge
        // itself. The bottom ribbons are then placed directly under the top ones.
        Vector3 leftRibbonAnchor = ConvertHelper.LerpBetween(new Vector3(1.0f - ribbonInset, 0.5f, 0.5f), PositionHelper.Right, ConvertHelper.AspectRatio.ar3_4, ConvertHelper.AspectRatio.ar9_16);
        Vector3 rightRibbonAnchor = ConvertHelper.LerpBetween(new Vector3(ribbonInset, 0.5f, 0.5f), PositionHelper.Left, ConvertHelper.AspectRatio.ar3_4, ConvertHelper.AspectRatio.ar9_16);
        PositionHelper.AdjustElement(RibbonTopLeft.gameObject, leftRibbonAnchor, TopLineClaim.gameObject, PositionHelper.Center, new Axis[] { Axis.X });
        PositionHelper.AdjustElement(RibbonTopRight.gameObject, rightRibbonAnchor, TopLineClaim.gameObject, PositionHelper.Center, new Axis[] { Axis.X });
        PositionHelper.AdjustElement(RibbonBottomLeft.gameObject, leftRibbonAnchor, TopLineClaim.gameObject, PositionHelper.Center, new Axis[] { Axis.X });
        PositionHelper.AdjustElement(RibbonBottomRight.gameObject, rightRibbonAnchor, TopLineClaim.gameObject, PositionHelper.Center, new Axis[] { Axis.X });
        PositionHelper.AdjustElement(RibbonBottomLeft.gameObject, new Vector3(0.5f, 1.0f, 0.5f), RibbonTopLeft.gameObject, PositionHelper.Bottom, new Axis[] { Axis.Y });
        PositionHelper.AdjustElement(RibbonBottomRight.gameObject, new Vector3(0.5f, 1.0f, 0.5f), RibbonTopRight.gameObject, PositionHelper.Bottom, new Axis[] { Axis.Y });

        GoldDoublerUnlimited.transform.localScale = ConvertHelper.LerpBetween(new Vector3(0.9f, 0.9f, 1.0f), Vector3.one, ConvertHelper.AspectRatio.ar3_4, ConvertHelper.AspectRatio.ar9_16);
        PositionHelper.AdjustSizePerserveAspect(TopLineUnlimitedGD.gameObject, background, Axis.X, 0.8f, new Axis[] { Axis.X, Axis.Y });
        PositionHelper.AdjustSizePerserveAspect(BottomLineUnlimitedGD.gameObject, background, Axis.X, 0.8f, new Axis[] { Axis.X, Axis.Y });

        PositionHelper.AdjustSizePerserveAspect(BottomGradientMiddle, TopLineClaim.gameObject, Axis.X, 0.6f, new Axis[] { Axis.X });
        PositionHelper.AdjustElement(BottomGradientLeft, PositionHelper.Right, BottomGradientMiddle, PositionHelper.Left, new Axis[] { Axis.X });
        PositionHelper.AdjustElement(BottomGradientRight, PositionHelper.Left, BottomGradientMiddle, PositionHelper.Right, new Axis[] { Axis.X });

        BuyGoldDoublerButton.transform.localPosition = BuyGoldDoublerButtonPosition;
        PositionHelper.AdjustCompound(BuyGoldDoublerButton.gameObject, PositionHelper.Center, GoldRing.gameObject, PositionHelper.Center, new Axis[] { Axis.X });
        ClaimGoldDoublerButton.transform.localPosition = ClaimGoldDoublerButtonPosition;
        PositionHelper.AdjustButton(ClaimGoldDoublerButton.gameObject, PositionHelper.Center, GoldRing.gameObject, PositionHelper.Center, new Axis[] { Axis.X });
        RefreshButton.transform.localPosition = RefreshButtonPosition;
        PositionHelper.AdjustCompound(RefreshButton.gameObject, PositionHelper.Center, GoldRing.gameObject, PositionHelper.Center, new Axis[] { Axis.X });
        ClaimGoldButton.transform.localPosition = ClaimButtonPosition;
        // The gold claim button sits with its right edge slightly beyond the right end of the
        // bottom gradient.
        PositionHelper.AdjustButton(ClaimGoldButton.gameObject, PositionHelper.Right, BottomGradientRight, new Vector3(1.05f, 0.0f, 0.0f), new Axis[] { Axis.X });
        BuyUnlimitedButton.transform.localPosition = BuyUnlimitedButtonPosition;
        PositionHelper.AdjustButton(BuyUnlimitedButton.gameObject, PositionHelper.Center, BottomLineUnlimitedGD.gameObject, new Vector3(0.5f, 0.6f, 0.0f), new Axis[] { Axis.X, Axis.Y });
        PositionHelper.AdjustElement(ClaimGoldIcon.gameObject, PositionHelper.Center, BottomGradientLeft, PositionHelper.Center, new Axis[] { Axis.X, Axis.Y });

        float textWidth = PositionHelper.GetSize(MainMenuManager.Instance.MenuCamera).x * 0.6f;
        TextHelper.WrapLines(MainText, textWidth);
        TextHelper.WrapLines(ClaimGoldClaimedText, textWidth);

        Timer.SetSize(TimerValueCharacterSize);
        // The countdown is centred on the gold ring, slightly below its middle.
        PositionHelper.AdjustElement(Timer.gameObject, PositionHelper.Center, GoldRing.gameObject, new Vector3(0.5f, 0.48f, 0.0f), new Axis[] { Axis.X, Axis.Y });
        PositionHelper.AdjustElement(UnlimitedBuyText.gameObject, new Vector3(0.5f, 0.3f, 0.0f), GoldDoublerUnlimited.gameObject, new Vector3(0.5f, 0.65f, 0.0f), new Axis[] { Axis.X, Axis.Y });
    }

    /// <summary>
    /// Flow for the paid timed doubler: it posts the start event, waits for a time sync with a
    /// loading screen, opens the Google Play purchase tied to the user UUID, and then has the
    /// server verify the receipt. Analytics run only on a positive verification.
    /// </summary>
    public void BuyGoldDoubler()
    {
		SwrveEventsDictionary.MONETIZATION_STORE_GOLD_DOUBLER_START_PURCHASE.post();
		// There is a delay between fetching server time and completing the purchase flow. Make sure we synced the time again.
		SmartfoxScheduler.Instance.OnSynchronizeWithLoading(() => {
            string time = StringEncoder.EncodeDateTime(SFSAPIData.ServerTime.AddSeconds(GetNewExpirationDateIntervalSeconds(UserInterface.CurrentUser.GoldDoublerNumRefreshes)));
            InAppBillingAND.Instance.PurchaseProduct(BalanceInterface.GetCurrentBalance().GoldDoublerInAppID, UserInterface.CurrentUser.UUID, delegate(GooglePurchase.GooglePurchaseState status, string token, string signature, string purchaseToken) {
				if (status == GooglePurchase.GooglePurchaseState.PURCHASED) {
					// The loading overlay covers the server receipt check and is hidden when that
					// check answers.
					Loading.Instance.Show(this, 3, "");
					PurchaseFlow.RegisterReceipt(purchaseToken, BalanceInterface.GetCurrentBalance().GoldDoublerInAppID, delegate(SFSAPIExtensionInternal.IAP_VERIFICATION_STATUS result) {
						Debug.LogError("PurchaseFlow.RegisterAndCheckReceipt finish");
						Loading.Instance.Hide(this);
						PurchaseFlow.ShowInfoDialogAfterPayment(false, result);
						if(result == SFSAPIExtensionInternal.IAP_VERIFICATION_STATUS.POSITIVE)
						{
							SwrveEventsDictionary.MONETIZATION_STORE_GOLD_DOUBLER_COMPLETE_PURCHASE.post();
							// When the store returned both a token and a signature, the purchase
							// is reported to Swrve as a Google Play IAP; otherwise it is reported
							// as a plain IAP of quantity 1 with price and currency.
							if(signature != null && token != null)
								SwrveComponent.Instance.SDK.IapGooglePlay("GoldDoubler", InAppBillingAND.Instance.GetPriceDouble(BalanceInterface.GetCurrentBalance().GoldDoublerInAppID), InAppBillingAND.Instance.GetCurrencyCode(BalanceInterface.GetCurrentBalance().GoldDoublerInAppID), token, signature);
							else
								SwrveComponent.Instance.SDK.Iap(1, "GoldDoubler", InAppBillingAND.Instance.GetPriceDouble(BalanceInterface.GetCurrentBalance().GoldDoublerInAppID), InAppBillingAND.Instance.GetCurrencyCode(BalanceInterface.GetCurrentBalance().GoldDoublerInAppID));
							SwrveUserPreferences.updateGoldDoublerActive();
							SwrveUserPreferences.commitProperties();
							
							// AppsFlyer purchase event with the store currency, the revenue as a
							// string and a quantity of 1.
							Dictionary<string, string> eventValues = new Dictionary<string, string>();
							eventValues.Add(AFInAppEvents.CURRENCY,InAppBillingAND.Instance.GetCurrencyCode(BalanceInterface.GetCurrentBalance().GoldDoublerInAppID));
							eventValues.Add(AFInAppEvents.REVENUE, InAppBillingAND.Instance.GetPriceDouble(BalanceInterface.GetCurrentBalance().GoldDoublerInAppID).ToString());
							eventValues.Add(AFInAppEvents.QUANTITY,"1");
							
							AppsFlyer.trackRichEvent (AFInAppEvents.PURCHASE, eventValues);
						}
						else if(result != SFSAPIExtensionInternal.IAP_VERIFICATION_STATUS.PENDING)
						{
							if (SwrveEventsDictionary.MONETIZATION_STORE_PURCHASE_VERIFICATION_FAILED != null)
								SwrveEventsDictionary.MONETIZATION_STORE_PURCHASE_VERIFICATION_FAILED.post (new Tuple<string, string>("product_type", "gold_doubler"), new Tuple<string, string>("product_name", "gold_doubler"));
						}
					});
				} 
				else {
					// Every purchase state other than PURCHASED is treated as a cancel: it posts
					// the cancel event and shows a one-button dialog from dialog slot 1.
					SwrveEventsDictionary.MONETIZATION_STORE_GOLD_DOUBLER_CANCEL_PURCHASE.post();
					((DialogBox)MainMenuManager.Instance.dialogs[1] as DialogBox).Show(LanguageManager.Instance.Text[Sheet.Interface, 355], LanguageManager.Instance.Text[Sheet.Interface, 420], delegate(DialogWindow dialogFail, int buttonFail) {
						dialogFail.Hide();
					}, DialogBox.ahh.One, true);
					((DialogBox)MainMenuManager.Instance.dialogs[1] as DialogBox).SetTextForButton(0, LanguageManager.Instance.Text[Sheet.Interface, 470]);
				}
			});
		});
    }

	/// <summary>
	/// Same store, receipt and analytics flow as BuyGoldDoubler, but for the permanent product.
	/// Here Swrve is given the product ID as the item name, and a positive result switches the
	/// panel to permanent mode through AnimateClaimGoldDoublerUnlimited.
	/// </summary>
	public void BuyGoldDoublerUnlimited()
	{
		SmartfoxScheduler.Instance.OnSynchronizeWithLoading(() => {
						SwrveEventsDictionary.MONETIZATION_STORE_GOLD_DOUBLER_PERM_START_PURCHASE.post();
						InAppBillingAND.Instance.PurchaseProduct(BalanceInterface.GetCurrentBalance().GoldDoublerUnlimitedInAppID, UserInterface.CurrentUser.UUID, delegate(GooglePurchase.GooglePurchaseState status, string token, string signature, string purchaseToken) {
							if (status == GooglePurchase.GooglePurchaseState.PURCHASED) {
									PurchaseFlow.RegisterReceipt(purchaseToken, BalanceInterface.GetCurrentBalance().GoldDoublerUnlimitedInAppID, delegate(SFSAPIExtensionInternal.IAP_VERIFICATION_STATUS result) {
											Debug.LogError("PurchaseFlow.RegisterAndCheckReceipt finish");
											Loading.Instance.Hide(this);
											PurchaseFlow.ShowInfoDialogAfterPayment(false, result);
											if(result == SFSAPIExtensionInternal.IAP_VERIFICATION_STATUS.POSITIVE){
												SwrveEventsDictionary.MONETIZATION_STORE_GOLD_DOUBLER_PERM_COMPLETE_PURCHASE.post();
												if(signature != null && token != null)
													SwrveComponent.Instance.SDK.IapGooglePlay(BalanceInterface.GetCurrentBalance().GoldDoublerUnlimitedInAppID, InAppBillingAND.Instance.GetPriceDouble(BalanceInterface.GetCurrentBalance().GoldDoublerUnlimitedInAppID), InAppBillingAND.Instance.GetCurrencyCode(BalanceInterface.GetCurrentBalance().GoldDoublerUnlimitedInAppID), token, signature);
												else
													SwrveComponent.Instance.SDK.Iap(1, BalanceInterface.GetCurrentBalance().GoldDoublerUnlimitedInAppID, InAppBillingAND.Instance.GetPriceDouble(BalanceInterface.GetCurrentBalance().GoldDoublerUnlimitedInAppID), InAppBillingAND.Instance.GetCurrencyCode(BalanceInterface.GetCurrentBalance().GoldDoublerUnlimitedInAppID));
												AnimateClaimGoldDoublerUnlimited();
											}
											else if(result != SFSAPIExtensionInternal.IAP_VERIFICATION_STATUS.PENDING)
											{
												if (SwrveEventsDictionary.MONETIZATION_STORE_PURCHASE_VERIFICATION_FAILED != null)
													SwrveEventsDictionary.MONETIZATION_STORE_PURCHASE_VERIFICATION_FAILED.post (new Tuple<string, string>("product_type", "gold_doubler"), new Tuple<string, string>("product_name", "gold_doubler_eternal"));
											}
									});
							} 
							else {
									SwrveEventsDictionary.MONETIZATION_STORE_GOLD_DOUBLER_PERM_CANCEL_PURCHASE.post();
									((DialogBox)MainMenuManager.Instance.dialogs[1] as DialogBox).Show(LanguageManager.Instance.Text[Sheet.Interface, 355], LanguageManager.Instance.Text[Sheet.Interface, 420], delegate(DialogWindow dialogFail, int buttonFail) {
											dialogFail.Hide();
									}, DialogBox.ahh.One, true);
									((DialogBox)MainMenuManager.Instance.dialogs[1] as DialogBox).SetTextForButton(0, LanguageManager.Instance.Text[Sheet.Interface, 470]);
							}
					});  
		});
	}

    /// <summary>
    /// Starts a new timed period. A pending free claim is used without payment; otherwise the
    /// diamond purchase flow runs first. Both paths play the fire effect, animate the ring to full
    /// and then call ClaimGoldDoubler. The refresh button is disabled at once so it cannot be
    /// pressed again during the flow.
    /// </summary>
    public void RefreshGoldDoubler()
    {
        RefreshButton.ChangeState(ButtonState.Nonactive);
		// The time-change particle starts 0.6 s after the activation effect; the activation effect
		// fades in over 0.1 s, holds for 2 s and fades out over 0.3 s.
		Scheduler.Instance.AddTask(0.6f, () => {
			ParticleManager.Instance.RunParticlesOnGameObject(ParticleManager.Instance.GoldDoublerTimeChange, MainPart, new Vector3(0.0f, 0.0f, 0.45f), true, 5.0f, 2.5f, 5.0f);
		});
        GameObject fireEffect = ParticleManager.Instance.RunParticlesOnGameObject(ParticleManager.Instance.GoldDoublerActivate, MainPart, new Vector3(0.0f, 0.0f, 0.499f), true, 5.0f, 2.5f, 5.0f);
        TransformManager.Instance.AddTransform(fireEffect, new ITransform[] {
            new RecursiveVisibilityTransform(1.0f, 0.1f), 
            new Wait(2.0f), 
            new RecursiveVisibilityTransform(0.0f, 0.3f) 
        });

        if (HasGoldDoublerToClaim)
        {
            SmartfoxScheduler.Instance.OnSynchronizeWithLoading(() => {
                string time = StringEncoder.EncodeDateTime(SFSAPIData.ServerTime.AddSeconds(GetNewExpirationDateIntervalSeconds(UserInterface.CurrentUser.GoldDoublerNumRefreshes)));
                // The free claim is consumed before the animation starts, so the panel state no
                // longer offers it.
                UserInterface.CurrentUser.GoldDoublerCanClaim = false;
		        SwrveUserPreferences.updateHasGoldDoubler();
		        SwrveUserPreferences.commitProperties();
                AnimateRefresh(1.0f, () =>
                {
                    ClaimGoldDoubler(time);
                    RefreshButton.ChangeState(ButtonState.Active);
                });
				SwrveEventsDictionary.MONETIZATION_STORE_GOLD_DOUBLER_CLAIM.post();
            });
        }
        else
        {
            SmartfoxScheduler.Instance.OnSynchronizeWithLoading(() => {
                string time = StringEncoder.EncodeDateTime(SFSAPIData.ServerTime.AddSeconds(GetNewExpirationDateIntervalSeconds(UserInterface.CurrentUser.GoldDoublerNumRefreshes)));
                // The rest of this branch runs only in the purchase flow's success callback: the
                // player bar switches tab, the timer fades out after 1 s, and the ring fills.
                PurchaseFlow.Start(PurchaseType.GoldDoubler, null, PurchaseCurrency.Diamonds, GoldDoublerRefreshPrice, delegate { 
                    PlayerBar.Instance.MoveToTab("Tab3");
		            SwrveUserPreferences.updateGoldDoublerActive();
		            SwrveUserPreferences.commitProperties();
                    TransformManager.Instance.AddTransform(Timer.gameObject, new ITransform[] 
                    { 
                        new Wait(1.0f), 
                        new RecursiveVisibilityTransform(0.0f, 0.3f) 
                    });
                    AnimateRefresh(1.0f, () =>
                    { 
                        ClaimGoldDoubler(time);
                        // After claiming, the refresh button is re-enabled and the timer fades
                        // back in, 2 s later.
                        Scheduler.Instance.AddTask(2.0f, () =>
                        {
                            RefreshButton.ChangeState(ButtonState.Active);
                            TransformManager.Instance.AddTransform(Timer.gameObject, new ITransform[]
                            {
                                new RecursiveVisibilityTransform(1.0f, 0.3f)
                            });
                        });
                    });
                });
            });
        }
    }

    /// <summary>
    /// Pays out the stored gold and sets it to zero locally before the server sync. The panel is
    /// rebuilt only if the sync reports no error.
    /// </summary>
    public void ClaimGold()
    {
		PurchaseFlow.AddGold(UserInterface.CurrentUser.GoldDoublerGold, true);
		SwrveEventsDictionary.MONETIZATION_STORE_GOLD_DOUBLER_CLAIM_GOLD.post();
        UserInterface.CurrentUser.GoldDoublerGoldValue = 0;
        AvatarPart.MainAvatar.SetGoldDoublerStatus();
        PlayerInfoSynchronizer.Synchronize((response) => { if (response == SFSAPIResponseErrorCode.None) { SetGoldDoublerMode(); } });
    }

    /// <summary>
    /// Schedules the expiry task at the stored expiration date and sets up a notification
    /// MinutesToNotification minutes before it; it does nothing while the date is "-1". When the
    /// task fires, a live panel handles it through GoldDoublerTimedOut; with no panel, the same
    /// user fields are reset here.
    /// </summary>
    public static void SetGoldDoublerTimer()
    {
        if (UserInterface.CurrentUser.GoldDoublerExpirationDate == "-1") { return; }
        DateTime expirationTime = StringEncoder.DecodeDateTime(UserInterface.CurrentUser.GoldDoublerExpirationDate);
        SmartfoxScheduler.Instance.OnSynchronize(() =>
        {
            SmartfoxScheduler.Instance.AddTask(taskID, expirationTime, new ActionDelegate(() =>
            {
                if (instance)
                {
                    instance.GoldDoublerTimedOut();
                }
                else
                {
                    UserInterface.CurrentUser.GoldDoublerExpirationDate = "-1";
					UserInterface.CurrentUser.GoldDoublerNumRefreshes = 0;
					UserInterface.CurrentUser.SwrveData.GoldDoubler_streak = 0;
			        SwrveUserPreferences.updateGoldDoublerActive();
			        SwrveUserPreferences.commitProperties();
                    if (AvatarPart.MainAvatar != null)
                    {
                        AvatarPart.MainAvatar.SetGoldDoublerStatus();
                    }
                }
            }));
            // Read after AddTask, so this is the time to the newly scheduled expiry.
            initialTimerSeconds = SmartfoxScheduler.Instance.GetTask(taskID).TimeToNextRun;
            NotificationCenter.Instance.ParseNotification(NotificationType.GoldDoubler, LanguageManager.Instance.Text[Sheet.Interface, 446].ToString(), 3.0f, 0.0f, expirationTime.Subtract(TimeSpan.FromMinutes(MinutesToNotification)));
        });
    }

    bool isDuringRefreshAnimation = false;

    /// <summary>
    /// Ends the timed period: it clears the expiration date, the refresh count and the streak, and
    /// then updates analytics, the avatar and the server.
    /// </summary>
    private void GoldDoublerTimedOut()
    {
        // An expiry during the ring-fill animation is ignored, because the claim at the end of
        // that animation writes a new expiration date.
        if (isDuringRefreshAnimation)
        {
			return; // Timer will be reseted after refresh animation
        }

        UserInterface.CurrentUser.GoldDoublerExpirationDate = "-1";
		UserInterface.CurrentUser.SwrveData.GoldDoubler_streak = 0;
		UserInterface.CurrentUser.GoldDoublerNumRefreshes = 0;
		SwrveUserPreferences.updateGoldDoublerActive();
		SwrveUserPreferences.commitProperties();
        // The panel is rebuilt only while the player bar has a current tab.
        if (!string.IsNullOrEmpty(PlayerBar.Instance.CurrentTab)) { SetGoldDoublerMode(); }
        AvatarPart.MainAvatar.SetGoldDoublerStatus();
        PlayerInfoSynchronizer.Synchronize((response) => { });
    }

    /// <summary>
    /// Length of the next period in seconds; for example, with a start of 150 minutes, a step of 60
    /// minutes and numRefreshes = 1, it is 9000 + 3600 = 12600 seconds.
    /// </summary>
    public static float GetNewExpirationDateIntervalSeconds(int numRefreshes)
    {
        return GoldDoublerStartingTimeMinutes * 60.0f + GoldDoublerStepMinutes * 60.0f * numRefreshes;
    }

    /// <summary>
    /// Starts a new timed period: it sets the expiration, increments the refresh count and streak,
    /// then sets the refresh date. When the clock is synchronized, the interval is recomputed
    /// from server time using the count before the increment. Otherwise the caller's precomputed string
    /// is used. It then reschedules the expiry task, rebuilds the panel and syncs to the server.
    /// </summary>
    public void ClaimGoldDoubler(string experationTime)
    {
        UserInterface.CurrentUser.GoldDoublerExpirationDate = SmartfoxScheduler.Instance.IsTimeSynchronized() ? StringEncoder.EncodeDateTime(SFSAPIData.ServerTime.AddSeconds(GetNewExpirationDateIntervalSeconds(UserInterface.CurrentUser.GoldDoublerNumRefreshes))) : experationTime;
        // The increment stops short of int.MaxValue, so the count cannot overflow.
        if (UserInterface.CurrentUser.GoldDoublerNumRefreshes < int.MaxValue - 1) { ++UserInterface.CurrentUser.GoldDoublerNumRefreshes; }
        UserInterface.CurrentUser.SwrveData.incrementGoldDoublerStreak();
        UserInterface.CurrentUser.GoldDoublerRefreshDate = StringEncoder.EncodeDateTime(SFSAPIData.ServerTime);
        SetGoldDoublerTimer();
        SetGoldDoublerMode();
        AvatarPart.MainAvatar.SetGoldDoublerStatus();
        PlayerInfoSynchronizer.Synchronize((response) => { });
    }

	/// <summary>
	/// During a timed period, the ring is first animated past full, to 1.34, before the permanent
	/// mode is applied; otherwise the permanent mode is applied at once.
	/// </summary>
	private void AnimateClaimGoldDoublerUnlimited()
	{
		if (GoldDoublerActive) {
			AnimateRefresh(1.34f, ClaimGoldDoublerUnlimited);
		} else {
			ClaimGoldDoublerUnlimited();
		}
	}

	public void ClaimGoldDoublerUnlimited()
	{
		UserInterface.CurrentUser.GoldDoublerUnlimited = true;
		SetGoldDoublerMode();
		AvatarPart.MainAvatar.SetGoldDoublerStatus();
		PlayerInfoSynchronizer.Synchronize((response) => { });
	}

	GameObject hyperactiveEffectParticle = null;
    /// <summary>
    /// The ring turns 1 degree per beat: at 90 BPM, that is every 60 / 90 ≈ 0.667 s.
    /// </summary>
    private const float BPM = 90f;
	/// <summary>
	/// Scheduler ID of the periodic ring rotation; -1 means none has been started.
	/// </summary>
	private int goldRightAnimationSchedulerID = -1;
	/// <summary>
	/// Any previous rotation is cancelled first, so repeated calls from SetGoldDoublerMode do not
	/// stack several rotations.
	/// </summary>
	private void StartAnimatingGoldRing()
	{
		StopAnimatingGoldRing();
		goldRightAnimationSchedulerID = Scheduler.Instance.AddPeriodicTask(60.0f/BPM, gameObject, () => {
			GoldRing.transform.RotateAround(GoldRing.transform.position, GoldRing.transform.forward, -1.0f);
		}, null);
	}

	private void StopAnimatingGoldRing()
	{
		Scheduler.Instance.CancelTask(goldRightAnimationSchedulerID);
	}

    private float progressValue = 0.0f;

    /// <summary>
    /// Progress is the remaining time divided by the full period, measured from the refresh date to
    /// the expiration date; for example, 3600 s left of 14400 s gives 0.25. It is not written while
    /// a refresh animation controls the ring.
    /// </summary>
    private void UpdateSteelRingAnimation()
    {
        float timeToGo = SmartfoxScheduler.Instance.GetTask(taskID).TimeToNextRun;
        float remainingTime = (float)(StringEncoder.DecodeDateTime(UserInterface.CurrentUser.GoldDoublerExpirationDate) - StringEncoder.DecodeDateTime(UserInterface.CurrentUser.GoldDoublerRefreshDate)).TotalSeconds;
        if (!isDuringRefreshAnimation)
        {
            progressValue = timeToGo / remainingTime;
            SetProgress(progressValue);
        }
    }

    /// <summary>
    /// Maps progress onto three quarters of the circle: at 1.0 the slice is 0.25 and the marker is
    /// at 45 − 270 = −225°, and at 0 the slice is 1 and the marker is at 45°. progressValue keeps
    /// the unscaled value for later animations.
    /// </summary>
    private void SetProgress(float progress)
    {
        progressValue = progress;
        progress = progress * 0.75f;

        SteelRing.transform.localRotation = Quaternion.Euler(0, 0, 135);
        SteelRing.GetComponent<Renderer>().material.SetFloat("_Slice", 1 - progress);

        Vector3 euler = ProgressMarker.transform.localEulerAngles;
        euler.z = 45 - 360 * progress;
        ProgressMarker.transform.localEulerAngles = euler;
    }

    private int progressTransformID = -1;

    /// <summary>
    /// Sets the flag that pauses per-frame progress and expiry handling, then animates to v. The
    /// duration grows with the distance to travel; for example, from 0.4 to 1.0 the duration is 0.6
    /// × 1.5 = 0.9 s.
    /// </summary>
    private void AnimateRefresh(float v = 1.0f, ActionDelegate onFinish = null)
    {
        isDuringRefreshAnimation = true;

        float progressDifferenceToFillRingSpeed = 1.5f; // ratio between progress difference and refresh time
        float differenceAbsoluteValue = Mathf.Abs(v - progressValue);
        float animationTime = differenceAbsoluteValue * progressDifferenceToFillRingSpeed;
        AnimateProgressBarValue(v, animationTime, onFinish);
    }

    /// <summary>
    /// Cancels any running progress animation so that two animations never write the ring at once.
    /// It then moves progressValue linearly to v through SetProgress. When the list finishes, it
    /// clears the refresh flag and runs onFinish.
    /// </summary>
    private void AnimateProgressBarValue(float v, float time, ActionDelegate onFinish = null)
    {
        TransformManager.Instance.Cancel(progressTransformID);
        LinearFloatTransformParam<GoldDoublerItem> transformParam = new LinearFloatTransformParam<GoldDoublerItem>(v, time, true, t => t, gd => gd.progressValue, (gd, val) => { gd.SetProgress(val); });
        progressTransformID = TransformManager.Instance.AddTransform(gameObject, delegate(int id2, GameObject obj2, ITransform transform2, TransformEventType t2) {
            if (t2 == TransformEventType.OnListFinished) {
                isDuringRefreshAnimation = false;
                if (onFinish != null) { onFinish(); }
            }
        }, gameObject, new ITransform[]
        {
            transformParam
        });
    }
}
