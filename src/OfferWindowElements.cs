/*
 * Builds the content of a purchase-offer window. Init instantiates the container prefab and puts
 * it on the Menu layer. FitToBox then fills its texts from the Currency language sheet, creates
 * the buy button and the countdown timer, sizes the sprites against the given box and positions
 * the elements. OnMenuEvent reports whether the buy button raised a particular special event. Init
 * must run before FitToBox, which dereferences container, and FitToBox must run before
 * OnMenuEvent, which compares against buyOfferButton.
 */
using UnityEngine;

public class OfferWindowElements : IWindowContent {
	public RectangleButton buyOfferButton;
	public OfferWindowConteiner container;

	

	public OfferWindowElements()
	{

	}

	/// <summary>
	/// Both aspect-ratio entries are (0.5, 0, 0), which anchors the button at the horizontal middle
	/// of the box's bottom edge.
	/// </summary>
	private Vector3 BuyButtonPosition
	{
		get{
			return ConvertHelper.LerpBetween(new Vector3(0.5f,0f,0f),new Vector3(0.5f,0f,0f),ConvertHelper.AspectRatio.ar3_4,ConvertHelper.AspectRatio.ar9_16);
		}
	}

	public void FitToBox(GameObject box) {
		// Reparenting first makes the localPosition assignments below relative to box.
		container.transform.parent = box.transform;



		// The button is created only once and reused on later calls; each call refreshes just its
		// text, z and placement.
		if (buyOfferButton == null) {
			buyOfferButton = RectangleButton.Create(box.transform, ProcedurallyColoredButton.ColorSet.Green, RectangleButton.Size.XL);
		}

		buyOfferButton.transform.localPosition = buyOfferButton.transform.localPosition.getWithZ (-0.1f);

		buyOfferButton.SetWingMode (RectangleButton.WingMode.None);



		// Fallback label shown when the billing lookup finds no entry for the store id that
		// StarterOfferConfigurationParser stores.
		string currencyPrice = "24.55$";
		GoogleSkuInfo info = InAppBillingAND.Instance.GetInfoById (UserStarterOffer.IAP_STARTER_OFFFER);

		if (info != null)
			currencyPrice = info.price;

		buyOfferButton.SetText ( currencyPrice);		
		buyOfferButton.Recreate ();

	
		container.currencyText.Text = string.Empty;
		container.currencyText.transform.localPosition = Vector3.zero;
		container.transform.localPosition = Vector3.zero.getWithZ (-0.1f);

		container.title.Text = LanguageManager.Instance.Text[Sheet.Currency, 25];
		container.Description.Text = LanguageManager.Instance.Text[Sheet.Currency, 26];
		container.description.Text = LanguageManager.Instance.Text[Sheet.Currency, 28];
		container.bottomText.Text  = LanguageManager.Instance.Text[Sheet.Currency, 29];

		container.headerText.Text = LanguageManager.Instance.Text[Sheet.Currency, 24];
		container.redLabelText.Text = LanguageManager.Instance.Text[Sheet.Currency, 22];

		TextMeshWrapper timerText = container.timerObj.GetComponentInChildren<TextMeshWrapper>();
		timerText.DefinedColor = TextMeshWrapper.ColorTable.Brown;
		timerText.Text = LanguageManager.Instance.Text[Sheet.Currency, 27];

		container.bottomText.DefinedColor = TextMeshWrapper.ColorTable.DarkLight;


		
		// Character sizes are set before the refit, wrapping and alignment below, since those
		// steps work from the sized text.
		container.title.ScreenCharacterSize = container.charSizeTitle;
		container.Description.ScreenCharacterSize = container.charSizeDescription;
		container.description.ScreenCharacterSize = container.charSizeDescriptionSec;
		container.bottomText.ScreenCharacterSize = container.charSizeSomeText;
		container.headerText.ScreenCharacterSize = container.charSizeHeader;
		container.redLabelText.ScreenCharacterSize = container.charSizeRedLabel;


		
		container.redLabel.GetComponent<GridTextureAutoSize>().Refit();


		// Destroying any previous timer keeps a single timer per container when FitToBox runs
		// again; the new one counts down to the stored starter-offer expiration time.
		if (container.timer != null) {
			GameObject.Destroy (container.timer.gameObject);
		}
		container.timer = TimerComponent.Create (container.transform, 3, UserInterface.CurrentUser.starterOffer.ExpirationTime.DecodeDateTime ());
		
		// Both description texts are wrapped to 80% of the box width.
		container.Description.GetComponent<TextMesh>().WrapLines(box.GetSize().x * 0.8f,10,10f);
		container.description.GetComponent<TextMesh>().WrapLines(box.GetSize().x * 0.8f,10,10f);
		

		container.line.gameObject.AdjustSizePerserveAspect (box, Axis.X, container.lineBottomSize);
		
		container.timerOrnamentRight.gameObject.AdjustSizePerserveAspect (box, Axis.X, container.ornamentSize);
		container.timerOrnamentLeft.gameObject.AdjustSizePerserveAspect (box, Axis.X, container.ornamentSize);
		container.belowTimerOrnament.gameObject.AdjustSizePerserveAspect (box, Axis.X, container.ornamentBottomSize);
		
		container.header.gameObject.AdjustSizePerserveAspect (box, Axis.X, container.headerSize);
		
		// The timer frame's middle column is set to 0.31 and the grid is rebuilt before scaling,
		// so the scaling uses the new width.
		container.timerObj.GetComponent<GridTexture>().ColumnWidths[1] = 0.31f;
		container.timerObj.GetComponent<GridTexture>().Recreate();
		container.timerObj.gameObject.AdjustSizePerserveAspect (box, Axis.X, container.timerSize.x, PositionHelper.PositionTokens.X);

		// The title's left anchor goes to x 1.1, y 0.5 of the red label, just past the label's
		// right edge.
		container.title.gameObject.AdjustElement(PositionHelper.Left, container.redLabel, new Vector3(1.1f,0.5f), PositionHelper.PositionTokens.X, PositionHelper.PositionTokens.Y);
		
		container.header.AdjustElement(PositionHelper.Center, box, container.HeaderPosition, PositionHelper.PositionTokens.X, PositionHelper.PositionTokens.Y);
		
		container.Description.gameObject.AdjustElement(PositionHelper.Top,box, container.descriptionPosition,  PositionHelper.PositionTokens.X, PositionHelper.PositionTokens.Y);
		container.headerText.gameObject.AdjustElement(PositionHelper.Center, container.header, new Vector3(0.5f,0.57f), PositionHelper.PositionTokens.X, PositionHelper.PositionTokens.Y);
		
		container.timerObj.AdjustElement(PositionHelper.Center, box, container.timerPosition,  PositionHelper.PositionTokens.X, PositionHelper.PositionTokens.Y);
		// The ornaments flank the timer frame: the left one's right anchor sits at x -0.1 of the
		// frame and the right one's left anchor at x 1.1.
		container.timerOrnamentLeft.gameObject.AdjustElement(PositionHelper.Right, container.timerObj, new Vector3(-0.1f,0.5f), PositionHelper.PositionTokens.X, PositionHelper.PositionTokens.Y);
		container.timerOrnamentRight.gameObject.AdjustElement(PositionHelper.Left, container.timerObj, new Vector3(1.1f,0.5f), PositionHelper.PositionTokens.X, PositionHelper.PositionTokens.Y);
		
		container.line.gameObject.AdjustElement(PositionHelper.Center, box, container.lineBottomPosition,  PositionHelper.PositionTokens.X, PositionHelper.PositionTokens.Y);
		
		container.description.gameObject.AdjustElement(PositionHelper.Top,box,container.descriptionSecPosition,  PositionHelper.PositionTokens.X, PositionHelper.PositionTokens.Y);
		container.belowTimerOrnament.gameObject.AdjustElement(PositionHelper.Center, box, container.linePosition,  PositionHelper.PositionTokens.X, PositionHelper.PositionTokens.Y);
		container.bottomText.gameObject.AdjustElement(PositionHelper.Center,box, container.lastTextPosition,  PositionHelper.PositionTokens.X, PositionHelper.PositionTokens.Y);

		container.titleParent.AdjustButton (PositionHelper.Center, box, container.titlePosition, PositionHelper.PositionTokens.Y);
		container.titleParent.AdjustCompound (PositionHelper.Center, container.bottomText.gameObject, PositionHelper.Center, PositionHelper.PositionTokens.None);

		// Inside the frame the label sits at y 0.25 and the countdown at y 0.68; the countdown is
		// then moved forward to z -0.1.
		timerText.gameObject.AdjustElement (PositionHelper.Center, container.timerObj, new Vector3( 0.5f, 0.25f, 0f), PositionHelper.PositionTokens.X, PositionHelper.PositionTokens.Y);

		container.timer.gameObject.AdjustElement (PositionHelper.Center, container.timerObj, new Vector3( 0.5f, 0.68f, 0f), PositionHelper.PositionTokens.X, PositionHelper.PositionTokens.Y);
		container.timer.transform.localPosition = container.timer.transform.localPosition.getWithZ (-0.1f);

		buyOfferButton.gameObject.AdjustButton (PositionHelper.Center, box.gameObject, BuyButtonPosition,  PositionHelper.PositionTokens.X, PositionHelper.PositionTokens.Y);
		buyOfferButton.ChangeState (ButtonState.HiperActive);
	}

	/// <summary>
	/// Creates the container from the SuperDuperOffer prefab in the Components assets; the
	/// parameters are ignored.
	/// </summary>
	public void Init(params object[] parameters) {
		container = GameObject.Instantiate(DynamicAssetsManager.Instance.Assets["Components"].Load<GameObject>("SuperDuperOffer")).GetComponent<OfferWindowConteiner>();
		container.gameObject.SetLayerRecursively (LayerMask.NameToLayer("Menu"));

	}

	/// <summary>
	/// Returns true only for a Special event with SpecialValue 2 coming from the buy button; any
	/// other element or event returns false.
	/// </summary>
	public bool OnMenuEvent(MenuElement element, MenuEvent evt) {
		if (element.gameObject == buyOfferButton.gameObject)
		{
			if (evt.Type == MenuEventType.Special){
				if (evt.SpecialValue == 2){
					return true;
				}
			}
		}
		
		return false;
	}
}
