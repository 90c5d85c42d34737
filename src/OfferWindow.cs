/*
 * Shows a limited-time offer pop-up for one store product and runs its purchase. Create clones the
 * prefab and stores the offer. Show checks that the store knows the product, waits out header
 * animation and the quick menu, and TrueShow caches card materials before the menu is registered.
 * Initialize builds the background, close button, circles and content parts, and FitToResolution
 * lays them out relative to the background. OnMenuEvent handles close, reward taps and the
 * purchase chain: store purchase, server receipt check, award grant and analytics. Hide fades
 * everything, collapses the box, sends a particle trail to the avatar and then removes the menu.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using ST;

public class OfferWindow : MenuEventCallback
{
	/// <summary>
	/// The name given to every instance in TrueCreate; TrueShow compares it with the top menu name
	/// to detect a window that is already open.
	/// </summary>
	public static string OfferWindowName = @"SpecialOfferWindow(Clone)";
	/// <summary>
	/// Fraction of the menu camera's visible size; for example, windowWidth 0.8 on a camera 10
	/// units wide gives 8 units.
	/// </summary>
	private float WindowWidth { get { return windowWidth * PositionHelper.GetSize(MainMenuManager.Instance.MenuCamera).x; } }
	private float WindowHeight { get { return windowHeight * PositionHelper.GetSize(MainMenuManager.Instance.MenuCamera).y; } }
	/// <summary>
	/// Both aspect-ratio endpoints are given as unit scale.
	/// </summary>
	private Vector3 CloseButtonScale { get { return (ConvertHelper.LerpBetween(
				new Vector3(1f, 1f, 1f),
				new Vector3(1f, 1f, 1f),
				ConvertHelper.AspectRatio.ar3_4,
				ConvertHelper.AspectRatio.ar9_16)); } }

	private SimpleCloseButton closeButton;
	private ContentBox Background;
	/// <summary>
	/// Depth masks and gradients are assigned on the prefab and are reparented under Background in
	/// DepthMaskPlacement.
	/// </summary>
	public GameObject DepthMaskRight;
	public GameObject DepthMaskLeft;
	public SpecialOfferData SpecialOffer;
	public GameObject GradientLeft, GradientRigth;
	public TextMeshWrapper closeText;

	private GameObject backgroundCircle;
	private GameObject backgroundCircleSec;
	/// <summary>
	/// Element 0 is always an OfferWindowElements. Element 1 exists only for offers that are not
	/// HereAndNow and is a CarouselRewardTable. Other methods cast by index and check Length &gt; 1
	/// before touching element 1.
	/// </summary>
	private IWindowContent[] contentInside;
	private Tooltip myTooltip;
	
	/// <summary>
	/// Target tint for the two background circles, which start fully transparent.
	/// </summary>
	private Color backgroundGradientColor = new Color(0.36f, 0.31f, 0.23f, 1f);
	
	/// <summary>
	/// Static, so it covers every instance: while a delayed show is pending, Create refuses to
	/// build another window.
	/// </summary>
	private static bool isOpeningScheduled = false;

	public float windowWidth = 0.8f;
	public float windowHeight = 0.835f;

	/// <summary>
	/// Returns null while a show is scheduled, so callers must handle null.
	/// </summary>
	public static OfferWindow Create(Transform parent, SpecialOfferData offerData)
	{
		if (!isOpeningScheduled)
		{
			return TrueCreate(parent, offerData);
		}
		else
		{
			return null;
		}
	}

	/// <summary>Whether the store sells the starter offer's product (its details have come from the store).</summary>
	public static bool IsThereProductToSell()
	{
		return InAppBillingAND.Instance.GetInfoById(UserStarterOffer.IAP_STARTER_OFFFER) != null;
	}

	private static OfferWindow TrueCreate(Transform parent, SpecialOfferData offerData)
	{
		// Loads the "StarterOfferWindow" prefab from the "Components" asset group and clones it;
		// the OfferWindow component must be on the prefab root.
		GameObject original = DynamicAssetsManager.Instance.Assets["Components"].Load<GameObject>("StarterOfferWindow");
		GameObject gameObject = UnityEngine.Object.Instantiate(original) as GameObject;
		gameObject.name = OfferWindowName;
		OfferWindow component = gameObject.GetComponent<OfferWindow>();
		component.SpecialOffer = offerData;
		// Centres the window on the menu camera on X and Y only.
		PositionHelper.AdjustElement(component.gameObject, PositionHelper.Center, MainMenuManager.Instance.MenuCamera, PositionHelper.Center, new Axis[2] { Axis.X, Axis.Y });
		
		return component;
	}

	public void Show()
	{
		InitializeTooltip();

		// Without store SKU info for the product, the component is destroyed and nothing is shown.
		GoogleSkuInfo infoById = InAppBillingAND.Instance.GetInfoById(SpecialOffer.InAppId);
		if (infoById == null)
		{
			UnityEngine.Object.Destroy(this);
			return;
		}
		
		// If the header is animating, the show is retried after 0.5 s. The flag stays set until
		// the delayed call runs, so Create returns null during that half second.
		if (MenuHeader.isAnimating)
		{
			OfferWindow.isOpeningScheduled = true;
			Scheduler.Instance.AddTask(0.5f, delegate() {CheckAndShow(); OfferWindow.isOpeningScheduled = false;});
		}
		else
		{
			OfferWindow.isOpeningScheduled = false;
			CheckAndShow();
		}
	}

	/// <summary>
	/// An open quick menu is hidden first, and TrueShow runs from its completion callback so the
	/// two never overlap.
	/// </summary>
	void CheckAndShow()
	{
		Debug.LogError(MenuHeader.IsQuickMenuOpen + " is menu header open");
		if(MenuHeader.IsQuickMenuOpen)
		{
			Debug.LogError(MenuHeader.isAnimating + " " + MenuHeader.IsQuickMenuOpen + " after hide");
			MenuHeader.Instance.Hide(TrueShow);
		}
		else
		{
			TrueShow();
		}
	}

	private void InitializeTooltip()
	{
		myTooltip = Tooltip.Create();
		// Tooltip width runs from 0.5 at 3:4 down to 0.25 at 9:16.
		myTooltip.tooltipRelativeWidth = ConvertHelper.LerpBetween(0.5f, 0.25f, ConvertHelper.AspectRatio.ar3_4, ConvertHelper.AspectRatio.ar9_16);
	}

	private void TrueShow()
	{
		// The loading overlay stays up until the card materials are cached; it is hidden at the
		// end of the callback, or stays up if the early return below is taken.
		Loading.Instance.Show(this, 3);
		// Guards against a duplicate: if the top menu already has this window's name, this
		// component is removed instead.
		if (MainMenuManager.Instance.TopMenuName == this.name)
		{
			Debug.LogError("Menu is alredy open");
			UnityEngine.Object.Destroy(this);
			return;
		}

		// The menu is added only after the card materials are cached, so the carousel cards have
		// their images when they first appear.
		CardData[] cardData = GetCardDataFromRewards();
		CacheImageHelper.CardsToCachedMaterials( cardData, delegate()
			{
				MainMenuManager.Instance.AddMenu(GetComponent<TouchMenuManager>());
				MainMenuManager.Instance.AddActiveMenu(name);

				// Pull it a few units back to make sure all cards are fully contained in the box.
				transform.position = transform.position.getWithZ(MainMenuManager.Instance.MenuCamera.transform.position.z + 2.3f);
				transform.position = transform.position.addToY(-0.06f);
				
				// Each circle gets its own ToolkitColorTransform instance, which tints it from
				// clear toward backgroundGradientColor.
				ITransform transform0 = new ToolkitColorTransform(backgroundGradientColor, 0.5f, false);
				TransformManager.Instance.AddTransform(backgroundCircle, 0.3f, null, gameObject, new ITransform[]{transform0});
				transform0 = new ToolkitColorTransform(backgroundGradientColor, 0.5f, false);
				TransformManager.Instance.AddTransform(backgroundCircleSec, 0.3f, null, gameObject, new ITransform[]{transform0});

				Loading.Instance.Hide(this);
			});
	}

	/// <summary>
	/// Flattens the offer's awards into cards. Only Card awards count, and each of their parameters
	/// is a card id. Awards [Card(5,7), Gold, Card(9)] give the cards for ids 5, 7 and 9. A null
	/// SpecialOffer gives an empty array.
	/// </summary>
	private CardData[] GetCardDataFromRewards()
	{
		List<CardData> cards = new List<CardData>();
		if (SpecialOffer != null)
		{
			AwardData specialOfferAwardData = new AwardData(this.SpecialOffer.AwardIds);
			for (int i = 0; i < specialOfferAwardData.Awards.Count; i++)
			{
				if (specialOfferAwardData.Awards[i].Type == AwardType.Card)
				{
					for (int index = 0; index < specialOfferAwardData.Awards[i].parameters.Count; index++)
					{
						cards.Add(CardsInterface.GetCardById(specialOfferAwardData.Awards[i].parameters[index]));
					}
				}
			}
		}
		return cards.ToArray();
	}

	public override void Initialize()
	{
		// A dialog-style box with no ornaments, sized from the window fractions, with its overlay
		// enabled but made transparent.
		Background = ContentBox.Create();
		Background.name = "Background";
		Background.transform.parent = transform;
		Background.SetSize(WindowWidth, WindowHeight);
		Background.Animated = false;
		Background.VisualType = ContentBox.Type.Dialog;
		Background.BottomOrnament = ContentBox.OrnamentModeSpecial.Off;
		Background.transform.localPosition = Vector3.zero;
		Background.TopOrnament = ContentBox.OrnamentModeSpecial.Off;
		Background.TopLeftOrnament = ContentBox.OrnamentMode.Off;
		Background.SetOverlay(true);
		Background.overlay.GetComponent<ProcedurallyAnimatedButton>().IsTransparent = true;
		Background.Show();
		
		closeButton = SimpleCloseButton.Create(transform, false);
		closeButton.name = "Close";
		// Swaps the close icon to "ui_nav_arrow" from the sprite collection of the menu header's
		// prefab, which the window finds whether or not a header is in the scene.
		tk2dSprite header = DynamicAssetsManager.Instance.Assets["Components"].Load<GameObject>("HeaderPrefab").GetComponent<tk2dSprite>();
		closeButton.GetComponentInChildren<tk2dSprite>().SetSprite(header.Collection, header.Collection.GetSpriteIdByName("ui_nav_arrow"));
		// One full circle and one half circle spanning -90 to 90 degrees, both parented to
		// Background by CreateCircle.
		backgroundCircle = CreateCircle(0, 360);
		backgroundCircleSec = CreateCircle(-90, 90);

        // Gives length 2 only when an offer is present and its type is not HereAndNow; a null
        // offer gives length 1.
        contentInside = new IWindowContent[SpecialOffer != null && SpecialOffer.Type != SpecialOfferData.OfferType.HereAndNow ? 2 : 1];
		contentInside[0] = new OfferWindowElements(SpecialOffer);
		contentInside[0].Init(new object[] {gameObject});
		
		if (contentInside.Length > 1)
		{
			contentInside[1] = new CarouselRewardTable();
			// The carousel table is initialised with the window root and the integer 1, then
			// filled from the offer's award ids; a null offer gives an empty list.
			contentInside[1].Init(new object[] {gameObject, (int)1});
			List<int> offerAwardIds = new List<int>();
			if (SpecialOffer != null)
			{
				offerAwardIds.AddRange(SpecialOffer.AwardIds);
			}
			(contentInside[1] as CarouselRewardTable).CreateDataFromOffer(offerAwardIds);
			(contentInside[1] as CarouselRewardTable).Table.gameObject.AddComponent<DynamicTableHorizontalCarouselAlikeBehaviour>();
			// The behaviour is added to the table object, configured and then registered as a
			// table listener, so settings applied here are in place before the table first
			// notifies it.
			DynamicTableHorizontalCarouselAlikeBehaviour carouselBehaviour = (contentInside[1] as CarouselRewardTable).Table.gameObject.GetComponent<DynamicTableHorizontalCarouselAlikeBehaviour>();
			// Swipes on the carousel trigger nothing extra.
			carouselBehaviour.OnSwipe = delegate() {return;};
			(contentInside[1] as CarouselRewardTable).Table.DisableManageElements = true;
			// The neighbouring reward is a column (a quarter of the view, some 3.3 units) away: at 0.88 a unit
			// it is drawn at about two thirds of the centred one's size, as the daily quests' carousel draws its own.
			carouselBehaviour.SizeFactorPerUnit = 0.88f;
			
			carouselBehaviour.XShiftFactorPerUnit = ConvertHelper.LerpBetween(
				-0.1f,
				-0.05f,
				ConvertHelper.AspectRatio.ar3_4,
				ConvertHelper.AspectRatio.ar9_16);
			
			carouselBehaviour.ZShiftFactorPerUnit = 0.01f;
			
			carouselBehaviour.AlphaFactorPerUnit = ConvertHelper.LerpBetween(
				0.35f,
				0.3f,
				ConvertHelper.AspectRatio.ar3_4,
				ConvertHelper.AspectRatio.ar9_16);

			(contentInside[1] as CarouselRewardTable).Table.AddListener((contentInside[1] as CarouselRewardTable).Table.gameObject.GetComponent<DynamicTableHorizontalCarouselAlikeBehaviour>());
			
			(contentInside[1] as CarouselRewardTable).sizeOfCol = ConvertHelper.LerpBetween(
				0.25f,
				0.2f,
				ConvertHelper.AspectRatio.ar3_4,
				ConvertHelper.AspectRatio.ar9_16);
		}

		// RetrieveElements runs again at the end of FitToResolution, after layout has changed.
		RetrieveElements();
	}

	public override void FitToResolution(bool first)
	{
		// The background is rebuilt first because every later size and position is measured
		// against it.
		Background.Recreate();
		PositionHelper.AdjustSize(backgroundCircle, Background.gameObject, new Vector3(0.8f, 0.8f, 0), new Axis[2] {Axis.X, Axis.Y});
		PositionHelper.AdjustSize(backgroundCircleSec, Background.gameObject, new Vector3(0.9f, 0.9f, 0), new Axis[2] {Axis.X, Axis.Y});
		// The full circle is centred at 50% width and 62% height of the box. Both circles are
		// moved to Z -0.01 so they draw in front of the background.
		PositionHelper.AdjustElement(backgroundCircle, PositionHelper.Center, Background.gameObject, new Vector3(0.5f, 0.62f, 0), new Axis[2] {Axis.X, Axis.Y});
		backgroundCircle.transform.localPosition = backgroundCircle.transform.localPosition.getWithZ(-0.01f);
		backgroundCircleSec.transform.localPosition = backgroundCircleSec.transform.localPosition.getWithZ(-0.01f);
		
		closeButton.SetScale(CloseButtonScale);

		// The close button sits just left of the box's left edge and above its top (x -0.05, y 1.05
		// of Background); the close text starts just right of it at x 0.02.
		PositionHelper.AdjustElement(closeButton.gameObject, new Vector3(0.5f, 0.5f, 0), Background.gameObject, new Vector3(-0.05f, 1.05f, 0), new Axis[2] {Axis.X, Axis.Y});
		
		closeText.Text = LanguageManager.Instance.Text[Sheet.Currency, 31];
		closeText.ScreenCharacterSize = 2.5f;
		closeText.gameObject.layer = LayerMask.NameToLayer("Menu");
		PositionHelper.AdjustElement(closeText.gameObject, new Vector3(0f, 0.5f, 0), Background.gameObject, new Vector3(0.02f, 1.05f, 0), new Axis[2] {Axis.X, Axis.Y});

		contentInside[0].FitToBox(Background.gameObject);
		if (contentInside.Length > 1)
		{
			contentInside[1].FitToBox(Background.gameObject);
			(contentInside[1] as CarouselRewardTable).Table.transform.localPosition = (contentInside[1] as CarouselRewardTable).Table.transform.localPosition.getWithXZ(
				ConvertHelper.LerpBetween(
					0.03f,
					0f,
					ConvertHelper.AspectRatio.ar3_4,
					ConvertHelper.AspectRatio.ar9_16),
				-1);
			(contentInside[1] as CarouselRewardTable).Table.TouchBoxWidth = PositionHelper.GetSizeFromCamera(MainMenuManager.Instance.MenuCamera.gameObject).x * 0.9f;
			(contentInside[1] as CarouselRewardTable).Table.TouchBoxX = 0f;
			(contentInside[1] as CarouselRewardTable).Table.TouchBoxY = -(contentInside[1] as CarouselRewardTable).Table.TouchBoxHeight * 0.5f;
			// Uses the middle column's cell position with Y zeroed; with 5 columns, integer
			// division picks column 2.
			Vector3 newTablePosition = (contentInside[1] as CarouselRewardTable).Table.GetCellPosition((contentInside[1] as CarouselRewardTable).Table.ColumnsCount / 2, 0);
			newTablePosition.y = 0;
			(contentInside[1] as CarouselRewardTable).Table.Position = newTablePosition;
		}
		RetrieveElements();
		DepthMaskPlacement();

        // Widens the close button's touch area to twice its current width.
        closeButton.TouchBoxWidth *= 2;

		// Re-anchors the half circle by its bottom at 85% of the height of the offer elements'
		// line, replacing any earlier placement.
		PositionHelper.AdjustElement(backgroundCircleSec, PositionHelper.Bottom, (contentInside[0] as OfferWindowElements).container.line.gameObject, new Vector3(0.5f, 0.85f, 0), new Axis[2] {Axis.X, Axis.Y});
	}
	
	/// <summary>
	/// Parents masks and gradients to the background so they move with it. Masks sit at Z -0.9 with
	/// render queue 3000, and gradients sit further forward at -1.1. Each mask is 40% of the box
	/// width and full height, anchored at 99.5% and 0.5% of its width. Each gradient is 8% wide and
	/// 60% high, flush with its side.
	/// </summary>
	private void DepthMaskPlacement()
	{
		DepthMaskLeft.transform.parent = Background.transform;
		DepthMaskRight.transform.parent = Background.transform;
		GradientLeft.transform.parent = Background.transform;
		GradientRigth.transform.parent = Background.transform;
		GradientLeft.layer = LayerMask.NameToLayer("Menu");
		GradientRigth.layer = LayerMask.NameToLayer("Menu");
		GradientLeft.transform.localPosition = GradientLeft.transform.localPosition.getWithZ(-1.1f);
		GradientRigth.transform.localPosition = GradientRigth.transform.localPosition.getWithZ(-1.1f);
		DepthMaskLeft.transform.localPosition = DepthMaskLeft.transform.localPosition.getWithZ(-0.9f);
		DepthMaskRight.transform.localPosition = DepthMaskRight.transform.localPosition.getWithZ(-0.9f);
		DepthMaskLeft.GetComponent<Renderer>().material.renderQueue = 3000;
		DepthMaskRight.GetComponent<Renderer>().material.renderQueue = 3000;
		PositionHelper.AdjustSize(DepthMaskLeft, Background.gameObject, new Vector3(0.4f, 1f, 0), new Axis[2] { Axis.X, Axis.Y });
		PositionHelper.AdjustSize(DepthMaskRight, Background.gameObject, new Vector3(0.4f, 1f, 0), new Axis[2] { Axis.X, Axis.Y });
		PositionHelper.AdjustElement(DepthMaskLeft, PositionHelper.Left, Background.gameObject, new Vector3(0.995f, 0.5f, 0.5f), new Axis[2] { Axis.X, Axis.Y });
		PositionHelper.AdjustElement(DepthMaskRight, PositionHelper.Right, Background.gameObject, new Vector3(0.005f, 0.5f, 0.5f), new Axis[2] { Axis.X, Axis.Y });
		PositionHelper.AdjustSize(GradientLeft, Background.gameObject, new Vector3(0.08f, 0.6f, 0), new Axis[2] { Axis.X, Axis.Y });
		PositionHelper.AdjustSize(GradientRigth, Background.gameObject, new Vector3(0.08f, 0.6f, 0), new Axis[2] { Axis.X, Axis.Y });
		PositionHelper.AdjustElement(GradientRigth, PositionHelper.Right, Background.gameObject, PositionHelper.Right, new Axis[2] { Axis.X, Axis.Y });
		PositionHelper.AdjustElement(GradientLeft, PositionHelper.Left, Background.gameObject, PositionHelper.Left, new Axis[2] { Axis.X, Axis.Y });
        // Both masks register their material under the same "depth_mask" key.
        TequilaOptimizer.Runtime.CacheMaterial("depth_mask", DepthMaskLeft);
        TequilaOptimizer.Runtime.CacheMaterial("depth_mask", DepthMaskRight);
	}
	
	/// <summary>
	/// The first vertex gets alpha 0.7 and every other vertex gets alpha 0, so the mesh fades
	/// outward from that vertex. The shared mesh is edited directly. The object colour is then set
	/// to clear, so the circle stays invisible until TrueShow tints it.
	/// </summary>
	private GameObject CreateCircle(float minAngle, float maxAngle)
	{
		GameObject circle = PrimitiveCreator.CreateCircle(minAngle, maxAngle);
		Mesh mesh = circle.GetComponent<MeshFilter>().sharedMesh;
		Color[] colors = new Color[mesh.vertices.Length];
		colors[0] = new Color(1f, 1f, 1f, 0.7f);
		for(int i = 1; i < colors.Length; i++)
		{
			colors[i] = new Color(1f, 1f, 1f, 0f);
		}
		mesh.colors = colors;
		
		circle.transform.parent = Background.transform;
		circle.transform.localPosition = new Vector3(0f, 0f, -0.1f);
		ColorHelper.SetColor(circle, new Color(0f, 0f, 0f, 0f));
		circle.gameObject.layer = LayerMask.NameToLayer("Menu");
		
		return circle;
	}

	/// <summary>
	/// Back closes the window without sending the decline event that the close button sends.
	/// </summary>
	public override void OnUncaughtEvent(MenuEvent evt)
	{
		if (evt.Type == MenuEventType.Back)
		{
			Hide();
		}
	}

	public override void OnMenuEvent(MenuElement element, MenuEvent evt)
	{
		if (element.gameObject == closeButton.gameObject)
		{
			// Only SpecialValue 2 on the close button counts as a decline.
			if (evt.Type == MenuEventType.Special && evt.SpecialValue == 2)
			{
				SwrveWrapper.sendSpecialOfferEvent(SwrveEventsDictionary.SPECIAL_OFFER_DECLINE, SpecialOffer);
				Hide();
			}
		}
		// Reward elements are recognised by "reward" in their name. Value 3 shows a tooltip only
		// for awards without a Card child, value 1 hides it, and value 2 opens the card zoom only
		// when a Card is present.
		if (element.name.Contains(@"reward"))
		{
			if (evt.Type == MenuEventType.Special && evt.SpecialValue == 3)
			{
				Card card = element.GetComponent<CarouselAwardDancing>().GetComponentInChildren<Card>();
				if (card == null)
				{
					myTooltip.Show(element.gameObject, new Vector3(0, 0, -0.3f), Tooltip.Orientation.N, LanguageManager.Instance.Text[Sheet.Interface, 767]);
					// Moves the tooltip forward to Z -8.5 so it draws above the window.
					myTooltip.transform.position = myTooltip.transform.position.getWithZ(-8.5f);
				}
			}
			if (evt.Type == MenuEventType.Special && evt.SpecialValue == 1)
			{
				if (myTooltip.IsShown)
				{
					myTooltip.Hide();
				}
			}
			if (evt.Type == MenuEventType.Special && evt.SpecialValue == 2)
			{
				Card card = element.GetComponent<CarouselAwardDancing>().GetComponentInChildren<Card>();
				if (card != null)
				{
					ZoomMenu.Instance.StartZoom(string.Empty, new Card[] { card }, card, CardSpecialAction.None);
				}
			}
		}
		
		for(int i = 0; i < contentInside.Length; i++)
		{
			// A content part returning true means a buy request, which starts the store purchase
			// for the offer's in-app id.
			if(contentInside[i].OnMenuEvent(element, evt))
			{
				SwrveWrapper.sendSpecialOfferEvent(SwrveEventsDictionary.SPECIAL_OFFER_START_PURCHASE, SpecialOffer);
				// The store callback gives the purchase state, token, signature and purchase
				// token; the purchase token is what the server verifies.
				InAppBillingAND.Instance.PurchaseProduct(SpecialOffer.InAppId, UserInterface.CurrentUser.UUID, delegate(GooglePurchase.GooglePurchaseState status, string token, string signature, string purchaseToken)
				{
					// Any state other than Purchased is handled below as a cancel.
					if (status == GooglePurchase.GooglePurchaseState.Purchased)
					{
						Loading.Instance.Show(this, 3, string.Empty);
						// The server checks the receipt, and the loading overlay stays up until it
						// answers.
						PurchaseFlow.RegisterReceipt(purchaseToken, SpecialOffer.InAppId, delegate(SFSAPIExtensionInternal.IAP_VERIFICATION_STATUS result)
						{
							Debug.LogError("PurchaseFlow.RegisterAndCheckReceipt finish");
							Loading.Instance.Hide(this);
							// The info dialog is shown for every verification result before the
							// result is branched on.
							PurchaseFlow.ShowInfoDialogAfterPayment(false, result);
							// On POSITIVE, the starter offer is finished, the window closes and
							// grants its award, and revenue is reported. When both token and
							// signature are present, the Google Play receipt call is used;
							// otherwise the generic IAP call is used.
							if (result == SFSAPIExtensionInternal.IAP_VERIFICATION_STATUS.POSITIVE)
							{
								UserInterface.CurrentUser.SpecialOffer.FinishStarterOffer();
								AddAwardAndHide();
								SwrveWrapper.sendSpecialOfferEvent(SwrveEventsDictionary.SPECIAL_OFFER_COMPLETE_PURCHASE, SpecialOffer);
								
								IapRewards receivedItems = new IapRewards();
								receivedItems.AddItem("special_offer", 1);
								if(signature != null && token != null)
								{
									SwrveComponent.Instance.SDK.IapGooglePlay(SpecialOffer.InAppId, InAppBillingAND.Instance.GetPriceDouble(SpecialOffer.InAppId), InAppBillingAND.Instance.GetCurrencyCode(SpecialOffer.InAppId), receivedItems, token, signature);
								}
								else
								{
									SwrveComponent.Instance.SDK.Iap(1, SpecialOffer.InAppId, InAppBillingAND.Instance.GetPriceDouble(SpecialOffer.InAppId), InAppBillingAND.Instance.GetCurrencyCode(SpecialOffer.InAppId), receivedItems);
								}
							}
							else if (result != SFSAPIExtensionInternal.IAP_VERIFICATION_STATUS.NEGATIVE)
							{
								PurchaseFlow.SaveOfferID(SpecialOffer.Id.ToString());
								SwrveEventsDictionary.EVENT verificationFailedEvent = SwrveEventsDictionary.MONETIZATION_STORE_PURCHASE_VERIFICATION_FAILED;
								if (verificationFailedEvent != null)
								{
									verificationFailedEvent.post(
										new Tuple<string, string>("product_type", "special_offer"),
										new Tuple<string, string>("product_name", SpecialOffer.OfferName)
										);
								}
							}
						});
					}
					else
					{
						// The cancel event is sent, and a notification dialog with one button is
						// shown; the button text is set after Show.
						SwrveWrapper.sendSpecialOfferEvent(SwrveEventsDictionary.SPECIAL_OFFER_CANCEL_PURCHASE, SpecialOffer);
						(MainMenuManager.Instance.dialogs[(int)DialogType.Notification] as DialogBox).Show(LanguageManager.Instance.Text[Sheet.Interface, 421], LanguageManager.Instance.Text[Sheet.Interface, 420], delegate(DialogWindow dialogFail, int buttonFail)
						{
							dialogFail.Hide();
						}, DialogBox.ahh.One);
						(MainMenuManager.Instance.dialogs[(int)DialogType.Notification] as DialogBox).SetTextForButton(0, LanguageManager.Instance.Text[Sheet.Interface, 470]);
					}
				});
				// Player sync starts as soon as the purchase is requested, without waiting for the
				// store result, and has an empty callback.
				PlayerInfoSynchronizer.Synchronize(delegate()
				{
				});
			}
		}
	}
	
	/// <summary>
	/// The gold doubler is granted in Hide's onFinish, after the closing animation. Awards from the
	/// award list are granted right after Hide starts. Other award types only close the window.
	/// </summary>
	private void AddAwardAndHide()
	{
		if (SpecialOffer.AwardType == SpecialOfferData.OfferAwardType.GoldDoublerForLife)
		{
			Hide(delegate() {PurchaseFlow.AddGoldDoublerUnlimited();});
		}
		else if (SpecialOffer.AwardType == SpecialOfferData.OfferAwardType.FromAwardList)
		{
			Hide();
			RewardGiver.AddAwardsToPlayerInfo(new AwardData(SpecialOffer.AwardIds), false, true);
		}
		else 
		{
			Hide();
		}
	}

	/// <summary>
	/// Blocks input and shows loading, then fades each element over 0.2 s. A second 0.18 s fade on
	/// the close button drives the collapse when its list finishes. Loading is hidden and onFinish
	/// runs only at the end of the final background fade.
	/// </summary>
	public void Hide(ActionDelegate onFinish = null)
	{
		BlockInput = true;
        Loading.Instance.Show(this, 3);
		if (AvatarPart.MainAvatar.specialTimer != null)
		{
			AvatarPart.MainAvatar.specialTimer.Hide();
		}
		// Each target receives its own transform instance; the variable is reassigned before every
		// AddTransform call.
		RecursiveVisibilityTransform transform0 = new RecursiveVisibilityTransform(0, 0.2f);
		if (contentInside.Length > 1)
		{
			TransformManager.Instance.AddTransform((contentInside[1] as CarouselRewardTable).Table.gameObject, gameObject, new ITransform[]{transform0});
		}
		transform0 = new RecursiveVisibilityTransform(0, 0.2f);
		TransformManager.Instance.AddTransform((contentInside[0] as OfferWindowElements).container.gameObject, gameObject, new ITransform[]{transform0});
		transform0 = new RecursiveVisibilityTransform(0, 0.2f);
		TransformManager.Instance.AddTransform((contentInside[0] as OfferWindowElements).buyOfferButton.gameObject, gameObject, new ITransform[]{transform0});
		transform0 = new RecursiveVisibilityTransform(0, 0.2f);
		TransformManager.Instance.AddTransform(closeButton.gameObject, gameObject, new ITransform[]{transform0});
		transform0 = new RecursiveVisibilityTransform(0, 0.2f);
		TransformManager.Instance.AddTransform(backgroundCircle.gameObject, gameObject, new ITransform[]{transform0});
		transform0 = new RecursiveVisibilityTransform(0, 0.2f);
		TransformManager.Instance.AddTransform(backgroundCircleSec.gameObject, gameObject, new ITransform[]{transform0});
		transform0 = new RecursiveVisibilityTransform(0, 0.2f);
		TransformManager.Instance.AddTransform(closeText.gameObject, gameObject, new ITransform[]{transform0});
		
		// Cubic Bézier curves; only scaleFunc is used, and its y value serves as the easing for
		// the collapse.
		BezierIntepolation2D scaleFunc = new  BezierIntepolation2D(new Vector2(0f, 0f), new Vector2(0.79f, 0.2f), new Vector2(0.93f, 0.22f), new Vector2(1f, 1f));
		BezierIntepolation2D movFunc = new  BezierIntepolation2D(new Vector2(0f, 0f), new Vector2(0.56f, 0.53f), new Vector2(0.11f, 0.97f), new Vector2(1f, 1f));
		transform0 = new RecursiveVisibilityTransform(0, 0.18f);
		(contentInside[0] as OfferWindowElements).buyOfferButton.ChangeState(ButtonState.Nonactive);
		TransformManager.Instance.AddTransform(closeButton.gameObject, 
			delegate (int id, GameObject obj, ITransform transform, TransformEventType t)
			{
				if (t == TransformEventType.OnListFinished)
				{
					// Hides the masks, overlay, carousel and offer container before the box
					// collapses to 1% height over 0.2 s.
					DepthMaskLeft.SetActive(false);
					DepthMaskRight.SetActive(false);
					Background.overlay.SetActive(false);
					if (contentInside.Length > 1)
					{
						(contentInside[1] as CarouselRewardTable).Table.gameObject.SetActive(false);
					}
					(contentInside[0] as OfferWindowElements).container.gameObject.SetActive(false);
					LinearScaleTransformParam param = new LinearScaleTransformParam(new Vector3(1f, 0.01f, 1f), 0.2f, delegate(float alfa)
					{
						return scaleFunc.GetValue(alfa).y;
					});
					
					// After 0.08 s, a particle trail flies from the background to the offer timer,
					// or to the avatar if there is no timer; the menu is removed only when the
					// trail lands.
					Scheduler.Instance.AddTask(0.08f, delegate()
					{
						Vector3 avatarPosition = AvatarPart.MainAvatar.specialTimer != null ? AvatarPart.MainAvatar.specialTimer.Background.gameObject.transform.position : AvatarPart.MainAvatar.transform.position;
						AddActivation(Background.gameObject, avatarPosition, delegate()
						{
							MainMenuManager.Instance.RemoveMenu(GetComponent<TouchMenuManager>());
						});
					});
					
					// After 0.15 s, the timer reappears only if the offer is still active, so a
					// finished purchase leaves it hidden.
					Scheduler.Instance.AddTask(0.15f, delegate()
					{
						if(AvatarPart.MainAvatar.specialTimer != null && UserInterface.CurrentUser.SpecialOffer.IsOfferActive())
						{
							AvatarPart.MainAvatar.specialTimer.AnimateShow();
						}
					});
					
					TransformManager.Instance.AddTransform(Background.gameObject, 
						delegate(int id2, GameObject obj2, ITransform transform2, TransformEventType t2)
						{
					}, gameObject, new ITransform[]{param});

					
					// The background's final 0.25 s fade, with the 0.1 argument as in TrueShow's
					// circle fades, is the step that ends the close.
					transform0 = new RecursiveVisibilityTransform(0, 0.25f);
					TransformManager.Instance.AddTransform(Background.gameObject, 0.1f,
						delegate(int id2, GameObject obj2, ITransform transform2, TransformEventType t2)
						{
							if (t2 == TransformEventType.OnListFinished)
							{
								Loading.Instance.Hide(this);
								if(onFinish != null)
								{
									onFinish();
								}
							}
					}, gameObject, new ITransform[]{transform0});
				}
			}, gameObject, new ITransform[]{transform0});
		
		// The overlay fades faster, over 0.15 s, independently of the collapse chain.
		transform0 = new RecursiveVisibilityTransform(0, 0.15f);
		TransformManager.Instance.AddTransform(Background.overlay, gameObject, new ITransform[]{transform0});
	}
	
	/// <summary>
	/// Moves a trail along a NURBS curve through two random control points over 1.5 s. The first
	/// point lies 10–20% of the way and is offset by shift along Left; the second lies 65–75% of
	/// the way and is offset by -shift along Right. With shift 0.8, they are pushed by 0.8 × Left
	/// and -0.8 × Right. On arrival, emission stops, end particles spawn at the target and are
	/// destroyed after 1 s, the trail is destroyed after 2 s, and onFinish runs immediately.
	/// </summary>
	private void AddActivation(GameObject start, Vector3 targetPo, ActionDelegate onFinish)
	{
		Vector3 targetMenuPos = targetPo;
		Vector3 startPos = start.transform.position;
		Vector3 endPos = targetPo;
		float part1 = 1.5f;
		GameObject particles = ParticleManager.Instance.GetParticles(ParticleManager.Instance.ActivationNormalColorTrail);
		GameObject particlesEnd = ParticleManager.Instance.ActivationNormal;
		particles.SetLayerRecursively(LayerMask.NameToLayer("Menu"));
		particlesEnd.SetLayerRecursively(LayerMask.NameToLayer("Menu"));
		
		particles.transform.position = startPos;
		
		float shift = TequilaRandom.Main.Range(-1.2f, 1.2f);
		NurbsInterpolation3D controlDownward3D = new NurbsInterpolation3D(new Vector3[]{
			startPos,
			startPos + TequilaRandom.Main.Range(0.1f, 0.2f) * (endPos - startPos) + shift * PositionHelper.Left, //left
			startPos + TequilaRandom.Main.Range(0.65f, 0.75f) * (endPos - startPos) + -shift * PositionHelper.Right, //right
			endPos
		}, 4, 1.0f);
		
		ITransform transform = new NurbsPositionTransform(endPos, part1, controlDownward3D);
		
		TransformManager.Instance.AddTransform(particles, 
			delegate(int id, GameObject obj, ITransform transform2, TransformEventType t)
			{
				if (t == TransformEventType.OnListFinished)
				{
					particles.GetComponent<ParticleGroup>().EnableEmission = false;
					GameObject activationEndParticles = ParticleManager.Instance.GetParticles(particlesEnd, targetMenuPos);
					UnityEngine.Object.Destroy(activationEndParticles, 1f);
					UnityEngine.Object.Destroy(particles, 2f);
					onFinish();
				}
		}, new ITransform[]{transform});
	}
}
