/*
 * Drives the gold doubler panel, which shows a timed or unlimited doubler, buys or refreshes it
 * and pays out the gold it has saved up. All lasting state lives on UserInterface.CurrentUser: the
 * expiration date string ("-1" means none), refresh count, refresh date, unlimited flag,
 * free-claim flag and saved gold. Purchase, refresh and claim paths compute a new expiry from
 * server time and hand it to ClaimGoldDoubler. ClaimGoldDoubler schedules the expiry task through
 * SetGoldDoublerTimer, and that task later resets the state. SetGoldDoublerMode turns that state
 * into visible parts and layout. Initialize must run before DoInitialize, because the mode code
 * uses the Timer and the buttons that Initialize creates.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using P2T.Storage;
using ST;

public class GoldDoublerItem : DynamicTableElement
{
	/// <summary>
	/// Key of the SmartfoxScheduler task that fires at expiry; its NextRunTime and TimeToNextRun
	/// also feed the countdown timer and the progress ring.
	/// </summary>
	public const string taskID = "golddoubler";
	public const string notificationTaskID = "golddoubler_notification";

	/// <summary>
	/// Seconds left on the expiry task at the moment SetGoldDoublerTimer last scheduled it.
	/// </summary>
	static float initialTimerSeconds;
	
	#region Parts
	
	/////////// TOP
	
	public GameObject TopPart;
	/// <summary>
	/// Parent of BuyUnlimitedButton; FitToResolution scales it by aspect ratio.
	/// </summary>
	public GameObject GoldDoublerUnlimited;
	[SerializeField]
	TextMeshWrapper MainText;
	[SerializeField]
	TextMeshWrapper UnlimitedActiveInfoText;
	[SerializeField]
	TextMeshWrapper UnlimitedBuyText;
	[SerializeField]
	tk2dSprite TopLineUnlimitedGD;
	[SerializeField]
	tk2dSprite BottomLineUnlimitedGD;
	
	/////////// MAIN
	
	public GameObject MainPart;
	
	/// <summary>
	/// Not serialized: Initialize creates it, and SetGoldDoublerMode and FitToResolution
	/// dereference it.
	/// </summary>
	private TimerComponent Timer;
	
	[SerializeField]
	private GameObject Range;
	
	[SerializeField]
	private GameObject SteelRing;
	
	[SerializeField]
	private GameObject ProgressMarker;
	
	[SerializeField]
	private tk2dSprite GoldRing;
	[SerializeField]
	private tk2dSprite GoldenCrowns;
	
	//UnlimitedStuff:
	
	[SerializeField]
	private TextMeshWrapper UnlimitedActiveText;
	
	// Low percentage texts
	
	[SerializeField]
	private TextMeshWrapper BuyPriceText;
	
	// Regular gold doubler
	
	[SerializeField]
	private TextMeshWrapper RangeLowText;
	[SerializeField]
	private TextMeshWrapper RangeHighText;
	

	/////////// BOTTOM
	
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
	
	[SerializeField]
	private GameObject BottomGradientLeft;
	[SerializeField]
	private GameObject BottomGradientMiddle;
	[SerializeField]
	private GameObject BottomGradientRight;
	
	#endregion
	
	#region Buttons
	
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
	
	#endregion
	
	#region ValueSettings
	
	float UnlimitedActiveTextSize
	{
		get {
			return 4f;
		}
	}
	
	/// <summary>
	/// Slightly larger characters on iPhone, smaller elsewhere.
	/// </summary>
	float ClaimGoldTextCharacterSize
	{
		get {
			return CardDynamicAssets.IsThisIPhone () ? 2.3f : 2f;
		}
	}
	
	float LargeButtonTextSize
	{
		get {
			return 2.6f;
		}
	}
	
	float ClaimButtonTextSize
	{
		get {
			return 1.8f;
		}
	}
	
	/// <summary>
	/// Scale factor that depends on the device, in the same way as the claim text size.
	/// </summary>
	float LineClaimScale
	{ 
		get {
			return CardDynamicAssets.IsThisIPhone () ? 0.33f : 0.4f;
		}
	}
	
	float CurrencyNameTextSize
	{
		get {
			return 2.3f;
		}
	}
	
	/// <summary>
	/// Permanent ownership flag, stored apart from the expiration date.
	/// </summary>
	public static bool GoldDoublerForever
	{
		get {		
			return UserInterface.CurrentUser.GoldDoublerUnlimited;
		}
	}
	
	/// <summary>
	/// True when any expiry other than "-1" is stored or unlimited is owned, so unlimited counts as
	/// active. That is why many checks pair it with !GoldDoublerForever to mean "a timed doubler is
	/// running".
	/// </summary>
	public static bool GoldDoublerActive
	{
		get {		
			return UserInterface.CurrentUser.GoldDoublerExpirationDate != "-1" || UserInterface.CurrentUser.GoldDoublerUnlimited;
		}
	}
	
	/// <summary>
	/// Minutes before expiry at which SetGoldDoublerTimer schedules the local notification.
	/// </summary>
	public static int MinutesToNotification
	{
		get {
			return BalanceInterface.GetCurrentBalance ().GoldDoublerTimeToNotification;
		}
	}
	
	/// <summary>
	/// Returns seconds, the same span as GetNewExpirationDateIntervalSeconds for the current
	/// refresh count, truncated to int. For example, with a 120-minute start, a 30-minute step and
	/// 3 refreshes: 7200 + 5400 = 12600.
	/// </summary>
	public static int RefreshMaxHoursSecondsDebug
	{
		get {
			return (int)(GoldDoublerStartingTimeMinutes * 60f
					+ UserInterface.CurrentUser.GoldDoublerNumRefreshes * GoldDoublerStepMinutes * 60f);
		}
	}
	
	/// <summary>
	/// Gold saved up by the doubler; any positive amount shows the bottom claim section.
	/// </summary>
	bool HasGoldToClaim
	{
		get {
			return UserInterface.CurrentUser.GoldDoublerGold > 0;
		}
	}
	
	/// <summary>
	/// A free doubler claim is pending; it replaces the buy button and makes a refresh free of
	/// diamonds.
	/// </summary>
	bool HasGoldDoublerToClaim
	{
		get {
			return UserInterface.CurrentUser.GoldDoublerCanClaim;
		}
	}
    
    /// <summary>
    /// Whole hours for the current refresh count, truncated. For example, (120 + 3*30) / 60 = 3.5
    /// gives 3.
    /// </summary>
    int RefreshMaxHoursValue
	{
		get { 
			return (int)((GoldDoublerStartingTimeMinutes // how much minutes did it initialy take
							+ UserInterface.CurrentUser.GoldDoublerNumRefreshes * GoldDoublerStepMinutes)/60f); // how much time did we add
		}
	}
	
	/// <summary>
	/// Caps the display at "99+" once the hours exceed 99.
	/// </summary>
	string RefreshMaxHoursValueString
	{
		get {
			return RefreshMaxHoursValue > 99 ? "99+" : RefreshMaxHoursValue.ToString ();
		}
	}
	
	/// <summary>
	/// Uses the store's localized price once billing info is retrieved, and a fixed fallback string
	/// until then.
	/// </summary>
	string GoldDoublerBuyPriceString
	{
		get {
			if (InAppBillingAND.Instance.IsInfoRetrieved) {
				return InAppBillingAND.Instance.GetInfoById (BalanceInterface.GetCurrentBalance ().GoldDoublerInAppID).price;
			} else {
				return "5.99";
			}
		}
	}
	
	string GoldDoublerBuyForeverPrice
	{
		get {
			if (InAppBillingAND.Instance.IsInfoRetrieved) {
				return InAppBillingAND.Instance.GetInfoById (BalanceInterface.GetCurrentBalance ().GoldDoublerUnlimitedInAppID).price;
			} else {
				return "19.99 USD";
			}
		}
	}
	
	string GoldDoublerBuyPriceCurrencyNameString
	{
		get {
			return string.Empty;
		}
	}
	
	/// <summary>
	/// Combines the balance hours and minutes into minutes; for example, 2 h 15 m gives 135.
	/// </summary>
	public static float GoldDoublerStartingTimeMinutes
	{
		get {
			return BalanceInterface.GetCurrentBalance().GoldDoublerStartTimeH * 60 + BalanceInterface.GetCurrentBalance().GoldDoublerStartTimeM;
		}
	}
	
	/// <summary>
	/// Minutes added to the doubler duration for each earlier refresh, built the same way as the
	/// starting time.
	/// </summary>
	public static float GoldDoublerStepMinutes
	{
		get {
			return BalanceInterface.GetCurrentBalance().GoldDoublerStepTimeH * 60 + BalanceInterface.GetCurrentBalance().GoldDoublerStepTimeM;
		}
	}
	
	public int GoldDoublerRefreshPrice
	{
		get {
			return BalanceInterface.GetCurrentBalance ().GoldDoublerRefreshCost;
		}
	}
	
    #endregion
	
	#region Unity
	
	/// <summary>
	/// Stores this element as the static instance, so the expiry callback can reach it, then
	/// renders the current state.
	/// </summary>
	protected override void DoInitialize (DynamicTableElementData data)
	{
		base.DoInitialize(data);
		instance = this;
		SetGoldDoublerMode ();
	}
	
	/// <summary>
	/// Cancels the Scheduler tasks that have this gameObject as owner, such as the periodic gold
	/// ring rotation.
	/// </summary>
	protected override void DoClear ()
	{
		base.DoClear();
		Scheduler.Instance.CancelTasksFromOwner(gameObject);
	}
    
	/// <summary>
	/// Creates the runtime buttons and a countdown timer aimed at the expiry task's next run time.
	/// </summary>
	public void Initialize()
	{
		CreateButtons();
		Timer = TimerComponent.Create(MainPart.transform, TimerValueCharacterSize, SmartfoxScheduler.Instance.GetTask(taskID).NextRunTime);
	}
	
	/// <summary>
	/// The progress ring is recomputed every frame, but only while a timed doubler runs.
	/// </summary>
	public void Update ()
	{
		if (GoldDoublerActive && !GoldDoublerForever) {
			UpdateSteelRingAnimation();
		}
	}

	/// <summary>
	/// On resume, time has passed, so the whole view is rebuilt from the stored state.
	/// </summary>
	public void OnApplicationPause (bool pause)
	{
		if (!pause) {
			SetGoldDoublerMode ();
		}
	}

	/// <summary>
	/// SetGoldDoublerMode calls SetTexts, so this reloads every localized string.
	/// </summary>
	public void AfterTranslation (Language language)
	{
		SetGoldDoublerMode ();
	}

	// FitToResolution is used to fit UI elements accordingly to changing aspect ratio
	public void FitToResolution ()
	{
		RefreshButton.Recreate ();
		BuyGoldDoublerButton.Recreate ();
        ClaimGoldDoublerButton.Recreate ();
		// The claim button is recreated in Active state and set back to HiperActive afterwards, so
		// it ends in its highlighted state.
		ClaimGoldButton.ChangeState (ButtonState.Active, 0f);
		ClaimGoldButton.Recreate ();
		ClaimGoldButton.ChangeState (ButtonState.HiperActive);
        PositionHelper.AdjustSizePerserveAspect (TopLineClaim.gameObject, PlayerBar.Instance.Background.gameObject, Axis.X, 0.8f, Axis.X, Axis.Y);
		PositionHelper.AdjustSizePerserveAspect (BottomLineClaim.gameObject, PlayerBar.Instance.Background.gameObject, Axis.X, 0.8f, Axis.X, Axis.Y);
		// Scale moves from 0.9 at a 3:4 aspect ratio to 1 at 9:16.
		GoldDoublerUnlimited.transform.localScale = ConvertHelper.LerpBetween (new Vector3 (0.9f, 0.9f, 1f), Vector3.one, ConvertHelper.AspectRatio.ar3_4, ConvertHelper.AspectRatio.ar9_16);
        PositionHelper.AdjustSizePerserveAspect(TopLineUnlimitedGD.gameObject, PlayerBar.Instance.Background.gameObject, Axis.X, 0.8f, Axis.X, Axis.Y);
        PositionHelper.AdjustSizePerserveAspect(BottomLineUnlimitedGD.gameObject, PlayerBar.Instance.Background.gameObject, Axis.X, 0.8f, Axis.X, Axis.Y);
        
		///scale bottomGradientMidle
		PositionHelper.AdjustSizePerserveAspect (BottomGradientMiddle, TopLineClaim.gameObject, Axis.X, 0.6f, Axis.X);
		//align gradient objects
		PositionHelper.AdjustElement (BottomGradientLeft, PositionHelper.Right, BottomGradientMiddle, PositionHelper.Left, Axis.X);
		PositionHelper.AdjustElement (BottomGradientRight, PositionHelper.Left, BottomGradientMiddle, PositionHelper.Right, Axis.X);
		//align refresh and claimGD with rings
		BuyGoldDoublerButton.transform.localPosition = BuyGoldDoublerButtonPosition;
		PositionHelper.AdjustCompound (BuyGoldDoublerButton.gameObject, PositionHelper.Center, GoldRing.gameObject, PositionHelper.Center, Axis.X);
        ClaimGoldDoublerButton.transform.localPosition = ClaimGoldDoublerButtonPosition;
        PositionHelper.AdjustButton(ClaimGoldDoublerButton.gameObject, PositionHelper.Center, GoldRing.gameObject, PositionHelper.Center, Axis.X);
		RefreshButton.transform.localPosition = RefreshButtonPosition;
		PositionHelper.AdjustCompound (RefreshButton.gameObject, PositionHelper.Center, GoldRing.gameObject, PositionHelper.Center, Axis.X);
		//align claim button with gradient right
		ClaimGoldButton.transform.localPosition = ClaimButtonPosition;
		// Aligns the claim button on X with the right gradient, using a 1.05 offset vector.
		PositionHelper.AdjustButton (ClaimGoldButton.gameObject, PositionHelper.Right, BottomGradientRight, new Vector3(1.05f,0f,0f), Axis.X);
		BuyUnlimitedButton.transform.localPosition = BuyUnlimitedButtonPosition;
		PositionHelper.AdjustButton (BuyUnlimitedButton.gameObject, PositionHelper.Left, TopLineUnlimitedGD.gameObject, new Vector3(0.52f,0f,0f), Axis.X);
		//align claim gold icon
		PositionHelper.AdjustElement (ClaimGoldIcon.gameObject, PositionHelper.Center, BottomGradientLeft, PositionHelper.Center, Axis.X, Axis.Y);
		//wrap lines
		TextHelper.WrapLines (MainText, PositionHelper.GetSize (MainMenuManager.Instance.MenuCamera).x * 0.6f);
		// Both texts wrap at 60% of the menu camera width.
		TextHelper.WrapLines (ClaimGoldClaimedText, PositionHelper.GetSize (MainMenuManager.Instance.MenuCamera).x * 0.6f);
		//align timer and mext to unlimited
		Timer.SetSize(TimerValueCharacterSize);
		// The timer is resized and then centred on the gold ring at offset (0.5, 0.48).
		PositionHelper.AdjustElement (Timer.gameObject, PositionHelper.Center, GoldRing.gameObject, new Vector3(0.5f,0.48f,0f), Axis.X, Axis.Y);
		PositionHelper.AdjustElement (UnlimitedBuyText.gameObject, PositionHelper.Right, TopLineUnlimitedGD.gameObject, new Vector3(0.48f,0f,0f), Axis.X);
	}

	#endregion
	
	#region Buttons
	
	/// <summary>
	/// Base local positions re-applied by FitToResolution; the z of -0.015 puts each button in
	/// front of its parent, and the refresh button sits 0.666 lower.
	/// </summary>
	Vector3 ClaimGoldDoublerButtonPosition = new Vector3(0f, 0f, -0.015f);
	Vector3 BuyGoldDoublerButtonPosition = new Vector3(0f, 0f, -0.015f);
	Vector3 RefreshButtonPosition = new Vector3(0f,-0.666f, -0.015f);
	Vector3 ClaimButtonPosition = new Vector3(0f, 0f, -0.015f);
	Vector3 BuyUnlimitedButtonPosition = new Vector3(0f, 0f, -0.015f);
	
	float MainTextCharacterSize= 2.2f;
	float UnlimitedTextSize = 2.1f;
	float ClaimGoldValueCharacterSize = 4f;
	float TimerValueCharacterSize = 6.2f;
	float RangeTextCharacterSize = 2.2f;
	
    /// <summary>
    /// Posts the start event, then waits for server synchronization behind a loading screen before
    /// opening the store. The expiry string is computed before purchasing, from server time and the
    /// current refresh count. On Purchased the sale is reported and ClaimGoldDoubler activates the
    /// doubler; any other status posts a cancel event and shows a one-button failure dialog.
    /// </summary>
    public void BuyGoldDoubler()
	{
		SwrveEventsDictionary.MONETIZATION_STORE_GOLD_DOUBLER_START_PURCHASE.post();
		
		{
			SmartfoxScheduler.Instance.OnSynchronizeWithLoading(()=>{
				
				// ClaimGoldDoubler uses this precomputed value only when time is not synchronized
				// at callback time.
				string time = StringEncoder.EncodeDateTime(SFSAPIData.ServerTime.AddSeconds(GetNewExpirationDateIntervalSeconds(UserInterface.CurrentUser.GoldDoublerNumRefreshes)));
				

				InAppBillingAND.Instance.PurchaseProduct(BalanceInterface.GetCurrentBalance().GoldDoublerInAppID, (GooglePurchase.GooglePurchaseState status, string token, string signature)=>{
					
					if (status == GooglePurchase.GooglePurchaseState.Purchased)
					{
						SwrveEventsDictionary.MONETIZATION_STORE_GOLD_DOUBLER_COMPLETE_PURCHASE.post();
						// A signed Google receipt is reported when both token and signature exist;
						// otherwise a plain purchase record with quantity 1 is sent.
						if (signature != null && token != null) {
                            SwrveComponent.Instance.SDK.IapGooglePlay("GoldDoubler", InAppBillingAND.Instance.GetPriceDouble(BalanceInterface.GetCurrentBalance().GoldDoublerInAppID), InAppBillingAND.Instance.GetCurrencyCode(BalanceInterface.GetCurrentBalance().GoldDoublerInAppID), token, signature);
						} else {
                            SwrveComponent.Instance.SDK.Iap(1, "GoldDoubler", InAppBillingAND.Instance.GetPriceDouble(BalanceInterface.GetCurrentBalance().GoldDoublerInAppID), InAppBillingAND.Instance.GetCurrencyCode(BalanceInterface.GetCurrentBalance().GoldDoublerInAppID));
						}
						
						ClaimGoldDoubler(time);
						
						// Swrve gold doubler active data update
						SwrveUserPreferences.updateGoldDoublerActive();
						SwrveUserPreferences.commitProperties();
						
						// AppsFlyer purchase event carrying the store currency, the revenue as
						// text and quantity "1".
						Dictionary<string,string> eventValues = new Dictionary<string, string>();
						eventValues.Add("af_currency", InAppBillingAND.Instance.GetCurrencyCode(BalanceInterface.GetCurrentBalance().GoldDoublerInAppID));
						eventValues.Add("af_revenue", InAppBillingAND.Instance.GetPriceDouble(BalanceInterface.GetCurrentBalance().GoldDoublerInAppID).ToString());
						eventValues.Add("af_quantity", "1");
						AppsFlyer.trackRichEvent("af_purchase", eventValues);
					}
					else
					{
						SwrveEventsDictionary.MONETIZATION_STORE_GOLD_DOUBLER_CANCEL_PURCHASE.post();
						((DialogBox)MainMenuManager.Instance.dialogs[1]).Show(LanguageManager.Instance.Text[Sheet.Interface, 355], LanguageManager.Instance.Text[Sheet.Interface, 420], (DialogWindow dialogFail, int buttonFail) => {
							dialogFail.Hide();
						}, DialogBox.ab.One);	
						((DialogBox)MainMenuManager.Instance.dialogs[1]).SetTextForButton(0, LanguageManager.Instance.Text[Sheet.Interface, 470]);
					}
					
				});
			});
		}
	}
	
	/// <summary>
	/// Same store flow as BuyGoldDoubler for the unlimited product, but no expiry is computed, and
	/// the start event is posted only after synchronization. Success goes to
	/// AnimateClaimGoldDoublerUnlimited.
	/// </summary>
	public void BuyGoldDoublerUnlimited ()
	{
		{
			SmartfoxScheduler.Instance.OnSynchronizeWithLoading(()=>{
				
				SwrveEventsDictionary.MONETIZATION_STORE_GOLD_DOUBLER_PERM_START_PURCHASE.post();
				
				InAppBillingAND.Instance.PurchaseProduct(BalanceInterface.GetCurrentBalance().GoldDoublerUnlimitedInAppID, (GooglePurchase.GooglePurchaseState status, string token, string signature)=>{
					
					if (status == GooglePurchase.GooglePurchaseState.Purchased)
					{	

						SwrveEventsDictionary.MONETIZATION_STORE_GOLD_DOUBLER_PERM_COMPLETE_PURCHASE.post();
						if (signature != null && token != null) {
                            SwrveComponent.Instance.SDK.IapGooglePlay(BalanceInterface.GetCurrentBalance().GoldDoublerUnlimitedInAppID, InAppBillingAND.Instance.GetPriceDouble(BalanceInterface.GetCurrentBalance().GoldDoublerUnlimitedInAppID), InAppBillingAND.Instance.GetCurrencyCode(BalanceInterface.GetCurrentBalance().GoldDoublerUnlimitedInAppID), token, signature);
						} else {
                            SwrveComponent.Instance.SDK.Iap(1, BalanceInterface.GetCurrentBalance().GoldDoublerUnlimitedInAppID, InAppBillingAND.Instance.GetPriceDouble(BalanceInterface.GetCurrentBalance().GoldDoublerUnlimitedInAppID), InAppBillingAND.Instance.GetCurrencyCode(BalanceInterface.GetCurrentBalance().GoldDoublerUnlimitedInAppID));
						}
						
						AnimateClaimGoldDoublerUnlimited();
					}
					else
					{
						SwrveEventsDictionary.MONETIZATION_STORE_GOLD_DOUBLER_PERM_CANCEL_PURCHASE.post();
						((DialogBox)MainMenuManager.Instance.dialogs[1]).Show(LanguageManager.Instance.Text[Sheet.Interface, 355], LanguageManager.Instance.Text[Sheet.Interface, 420], (DialogWindow dialogFail, int buttonFail) => {
							dialogFail.Hide();
						}, DialogBox.ab.One);	
						((DialogBox)MainMenuManager.Instance.dialogs[1]).SetTextForButton(0, LanguageManager.Instance.Text[Sheet.Interface, 470]);
					}
				});
			});
		}
	}
	
	/// <summary>
	/// Disables the refresh button and plays effects: activate particles fade in over 0.1 s, hold 2
	/// s and fade out over 0.3 s, and time-change particles start 0.6 s later. Then it either takes
	/// the pending free claim or charges diamonds. Both paths animate the ring to full before
	/// claiming.
	/// </summary>
	public void RefreshGoldDoubler ()
    {
        RefreshButton.ChangeState(ButtonState.Nonactive);
        Scheduler.Instance.AddTask (0.6f, () => {
			ParticleManager.Instance.RunParticlesOnGameObject (ParticleManager.Instance.GoldDoublerTimeChange, MainPart, new Vector3 (0f, 0f, 0.45f), true, 5.0f, 2.5f, 5.0f);
		});		
		
		var currentParticle = ParticleManager.Instance.RunParticlesOnGameObject (ParticleManager.Instance.GoldDoublerActivate, MainPart, new Vector3 (0f, 0f, 0.499f), true, 5.0f, 2.5f, 5.0f);
		TransformManager.Instance.AddTransform(currentParticle, new ITransform[] {
			new RecursiveVisibilityTransform(1f, 0.1f),
			new Wait(2f),
			new RecursiveVisibilityTransform(0f, 0.3f)
		});
		
        // Free path: the claim flag is cleared right away, then the ring animates to 1 before
        // ClaimGoldDoubler runs and the button comes back.
        if (HasGoldDoublerToClaim) {
			SmartfoxScheduler.Instance.OnSynchronizeWithLoading (() => {
				// Uses the refresh count before ClaimGoldDoubler increments it. With 0 refreshes
				// the doubler lasts exactly the starting time; each later claim adds one step.
				string time = StringEncoder.EncodeDateTime(SFSAPIData.ServerTime.AddSeconds(GetNewExpirationDateIntervalSeconds(UserInterface.CurrentUser.GoldDoublerNumRefreshes)));
				
				UserInterface.CurrentUser.GoldDoublerCanClaim = false;
				
				// Swrve gold doubler claim 
				SwrveUserPreferences.updateHasGoldDoubler();
				SwrveUserPreferences.commitProperties();
				
				AnimateRefresh (1f, () => {
					ClaimGoldDoubler (time);
					RefreshButton.ChangeState(ButtonState.Active);
				});
				SwrveEventsDictionary.MONETIZATION_STORE_GOLD_DOUBLER_CLAIM.post();
			});
		} else {
			// Paid path: PurchaseFlow charges GoldDoublerRefreshPrice in diamonds. Its success
			// callback hides the timer after 1 s, fills the ring, claims, and 2 s later re-enables
			// the button and fades the timer back in.
			SmartfoxScheduler.Instance.OnSynchronizeWithLoading (() => {
				string time = StringEncoder.EncodeDateTime(SFSAPIData.ServerTime.AddSeconds(GetNewExpirationDateIntervalSeconds(UserInterface.CurrentUser.GoldDoublerNumRefreshes)));
				
				PurchaseFlow.Start (PurchaseType.GoldDoubler, null, PurchaseCurrency.Diamonds, GoldDoublerRefreshPrice, () => {
					PlayerBar.Instance.MoveToTab("Tab3");
					// Swrve gold doubler active data update
					SwrveUserPreferences.updateGoldDoublerActive();
					SwrveUserPreferences.commitProperties();
                    TransformManager.Instance.AddTransform(Timer.gameObject,
                    new ITransform[]{
                    new Wait(1f),
                    new RecursiveVisibilityTransform(0f, 0.3f)});
					AnimateRefresh (1f, () => {
						ClaimGoldDoubler (time);
                        Scheduler.Instance.AddTask(2f, () => {
                            RefreshButton.ChangeState(ButtonState.Active);
                            TransformManager.Instance.AddTransform(Timer.gameObject,
                            new ITransform[]{new RecursiveVisibilityTransform(1f, 0.3f)});
                        });
					});
				});
			});
		}
	}
	
	/// <summary>
	/// Adds the saved gold, reports it, then sets GoldDoublerGoldValue to 0 and updates the avatar.
	/// The view is rebuilt only when synchronization reports success.
	/// </summary>
	public void ClaimGold ()
	{
		PurchaseFlow.AddGold (UserInterface.CurrentUser.GoldDoublerGold, true);
		// Swrve gold reward
		SwrveWrapper.reportGoldChange (UserInterface.CurrentUser.GoldDoublerGold, null);
		SwrveEventsDictionary.MONETIZATION_STORE_GOLD_DOUBLER_CLAIM_GOLD.post();
		
		UserInterface.CurrentUser.GoldDoublerGoldValue = 0;
		AvatarPart.MainAvatar.SetGoldDoublerStatus();
		PlayerInfoSynchronizer.Synchronize ((SFSAPIResponses.SFSAPIResponseErrorCode response) => {
			if(response == SFSAPIResponses.SFSAPIResponseErrorCode.success)
			{
				SetGoldDoublerMode();
			}
		});
	}
	
	//After every gold doubler reset set this up
	static GoldDoublerItem instance = null;
	
	/// <summary>
	/// Does nothing when no expiry is stored. Otherwise, after synchronization, it registers the
	/// expiry task at the decoded time, records the seconds left and schedules a notification
	/// MinutesToNotification minutes before expiry.
	/// </summary>
	public static void SetGoldDoublerTimer ()
	{
		if (UserInterface.CurrentUser.GoldDoublerExpirationDate == "-1") {
			return;
		}
		DateTime expirationTime = StringEncoder.DecodeDateTime (UserInterface.CurrentUser.GoldDoublerExpirationDate);
		SmartfoxScheduler.Instance.OnSynchronize (() => {
			SmartfoxScheduler.Instance.AddTask (taskID, expirationTime, () => {
				// Unity's bool conversion is false for a destroyed object as well as for null. In
				// that case the callback resets the user fields itself, mirroring
				// GoldDoublerTimedOut.
				if (instance) {
					instance.GoldDoublerTimedOut();
				} else {
					UserInterface.CurrentUser.GoldDoublerExpirationDate = "-1";
					UserInterface.CurrentUser.GoldDoublerNumRefreshes = 0;
					UserInterface.CurrentUser.SwrveData.GoldDoubler_streak = 0;
					// Swrve gold doubler active data update
					SwrveUserPreferences.updateGoldDoublerActive();
					SwrveUserPreferences.commitProperties();
					if (AvatarPart.MainAvatar != null) {
						AvatarPart.MainAvatar.SetGoldDoublerStatus();
					}
				}
			});
			initialTimerSeconds = SmartfoxScheduler.Instance.GetTask (taskID).TimeToNextRun;
			NotificationCenter.Instance.ParseNotification (NotificationType.GoldDoubler, 
				LanguageManager.Instance.Text[Sheet.Interface, 446].ToString(), 
				1.5f,
				0f,
				expirationTime.Subtract(TimeSpan.FromMinutes(MinutesToNotification)));
		});
	}
#endregion
	
	#region State Control

	/// <summary>
	/// Set by AnimateRefresh and cleared when the progress tween finishes. While set, the tween
	/// owns progressValue, and timeouts are ignored.
	/// </summary>
	bool isDuringRefreshAnimation;

    /// <summary>
    /// Renders the stored state. Running timed: timer, marker and refresh button shown. Inactive
    /// with a free claim: claim button. Inactive without one: buy button. Unlimited: steel ring and
    /// unlimited texts, with no timer, marker or refresh. Bottom claim parts follow HasGoldToClaim.
    /// </summary>
    void SetGoldDoublerMode()
	{
		SetTexts ();
		
		Timer.gameObject.SetActive (GoldDoublerActive && !GoldDoublerForever);
		SteelRing.SetActive (GoldDoublerActive);
		ProgressMarker.SetActive (GoldDoublerActive && !GoldDoublerForever);
		GoldRing.color = GoldDoublerActive || GoldDoublerForever ? Color.white : new Color (0.7f, 0.7f, 0.7f, 1.0f);
		GoldenCrowns.color = GoldDoublerActive || GoldDoublerForever ? Color.white : new Color (0.5f, 0.5f, 0.5f, 1.0f);
		ClaimGoldDoublerButton.gameObject.SetActive (HasGoldDoublerToClaim && !GoldDoublerActive && !GoldDoublerForever);
		BuyGoldDoublerButton.gameObject.SetActive (!HasGoldDoublerToClaim && !GoldDoublerActive && !GoldDoublerForever);
		RefreshButton.gameObject.SetActive (GoldDoublerActive && !GoldDoublerForever);
		
		// No countdown is running, so ticking and ring rotation stop. The hyperactive effect is
		// created once and reused while not unlimited, and destroyed once unlimited is owned.
		if (!GoldDoublerActive || GoldDoublerForever) {
			Timer.StopTicking ();
			StopAnimatingGoldRing ();
			if (!GoldDoublerForever) {
				hyperactiveEffectParticle = hyperactiveEffectParticle ?? ParticleManager.Instance.GetParticles (ParticleManager.Instance.GoldDoublerHiperactiveEffect);
				hyperactiveEffectParticle.transform.parent = MainPart.transform;
				hyperactiveEffectParticle.transform.localPosition = new Vector3 (0f, 0f, -0.0005f);
			} else {
				UnityEngine.GameObject.Destroy (hyperactiveEffectParticle);
				hyperactiveEffectParticle = null;
			}
		} else {
			// Timed doubler: after synchronization, the timer retargets to the expiry task, ring
			// rotation starts and the hyperactive effect is removed.
			SmartfoxScheduler.Instance.OnSynchronize (() => {
				Timer.ChangeTime (SmartfoxScheduler.Instance.GetTask (taskID).NextRunTime);
				StartAnimatingGoldRing ();
				UnityEngine.GameObject.Destroy (hyperactiveEffectParticle);
				hyperactiveEffectParticle = null;
			});
		}
		
		ClaimGoldText.gameObject.SetActive (HasGoldToClaim);
		ClaimGoldValueText.gameObject.SetActive (HasGoldToClaim);
		ClaimGoldClaimedText.gameObject.SetActive (!HasGoldToClaim);
		SetClaimGoldIcon ();
		ClaimGoldIcon.gameObject.SetActive (HasGoldToClaim);
		ClaimGoldButton.gameObject.SetActive (HasGoldToClaim);
		
		Range.SetActive (!GoldDoublerForever);
		UnlimitedActiveText.gameObject.SetActive (GoldDoublerForever);
		UnlimitedActiveInfoText.gameObject.SetActive (GoldDoublerForever);
		UnlimitedBuyText.gameObject.SetActive (!GoldDoublerForever);
		BuyUnlimitedButton.gameObject.SetActive (!GoldDoublerForever);
		// Relayout runs last because texts and visibility have just changed sizes.
		FitToResolution ();
	}
	
	/// <summary>
	/// Clears the expiry, streak and refresh count, so the next claim starts again from the
	/// starting time alone. It then updates analytics and the avatar and synchronizes.
	/// </summary>
	void GoldDoublerTimedOut ()
	{
		if (isDuringRefreshAnimation) {
			return; //don't fire if we are doing refresh
		}
		UserInterface.CurrentUser.GoldDoublerExpirationDate = "-1";
		UserInterface.CurrentUser.SwrveData.GoldDoubler_streak = 0;
		UserInterface.CurrentUser.GoldDoublerNumRefreshes = 0;
		// Swrve gold doubler active data update
		SwrveUserPreferences.updateGoldDoublerActive();
		SwrveUserPreferences.commitProperties();
		// The view is rebuilt only when the player bar has a current tab.
		if (! string.IsNullOrEmpty (PlayerBar.Instance.CurrentTab)) {
			SetGoldDoublerMode ();
		}
		AvatarPart.MainAvatar.SetGoldDoublerStatus();
		PlayerInfoSynchronizer.Synchronize ((SFSAPIResponses.SFSAPIResponseErrorCode response) => {
		});
	}
	#endregion
    
	#region Logic
	/// <summary>
	/// Prefers a fresh expiry from server time when it is synchronized, otherwise uses the caller's
	/// precomputed string. The refresh date becomes now, which with the expiry defines the span the
	/// progress ring divides by. Then the timer is scheduled, the view rebuilt and the player
	/// synchronized.
	/// </summary>
	void ClaimGoldDoubler (string experationTime)
	{
		UserInterface.CurrentUser.GoldDoublerExpirationDate = SmartfoxScheduler.Instance.IsTimeSynchronized() ? 
			StringEncoder.EncodeDateTime(SFSAPIData.ServerTime.AddSeconds(GetNewExpirationDateIntervalSeconds(UserInterface.CurrentUser.GoldDoublerNumRefreshes))) 
			: experationTime;
		// The bound keeps the increment from overflowing int.
		if (UserInterface.CurrentUser.GoldDoublerNumRefreshes < int.MaxValue - 1) {
			UserInterface.CurrentUser.GoldDoublerNumRefreshes++;
		}
        UserInterface.CurrentUser.SwrveData.incrementGoldDoublerStreak();
		UserInterface.CurrentUser.GoldDoublerRefreshDate = StringEncoder.EncodeDateTime (SFSAPIData.ServerTime);//claim date is also refresh date
		SetGoldDoublerTimer ();
		SetGoldDoublerMode ();
		AvatarPart.MainAvatar.SetGoldDoublerStatus();
		PlayerInfoSynchronizer.Synchronize ((SFSAPIResponses.SFSAPIResponseErrorCode response) => {
		});
	}
	
	/// <summary>
	/// When a timed doubler is running, the ring first animates toward 1.34, past the full value of
	/// 1, before the unlimited state applies.
	/// </summary>
	void AnimateClaimGoldDoublerUnlimited ()
	{
		if (GoldDoublerActive) {
			AnimateRefresh (1.34f, ClaimGoldDoublerUnlimited);
		} else {
			ClaimGoldDoublerUnlimited ();
		}
	}
	
	void ClaimGoldDoublerUnlimited ()
	{
		// Only the flag is set; the stored expiry and its scheduled task stay as they are.
		UserInterface.CurrentUser.GoldDoublerUnlimited = true;
		SetGoldDoublerMode ();
		AvatarPart.MainAvatar.SetGoldDoublerStatus();
		PlayerInfoSynchronizer.Synchronize ((SFSAPIResponses.SFSAPIResponseErrorCode response) => {
		});
	}
	#endregion

	#region Controll Helpers
	
	/// <summary>
	/// Buttons are built at runtime under their parts. Buy shows its price text in a right wing,
	/// refresh shows its diamond cost, and both claim buttons start highlighted.
	/// </summary>
	void CreateButtons ()
	{
		BuyGoldDoublerButton = RectangleButton.Create(MainPart.transform, ProcedurallyColoredButton.ColorSet.Green, RectangleButton.Size.XL);
		BuyGoldDoublerButton.name = "BuyGoldDoublerButton";
		BuyGoldDoublerButton.SetWingMode(RectangleButton.WingMode.Right);
		BuyGoldDoublerButton.SetRightWingContent(BuyPriceText.gameObject);
		ClaimGoldDoublerButton = RectangleButton.Create(MainPart.transform, ProcedurallyColoredButton.ColorSet.Green, RectangleButton.Size.XL);
        ClaimGoldDoublerButton.name = "ClaimGoldDoublerButton";
        ClaimGoldDoublerButton.ChangeState(ButtonState.HiperActive);
		RefreshButton = RectangleButton.Create(MainPart.transform, ProcedurallyColoredButton.ColorSet.Green, RectangleButton.Size.XL);
		RefreshButton.name = "RefreshGoldDoublerButton";
		RefreshButton.SetWingMode(RectangleButton.WingMode.Right);
		RefreshButton.SetRightWingCurrency(PurchaseCurrency.Diamonds, GoldDoublerRefreshPrice);
		ClaimGoldButton = RectangleButton.Create (BottomPart.transform, ProcedurallyColoredButton.ColorSet.Green, RectangleButton.Size.M);
		ClaimGoldButton.name = "ClaimGoldButton";
		ClaimGoldButton.ChangeState(ButtonState.HiperActive);
		BuyUnlimitedButton = RectangleButton.Create (GoldDoublerUnlimited.transform, ProcedurallyColoredButton.ColorSet.Green, RectangleButton.Size.M);
		BuyUnlimitedButton.name = "BuyUnlimitedButton";
	}
	
	/// <summary>
	/// Fills every text from the Interface language sheet. The refresh wing is hidden while a free
	/// claim is pending, so no cost appears. The high range label is the starting time in hours,
	/// for example 150 minutes gives "2.5".
	/// </summary>
	void SetTexts ()
	{
		MainText.ScreenCharacterSize = MainTextCharacterSize;
        MainText.Text = LanguageManager.Instance.Text[Sheet.Interface, 356];
		UnlimitedActiveText.ScreenCharacterSize = UnlimitedActiveTextSize;
		UnlimitedActiveText.Text = LanguageManager.Instance.Text[Sheet.Interface, 769];
		UnlimitedActiveInfoText.ScreenCharacterSize = UnlimitedTextSize;
		UnlimitedActiveInfoText.Text = LanguageManager.Instance.Text[Sheet.Interface, 768];
		UnlimitedActiveInfoText.DefinedColor = TextMeshWrapper.ColorTable.Yellow;
		TextHelper.WrapLines (UnlimitedActiveInfoText.GetComponent<TextMesh> (), PositionHelper.GetSize (TopLineUnlimitedGD.gameObject).x * 0.8f);
		UnlimitedBuyText.ScreenCharacterSize = UnlimitedTextSize;
		UnlimitedBuyText.Text = LanguageManager.Instance.Text[Sheet.Interface, 767];
		UnlimitedBuyText.DefinedColor = TextMeshWrapper.ColorTable.Yellow;
		TextHelper.WrapLines (UnlimitedBuyText.GetComponent<TextMesh> (), PositionHelper.GetSize (TopLineUnlimitedGD.gameObject).x * 0.4f);
        ClaimGoldText.ScreenCharacterSize = ClaimGoldTextCharacterSize;
        ClaimGoldText.Text = LanguageManager.Instance.Text[Sheet.Interface, 360];
		ClaimGoldValueText.ScreenCharacterSize = ClaimGoldValueCharacterSize;
        ClaimGoldValueText.Text = UserInterface.CurrentUser.GoldDoublerGold.ToString();
        ClaimGoldClaimedText.ScreenCharacterSize = ClaimGoldTextCharacterSize;
        ClaimGoldClaimedText.Text = LanguageManager.Instance.Text[Sheet.Interface, GoldDoublerActive ? 462 : 461];
		RangeLowText.ScreenCharacterSize = RangeTextCharacterSize;
        RangeLowText.Text = "0" + LanguageManager.Instance.Text[Sheet.Interface, 442];
		RangeHighText.ScreenCharacterSize = RangeTextCharacterSize;
        RangeHighText.Text = (GoldDoublerStartingTimeMinutes / 60f).ToString() + LanguageManager.Instance.Text[Sheet.Interface, 442];
		BuyPriceText.ScreenCharacterSize = LargeButtonTextSize;
        BuyPriceText.Text = GoldDoublerBuyPriceString;
        BuyPriceText.Anchor = TextAnchor.MiddleCenter;
		RefreshButton.SetWingMode (HasGoldDoublerToClaim ? RectangleButton.WingMode.None : RectangleButton.WingMode.Right);
		RefreshButton.SetText (LanguageManager.Instance.Text[Sheet.Interface, 354]);
		BuyGoldDoublerButton.SetText (LanguageManager.Instance.Text[Sheet.Interface, 160]);
        ClaimGoldDoublerButton.SetText(LanguageManager.Instance.Text[Sheet.Interface, 443]);
        ClaimGoldButton.SetText(LanguageManager.Instance.Text[Sheet.Interface, 443]);
		BuyUnlimitedButton.SetText (GoldDoublerBuyForeverPrice);
	}
	
	/// <summary>
	/// Starting time plus one step per earlier refresh, in seconds, with no upper cap. For example,
	/// 120 min start, 30 min step and 2 refreshes give 7200 + 3600 = 10800.
	/// </summary>
	float GetNewExpirationDateIntervalSeconds(int numRefreshes)
	{
		return GoldDoublerStartingTimeMinutes * 60f + GoldDoublerStepMinutes * 60f * numRefreshes;
	}

	/// <summary>
	/// Below 500 gold uses the small sprite, above 1200 the large one, and 500 to 1200 inclusive
	/// the medium; for example, 800 gives M.
	/// </summary>
	void SetClaimGoldIcon ()
	{
		ClaimGoldIcon.spriteId = ClaimGoldIcon.GetSpriteIdByName(UserInterface.CurrentUser.GoldDoublerGold < 500 ? "ui_reward_gold_S" :
		                                                         (UserInterface.CurrentUser.GoldDoublerGold > 1200 ? "ui_reward_gold_L" : "ui_reward_gold_M"));
	}

	/// <summary>
	/// -1 until the first periodic rotation is started.
	/// </summary>
	int goldRightAnimationSchedulerID = -1;
	/// <summary>
	/// Ticks every 60/90 ≈ 0.667 s at 1 degree each, which is 90 degrees per minute.
	/// </summary>
	float BPM = 90f;
	void StartAnimatingGoldRing()
	{
		// Cancelling first keeps at most one rotation task alive.
		StopAnimatingGoldRing ();
		goldRightAnimationSchedulerID = Scheduler.Instance.AddPeriodicTask (60f / BPM, gameObject, () => {
			GoldRing.transform.RotateAround(GoldRing.transform.position, GoldRing.transform.forward, -1f);
		});
	}

	void StopAnimatingGoldRing()
	{
		Scheduler.Instance.CancelTask (goldRightAnimationSchedulerID);
	}

	GameObject hyperactiveEffectParticle;
	
	float progressValue;
	
	/// <summary>
	/// Progress is the time remaining over the full span from refresh to expiry. For example, 1 h
	/// left of 3 h gives 0.333.
	/// </summary>
	void UpdateSteelRingAnimation ()
	{	
		
		float timeToNextRun = SmartfoxScheduler.Instance.GetTask (taskID).TimeToNextRun;
		float timeUntilFinish = (float)(StringEncoder.DecodeDateTime (UserInterface.CurrentUser.GoldDoublerExpirationDate) - StringEncoder.DecodeDateTime (UserInterface.CurrentUser.GoldDoublerRefreshDate)).TotalSeconds;
		if (!isDuringRefreshAnimation) {
			progressValue = timeToNextRun / timeUntilFinish;
			SetProgress (progressValue);
		}
	}
	
	/// <summary>
	/// Stores the raw value, then maps it onto a 270-degree arc. The ring is turned 135 degrees and
	/// the shader slice is 1 minus the scaled value. The marker angle is 45 - 360*scaled: 45 at 0
	/// and -225 at 1.
	/// </summary>
	void SetProgress(float progress)
	{
		progressValue = progress;
		progress *= 0.75f;
		
		SteelRing.transform.localRotation = Quaternion.Euler(0, 0, 360 * 0.75f / 2f);
		
		SteelRing.GetComponent<Renderer>().material.SetFloat("_Slice", 1 - progress);
		
		Vector3 newRotation = ProgressMarker.transform.localEulerAngles;
		newRotation.z = 360 * 0.75f / 2f - 90 - 360 * progress;
		ProgressMarker.transform.localEulerAngles = newRotation;
	}
	#endregion
	#region Transforms

	/// <summary>
	/// Duration grows with the distance to cover, 1.5 s per full unit; for example, 0.4 to 1 takes
	/// 0.9 s.
	/// </summary>
	void AnimateRefresh (float v = 1.0f, ActionDelegate onFinish = null)
	{
		isDuringRefreshAnimation = true;

		const float speedModifier = 1.5f;
		var progressLeft = Mathf.Abs(v - progressValue);
		var timeToReachTarget = progressLeft * speedModifier;
		AnimateProgressBarValue(v, timeToReachTarget, onFinish);
	}

	int progressTransformID = -1;
	/// <summary>
	/// Cancels any running progress tween, then moves progressValue linearly to v through
	/// SetProgress. At list end it clears the refresh flag and calls onFinish.
	/// </summary>
	void AnimateProgressBarValue (float v, float time, ActionDelegate onFinish = null)
	{
		TransformManager.Instance.Cancel (progressTransformID);
		var transform = new LinearFloatTransformParam<GoldDoublerItem> (v, time, true, (t) => {
			return t;
		}, (gd) => {
			return gd.progressValue;
		}, (gd, val) => {
			gd.SetProgress(val);
		});
		progressTransformID = TransformManager.Instance.AddTransform (gameObject, (id2, obj2, transform2, t2) => {
			if(t2 == TransformEventType.OnListFinished){
				isDuringRefreshAnimation = false;
				if(onFinish!=null)
					onFinish();
			}
		}, gameObject, transform);
	}
	#endregion
}
