/*
 * Builds and lays out the special-offer window. Init instantiates the offer prefab and switches
 * the gold-doubler promotion parts on or off. FitToBox then parents the prefab to the window box,
 * fills the localized texts and the store price, and sizes and places every element. For the
 * lifetime gold-doubler case it also places the old price, the save percentage and the red bands.
 * OfferWindowConteiner is the prefab component holding element references and layout constants,
 * most given as a pair of values for ar3_4 and ar9_16 through ConvertHelper.LerpBetween.
 * OfferWindowElements must be constructed, then given Init, then FitToBox, because each step reads
 * state the previous one set.
 */
using System;
using UnityEngine;

/// <summary>
/// Holds the prefab's element references and fixed layout numbers; OfferWindowElements writes all
/// texts, sizes and positions into these elements.
/// </summary>
public class OfferWindowConteiner : MonoBehaviour
{
    public GameObject redLabel;
    public TextMeshWrapper redLabelText;
    public GameObject header;
    public TextMeshWrapper headerText;
    public TextMeshWrapper title;
    public GameObject titleParent;
    /// <summary>
    /// Description (capital D) and description below are separate fields; this one is filled from
    /// AboveTimerTextId and anchored from its top at descriptionPosition.
    /// </summary>
    public TextMeshWrapper Description;
    public tk2dSprite timerOrnamentLeft;
    public tk2dSprite timerOrnamentRight;
    public GameObject timerObj;
    public TextMeshWrapper timerText;
    public tk2dSprite belowTimerOrnament;
    /// <summary>
    /// Filled from BelowAwardTextId and anchored from its top at descriptionSecPosition, separate
    /// from Description above.
    /// </summary>
    public TextMeshWrapper description;
    public tk2dSprite line;
    public TextMeshWrapper bottomText;
    public TextMeshWrapper currencyText;

    /// <summary>
    /// FitToBox assigns a newly created TimerComponent here on every call, destroying any earlier
    /// one.
    /// </summary>
    public TimerComponent timer;


    #region Specific For Gold Doubler unlimited
    /// <summary>
    /// Used only for the HereAndNow GoldDoublerForLife offer; Init switches them on or off, and
    /// FitGoldDoublerPromoElements fills and places them.
    /// </summary>
    public tk2dSprite GoldDoublerUnlimited;
    public tk2dSprite PromotionRedBandLeftTop;
    public tk2dSprite PromotionRedBandLeftBottom;
    public tk2dSprite PromotionRedBandRightTop;
    public tk2dSprite PromotionRedBandRightBottom;
    public TextMeshWrapper ExtraTextAboveReward;
    public TextMeshWrapper PreviousPriceText;
    public TextMeshWrapper PreviousPriceValueText;
    public TextMeshWrapper SavePercentText;
    public TextMeshWrapper SavePercentValueText;
    public GameObject SavePercentValueLine;
    #endregion

    #region Layout
    /// <summary>
    /// Fixed character sizes written to ScreenCharacterSize; unlike the positions below, they do
    /// not depend on the aspect ratio.
    /// </summary>
    public float charSizeTitle { get { return 4.95f; } }
    public float charSizeDescription { get { return 2.2f; } }
    public float charSizeDescriptionSec { get { return 2.2f; } }
    public float charSizeSomeText { get { return 2.2f; } }
    public float charSizeHeader { get { return 5.04f; } }
    public float charSizeRedLabel { get { return 2.61f; } }
    public float charSizeCurency { get { return 2.61f; } }

    /// <summary>
    /// Each position pairs a value for ar3_4 with one for ar9_16; HeaderPosition passes the same
    /// point twice, while titlePosition differs only in y (0.89 against 0.9).
    /// </summary>
    public Vector3 HeaderPosition { get { return ConvertHelper.LerpBetween(new Vector3(0.5f, 0.995f), new Vector3(0.5f, 0.995f), ConvertHelper.AspectRatio.ar3_4, ConvertHelper.AspectRatio.ar9_16); } }
    public Vector3 titlePosition { get { return ConvertHelper.LerpBetween(new Vector3(0.5f, 0.89f), new Vector3(0.5f, 0.9f), ConvertHelper.AspectRatio.ar3_4, ConvertHelper.AspectRatio.ar9_16); } }
    public Vector3 descriptionPosition { get { return ConvertHelper.LerpBetween(new Vector3(0.5f, 0.854f), new Vector3(0.5f, 0.854f), ConvertHelper.AspectRatio.ar3_4, ConvertHelper.AspectRatio.ar9_16); } }
    public Vector3 timerPosition { get { return ConvertHelper.LerpBetween(new Vector3(0.5f, 0.69f), new Vector3(0.5f, 0.718f), ConvertHelper.AspectRatio.ar3_4, ConvertHelper.AspectRatio.ar9_16); } }
    public Vector3 linePosition { get { return ConvertHelper.LerpBetween(new Vector3(0.5f, 0.29f), new Vector3(0.5f, 0.274f), ConvertHelper.AspectRatio.ar3_4, ConvertHelper.AspectRatio.ar9_16); } }
    public Vector3 descriptionSecPosition { get { return ConvertHelper.LerpBetween(new Vector3(0.5f, 0.254f), new Vector3(0.5f, 0.245f), ConvertHelper.AspectRatio.ar3_4, ConvertHelper.AspectRatio.ar9_16); } }
    public Vector3 lineBottomPosition { get { return ConvertHelper.LerpBetween(new Vector3(0.5f, 0.126f), new Vector3(0.5f, 0.126f), ConvertHelper.AspectRatio.ar3_4, ConvertHelper.AspectRatio.ar9_16); } }
    public Vector3 lastTextPosition { get { return ConvertHelper.LerpBetween(new Vector3(0.5f, 0.09f), new Vector3(0.5f, 0.09f), ConvertHelper.AspectRatio.ar3_4, ConvertHelper.AspectRatio.ar9_16); } }


    /// <summary>
    /// Scales are fractions of the box along X, passed to AdjustSizePerserveAspect.
    /// </summary>
    public float GoldDoublerUnlimitedScale { get { return ConvertHelper.LerpBetween(0.8f, 0.8f, ConvertHelper.AspectRatio.ar3_4, ConvertHelper.AspectRatio.ar9_16); } }
    public Vector3 GoldDoublerUnlimitedPosition { get { return ConvertHelper.LerpBetween(new Vector3(0.54f, 0.49f), new Vector3(0.54f, 0.5f), ConvertHelper.AspectRatio.ar3_4, ConvertHelper.AspectRatio.ar9_16); } }

    public float PromotionRedBandScale { get { return ConvertHelper.LerpBetween(0.51f, 0.51f, ConvertHelper.AspectRatio.ar3_4, ConvertHelper.AspectRatio.ar9_16); } }
    /// <summary>
    /// Only the bottom-left band has an anchor in the box; the other three bands are chained from
    /// it in FitGoldDoublerPromoElements.
    /// </summary>
    public Vector3 PromotionRedBandBottomLeftPosition { get { return ConvertHelper.LerpBetween(new Vector3(0.25f, 0.001f), new Vector3(0.25f, 0.001f), ConvertHelper.AspectRatio.ar3_4, ConvertHelper.AspectRatio.ar9_16); } }
    /// <summary>
    /// Applied against GoldDoublerUnlimited rather than the box, and its y changes from 1.14 to
    /// 1.02 between the two ratios.
    /// </summary>
    public Vector3 ExtraTextAboveRewardPosition { get { return ConvertHelper.LerpBetween(new Vector3(0.45f, 1.14f), new Vector3(0.45f, 1.02f), ConvertHelper.AspectRatio.ar3_4, ConvertHelper.AspectRatio.ar9_16); } }

    public float charSizeExtraTextAboveReward { get { return 3f; } }

    /// <summary>
    /// Applied against the buy button; the save-percent label uses the same y at x 0.89.
    /// </summary>
    public Vector3 PreviousPriceTextPosition { get { return ConvertHelper.LerpBetween(new Vector3(0.44f, 0.18f), new Vector3(0.44f, 0.21f), ConvertHelper.AspectRatio.ar3_4, ConvertHelper.AspectRatio.ar9_16); } }
    public float charSizePreviousPriceText { get { return ConvertHelper.LerpBetween(2.79f, 3f, ConvertHelper.AspectRatio.ar3_4, ConvertHelper.AspectRatio.ar9_16); } }
    public float charSizePreviousPriceValueText { get { return ConvertHelper.LerpBetween(3.08f, 3.4f, ConvertHelper.AspectRatio.ar3_4, ConvertHelper.AspectRatio.ar9_16); } }
    public Vector3 SavePercentTextPosition { get { return ConvertHelper.LerpBetween(new Vector3(0.89f, 0.18f), new Vector3(0.89f, 0.21f), ConvertHelper.AspectRatio.ar3_4, ConvertHelper.AspectRatio.ar9_16); } }

    /// <summary>
    /// Offset of each value text from its label; the old-price and save-percent pairs hold
    /// identical values.
    /// </summary>
    public Vector3 OffertextvalValueDistance { get { return ConvertHelper.LerpBetween(new Vector3(1.07f, 0.52f), new Vector3(1.07f, 0.55f), ConvertHelper.AspectRatio.ar3_4, ConvertHelper.AspectRatio.ar9_16); } }
    public Vector3 SavePercentValueDistance { get { return ConvertHelper.LerpBetween(new Vector3(1.07f, 0.52f), new Vector3(1.07f, 0.55f), ConvertHelper.AspectRatio.ar3_4, ConvertHelper.AspectRatio.ar9_16); } }
    /// <summary>
    /// Passed to AdjustSize with PreviousPriceValueText as the reference, with x 1 and y 0.09.
    /// </summary>
    public Vector3 PreviousPriceLineScale { get { return ConvertHelper.LerpBetween(new Vector3(1f, 0.09f), new Vector3(1f, 0.09f), ConvertHelper.AspectRatio.ar3_4, ConvertHelper.AspectRatio.ar9_16); } }
    #endregion

    #region Size
    /// <summary>
    /// Fractions of the box width used by AdjustSizePerserveAspect in FitToBox.
    /// </summary>
    public float lineBottomSize { get { return 0.94f; } }
    public float ornamentSize { get { return 0.23f; } }
    public float ornamentBottomSize { get { return 0.35f; } }
    public float headerSize { get { return 1.04f; } }

    /// <summary>
    /// Only x is read, as the timer frame's width fraction: 0.25 for ar3_4 and 0.2045 for ar9_16.
    /// </summary>
    public Vector3 timerSize { get { return new Vector3(ConvertHelper.LerpBetween(0.2500f, 0.2045f, ConvertHelper.AspectRatio.ar3_4, ConvertHelper.AspectRatio.ar9_16), 0.075f, 0.2f); } }
    #endregion
}


/// <summary>
/// Window content that owns the buy button and the instantiated container; the offer data passed in
/// decides once whether the gold-doubler layout is used.
/// </summary>
public class OfferWindowElements : IWindowContent
{
    #region Layout
    private Vector3 BuyButtonPosition { get { return ConvertHelper.LerpBetween(new Vector3(0.5f, 0f, 0f), new Vector3(0.5f, 0f, 0f), ConvertHelper.AspectRatio.ar3_4, ConvertHelper.AspectRatio.ar9_16); } }
    #endregion
    /// <summary>
    /// Created in FitToBox only when null and reused on later calls; OnMenuEvent reads its
    /// gameObject, so FitToBox must have run before events arrive.
    /// </summary>
    public RectangleButton buyOfferButton;
    public OfferWindowConteiner container;
    private SpecialOfferData offerData;
    /// <summary>
    /// Set once in the constructor and read by Init, FitToBox and the gold-doubler branches; true
    /// only for a HereAndNow offer with a GoldDoublerForLife award.
    /// </summary>
    private bool showGoldDoubler = false;

    public OfferWindowElements(SpecialOfferData offerData)
    {
        this.offerData = offerData;
        showGoldDoubler = offerData.Type == SpecialOfferData.OfferType.HereAndNow && offerData.AwardType == SpecialOfferData.OfferAwardType.GoldDoublerForLife;
    }


    public void FitToBox(GameObject box)
    {
        // container is set by Init, so Init must have run before FitToBox or this line fails on
        // null.
        container.transform.parent = box.transform;


        // Only the first fit creates the button; later fits reposition the same one.
        if (buyOfferButton == null)
        {
            buyOfferButton = RectangleButton.Create(box.transform, ProcedurallyColoredButton.ColorSet.Green, RectangleButton.Size.XL);
        }

        // z of -0.1 is the same offset the container and timer receive below.
        buyOfferButton.transform.localPosition = buyOfferButton.transform.localPosition.getWithZ(-0.1f);

        buyOfferButton.SetWingMode(RectangleButton.WingMode.None);

        // This literal stays on the button only when GetInfoById returns null for the offer's
        // InAppId; otherwise the store's price string replaces it unchanged.
        string price = "24.55$";
        GoogleSkuInfo info = InAppBillingAND.Instance.GetInfoById(offerData.InAppId);
        if (info != null)
        {
            price = info.price;
        }
        buyOfferButton.SetText(price);

        // Called after SetText and SetWingMode, so the rebuild uses both.
        buyOfferButton.Recreate();

        container.currencyText.Text = string.Empty;
        container.currencyText.transform.localPosition = Vector3.zero;
        container.transform.localPosition = Vector3.zero.getWithZ(-0.1f);
        // Offer-specific texts come from ids in offerData; the red label and timer label use fixed
        // ids in Sheet.Currency.
        container.title.Text = LanguageManager.Instance.Text[offerData.HeaderTextId];
        container.Description.Text = LanguageManager.Instance.Text[offerData.AboveTimerTextId];
        container.description.Text = LanguageManager.Instance.Text[offerData.BelowAwardTextId];
        container.headerText.Text = LanguageManager.Instance.Text[offerData.WindowHeaderTextId];
        container.bottomText.Text = LanguageManager.Instance.Text[offerData.GetItNowTextId];
        container.redLabelText.Text = LanguageManager.Instance.Text[Sheet.Currency, 22];

        // Text inside the timer frame; it is only coloured, labelled and placed outside the
        // gold-doubler case, where Init has hidden timerObj.
        TextMeshWrapper specialTimerText = container.timerObj.GetComponentInChildren<TextMeshWrapper>();
        if (!showGoldDoubler)
        {
            specialTimerText.DefinedColor = TextMeshWrapper.ColorTable.Brown;
            specialTimerText.Text = LanguageManager.Instance.Text[Sheet.Currency, 27]; 
        }

        container.bottomText.DefinedColor = TextMeshWrapper.ColorTable.DarkLight;

        // Character sizes are applied before WrapLines and the placement below run on these texts.
        container.title.ScreenCharacterSize = container.charSizeTitle;
        container.Description.ScreenCharacterSize = container.charSizeDescription;
        container.description.ScreenCharacterSize = container.charSizeDescriptionSec;
        container.bottomText.ScreenCharacterSize = container.charSizeSomeText;
        container.redLabelText.ScreenCharacterSize = container.charSizeRedLabel;

        // Refit runs after redLabelText has its text and size.
        container.redLabel.GetComponent<GridTextureAutoSize>().Refit();

        // Counts toward the running offer's expiration time (the starter offer's for a starter
        // offer); for the gold doubler the new timer is hidden at once.
        DateTime expirationTime = offerData.Type == SpecialOfferData.OfferType.Starter ? StringEncoder.DecodeDateTime(UserInterface.CurrentUser.starterOffer.ExpirationTime) : UserInterface.CurrentUser.SpecialOffer.ExpirationTime;
        if (container.timer != null)
        {
            UnityEngine.Object.Destroy(container.timer.gameObject);
        }
        container.timer = TimerComponent.Create(container.transform, 3f, expirationTime);

        if (showGoldDoubler)
        {
            container.timer.gameObject.SetActive(false);
        }

        // Both description texts wrap to 80% of the box width; for a box 10 units wide the limit
        // is 8.
        TextHelper.WrapLines(container.Description.GetComponent<TextMesh>(), box.GetSize().x * 0.8f, 10, 10f);
        TextHelper.WrapLines(container.description.GetComponent<TextMesh>(), box.GetSize().x * 0.8f, 10, 10f);

        // Sizing pass: line, ornaments and header are scaled to fractions of the box width with
        // their aspect kept, before the placement pass below.
        container.line.gameObject.AdjustSizePerserveAspect(box, Axis.X, container.lineBottomSize, Axis.X, Axis.Y);

        container.timerOrnamentRight.gameObject.AdjustSizePerserveAspect(box, Axis.X, container.ornamentSize, Axis.X, Axis.Y);
        container.timerOrnamentLeft.gameObject.AdjustSizePerserveAspect(box, Axis.X, container.ornamentSize, Axis.X, Axis.Y);
        container.belowTimerOrnament.gameObject.AdjustSizePerserveAspect(box, Axis.X, container.ornamentBottomSize, Axis.X, Axis.Y);
        container.header.gameObject.AdjustSizePerserveAspect(box, Axis.X, container.headerSize, Axis.X, Axis.Y);
        // The header's text takes its size once the header is scaled, which would stretch it.
        container.headerText.ScreenCharacterSize = container.charSizeHeader;
        // Column 1 of the timer frame's grid is set to 0.31 and the grid rebuilt before the frame
        // is scaled to timerSize.x of the box.
        container.timerObj.GetComponent<GridTexture>().ColumnWidths[1] = 0.31f;
        container.timerObj.GetComponent<GridTexture>().Recreate();
        container.timerObj.gameObject.AdjustSizePerserveAspect(box, Axis.X, container.timerSize.x, default(Axis));

        // Placement pass: the title sits against the red label at (1.1, 0.5), while header,
        // descriptions and timer frame anchor to the box.
        container.title.gameObject.AdjustElement(PositionHelper.Left, container.redLabel, new Vector3(1.1f, 0.5f, 0f), Axis.X, Axis.Y);
        container.header.AdjustElement(PositionHelper.Center, box, container.HeaderPosition, Axis.X, Axis.Y);
        container.Description.gameObject.AdjustElement(PositionHelper.Top, box, container.descriptionPosition, Axis.X, Axis.Y);
        // Header text is placed after the header itself has been placed, at (0.5, 0.57) of it.
        container.headerText.gameObject.AdjustElement(PositionHelper.Center, container.header, new Vector3(0.5f, 0.57f, 0f), Axis.X, Axis.Y);

        container.timerObj.AdjustElement(PositionHelper.Center, box, container.timerPosition, Axis.X, Axis.Y);
        // The ornaments are placed from the timer frame's final position, at x -0.1 and x 1.1 of
        // it on either side.
        container.timerOrnamentLeft.gameObject.AdjustElement(PositionHelper.Right, container.timerObj, new Vector3(-0.1f, 0.5f, 0f), Axis.X, Axis.Y);
        container.timerOrnamentRight.gameObject.AdjustElement(PositionHelper.Left, container.timerObj, new Vector3(1.1f, 0.5f, 0f), Axis.X, Axis.Y);

        // In the gold-doubler case, FitGoldDoublerPromoElements moves line again onto the red
        // band.
        container.line.gameObject.AdjustElement(PositionHelper.Center, box, container.lineBottomPosition, Axis.X, Axis.Y);
        container.description.gameObject.AdjustElement(PositionHelper.Top, box, container.descriptionSecPosition, Axis.X, Axis.Y);

        // belowTimerOrnament uses linePosition, while line itself uses lineBottomPosition.
        container.belowTimerOrnament.gameObject.AdjustElement(PositionHelper.Center, box, container.linePosition, Axis.X, Axis.Y);
        container.bottomText.gameObject.AdjustElement(PositionHelper.Center, box, container.lastTextPosition, Axis.X, Axis.Y);

        // AdjustButton moves titleParent on Y only; AdjustCompound then centres the whole group
        // against the box.
        container.titleParent.AdjustButton(PositionHelper.Center, box, container.titlePosition, Axis.Y);

        container.titleParent.AdjustCompound(PositionHelper.Center, box, PositionHelper.Center, default(Axis));

        if (!showGoldDoubler)
        {
            // The label goes at height 0.25 of the timer frame and the countdown at 0.68, and then
            // the countdown is pushed to z -0.1.
            specialTimerText.gameObject.AdjustElement(PositionHelper.Center, container.timerObj, new Vector3(0.5f, 0.25f, 0f), Axis.X, Axis.Y);
            container.timer.gameObject.AdjustElement(PositionHelper.Center, container.timerObj, new Vector3(0.5f, 0.68f, 0f), Axis.X, Axis.Y);

            container.timer.transform.localPosition = container.timer.transform.localPosition.getWithZ(-0.1f);
        }

        // Placed before FitGoldDoublerPromoElements, which positions the old-price and save texts
        // relative to this button.
        buyOfferButton.gameObject.AdjustButton(PositionHelper.Center, box.gameObject, BuyButtonPosition, Axis.X, Axis.Y);

        buyOfferButton.ChangeState(ButtonState.HiperActive);

        if(showGoldDoubler)
        {
            FitGoldDoublerPromoElements(box);
        }
    }

    /// <summary>
    /// Fills and places the gold-doubler extras; it relies on buyOfferButton and container.line
    /// having been placed by FitToBox first.
    /// </summary>
    private void FitGoldDoublerPromoElements(GameObject box)
    {
        // The old price comes from the regular unlimited doubler product of the current balance,
        // not from offerData.
        container.PreviousPriceValueText.Text = GetProductPrice(BalanceInterface.GetCurrentBalance().GoldDoublerUnlimitedInAppID);
        container.SavePercentText.Text = LanguageManager.Instance.Text[Sheet.Currency, 102];
        // For example, a value of 75 becomes "75%"; the value is 0 when the prices cannot be
        // compared.
        container.SavePercentValueText.Text = GetSavePercentValue().ToString() + "%";

        container.ExtraTextAboveReward.ScreenCharacterSize = container.charSizeExtraTextAboveReward;
        container.PreviousPriceText.ScreenCharacterSize = container.charSizePreviousPriceText;
        container.PreviousPriceValueText.ScreenCharacterSize = container.charSizePreviousPriceValueText;
        // Both labels share one character size, and both values share another, so the two pairs
        // match.
        container.SavePercentText.ScreenCharacterSize = container.charSizePreviousPriceText;
        container.SavePercentValueText.ScreenCharacterSize = container.charSizePreviousPriceValueText;


        // GoldDoublerUnlimited is sized and placed before ExtraTextAboveReward, which is anchored
        // to it.
        container.GoldDoublerUnlimited.gameObject.AdjustSizePerserveAspect(box, Axis.X, container.GoldDoublerUnlimitedScale, Axis.X, Axis.Y);
        container.GoldDoublerUnlimited.gameObject.AdjustElement(PositionHelper.Center, box, container.GoldDoublerUnlimitedPosition, Axis.X, Axis.Y);

        container.ExtraTextAboveReward.Text = LanguageManager.Instance.Text[Sheet.Currency, 99];
        // Wraps to 85% of the box width, wider than the 80% used for the descriptions.
        TextHelper.WrapLines(container.ExtraTextAboveReward.gameObject.GetComponent<TextMesh>(), box.GetSize().x * 0.85f, 0, 0f);
        container.ExtraTextAboveReward.gameObject.AdjustElement(PositionHelper.Center, container.GoldDoublerUnlimited.gameObject, container.ExtraTextAboveRewardPosition, Axis.X, Axis.Y);



        // All four bands share one scale. Only the bottom-left band is anchored to the box, and
        // each of the others is placed against a band already placed, so this order must hold.
        container.PromotionRedBandLeftTop.gameObject.AdjustSizePerserveAspect(box, Axis.X, container.PromotionRedBandScale, Axis.X, Axis.Y);
        container.PromotionRedBandLeftBottom.gameObject.AdjustSizePerserveAspect(box, Axis.X, container.PromotionRedBandScale, Axis.X, Axis.Y);
        container.PromotionRedBandRightTop.gameObject.AdjustSizePerserveAspect(box, Axis.X, container.PromotionRedBandScale, Axis.X, Axis.Y);
        container.PromotionRedBandRightBottom.gameObject.AdjustSizePerserveAspect(box, Axis.X, container.PromotionRedBandScale, Axis.X, Axis.Y);

        container.PromotionRedBandLeftBottom.gameObject.AdjustElement(PositionHelper.Bottom, box, container.PromotionRedBandBottomLeftPosition, Axis.X, Axis.Y);

        container.PromotionRedBandRightBottom.gameObject.AdjustElement(PositionHelper.Left, container.PromotionRedBandLeftBottom.gameObject, PositionHelper.Right, Axis.X, Axis.Y);

        container.PromotionRedBandLeftTop.gameObject.AdjustElement(PositionHelper.Bottom, container.PromotionRedBandLeftBottom.gameObject, PositionHelper.Top, Axis.X, Axis.Y);

        container.PromotionRedBandRightTop.gameObject.AdjustElement(PositionHelper.Bottom, container.PromotionRedBandRightBottom.gameObject, PositionHelper.Top, Axis.X, Axis.Y);

        // Overrides the earlier placement of line from FitToBox, tying it to the upper-left band.
        container.line.gameObject.AdjustElement(PositionHelper.Top, container.PromotionRedBandLeftTop.gameObject, PositionHelper.RightTop, Axis.X, Axis.Y);

        // Longer overload: the text is measured by its bounds, while the button is measured by its
        // children.
        container.PreviousPriceText.gameObject.AdjustElement(PositionHelper.Right, PositionHelper.GetSizeFromBounds, PositionHelper.GetCenterFromBounds,
                                                                                buyOfferButton.gameObject, container.PreviousPriceTextPosition, PositionHelper.GetSizeFromChildren, PositionHelper.GetCenterFromChildren,
                                                                                PositionHelper.Move, Axis.X, Axis.Y);

        // Each value text follows its label, so the labels must be placed first.
        container.PreviousPriceValueText.gameObject.AdjustElement(PositionHelper.Left, container.PreviousPriceText.gameObject, container.OffertextvalValueDistance, Axis.X, Axis.Y);

        container.SavePercentText.gameObject.AdjustElement(PositionHelper.Left, PositionHelper.GetSizeFromBounds, PositionHelper.GetCenterFromBounds,
                                                                                buyOfferButton.gameObject, container.SavePercentTextPosition, PositionHelper.GetSizeFromChildren, PositionHelper.GetCenterFromChildren,
                                                                                PositionHelper.Move, Axis.X, Axis.Y);

        container.SavePercentValueText.gameObject.AdjustElement(PositionHelper.Left, container.SavePercentText.gameObject, container.SavePercentValueDistance, Axis.X, Axis.Y);



        // SavePercentValueLine is sized from and centred on PreviousPriceValueText, so it follows
        // the old-price value's width.
        container.SavePercentValueLine.AdjustSize(container.PreviousPriceValueText.gameObject, container.PreviousPriceLineScale, Axis.X, Axis.Y);
        container.SavePercentValueLine.gameObject.AdjustElement(PositionHelper.Center, container.PreviousPriceValueText.gameObject, PositionHelper.Center, Axis.X, Axis.Y);
    }

    /// <summary>
    /// Returns the store price string for a product; a null or empty id gives "24.55", which has no
    /// currency sign, unlike the button's literal.
    /// </summary>
    private string GetProductPrice(string productId)
    {
        string MinPrice = "24.55";
        if (string.IsNullOrEmpty(productId))
        {
            return MinPrice;
        }
        else
        {
            MinPrice = InAppBillingAND.Instance.GetPrice(productId);
            return MinPrice;
        }
    }

    /// <summary>
    /// Computes the truncated discount in percent between the regular doubler product and the
    /// HereAndNow gold-doubler offer, from the store's price amounts (not its shown price texts,
    /// which carry a currency and the player's number format). It returns 0 when no such offer
    /// exists, when the discount price is 0, or when it is not below the base. Example: base 8 and
    /// discount 2 give (1 - 0.25) * 100 = 75; base 3 and discount 2 give 33.33, cast to 33.
    /// </summary>
    private int GetSavePercentValue()
    {
        int result = 0;
        float basePrice = (float)InAppBillingAND.Instance.GetPriceDouble(BalanceInterface.GetCurrentBalance().GoldDoublerUnlimitedInAppID);
        if (basePrice > 0)
        {
            SpecialOfferData goldDoubHereAndNow = SpecialOfferInterface.GetGoldDoublerHereAndNow();

            float discountPrice;
            if (goldDoubHereAndNow != null && (discountPrice = (float)InAppBillingAND.Instance.GetPriceDouble(goldDoubHereAndNow.InAppId)) != 0 && basePrice > discountPrice)
            {
                result = (int)((1 - (discountPrice / basePrice)) * 100);
            }
        }

        return result;
    }

    public void Init(params object[] parameters)
    {
        // Instantiates the SuperDuperOffer prefab from the Components assets and keeps its
        // OfferWindowConteiner; this must run before FitToBox.
        container = (UnityEngine.Object.Instantiate(DynamicAssetsManager.Instance.Assets["Components"].Load<GameObject>("SuperDuperOffer")) as GameObject).GetComponent<OfferWindowConteiner>();
        // Moves the whole hierarchy to the Menu layer.
        container.gameObject.SetLayerRecursively(LayerMask.NameToLayer("Menu"));

        // Gold doubler: promotion sprites and texts go on; the timer frame, its ornaments and
        // bottomText go off. The old-price value, save texts and line are set only in the else
        // branch, so here they keep their prefab state.
        if(showGoldDoubler)
        {
            container.GoldDoublerUnlimited.gameObject.SetActive(true);

            container.PromotionRedBandLeftTop.gameObject.SetActive(true);
            container.PromotionRedBandLeftBottom.gameObject.SetActive(true);
            container.PromotionRedBandRightTop.gameObject.SetActive(true);
            container.PromotionRedBandRightBottom.gameObject.SetActive(true);

            container.PreviousPriceText.gameObject.SetActive(true);
            container.ExtraTextAboveReward.gameObject.SetActive(true);

            container.timerObj.gameObject.SetActive(false);
            container.timerOrnamentLeft.gameObject.SetActive(false);
            container.timerOrnamentRight.gameObject.SetActive(false);
            container.bottomText.gameObject.SetActive(false);
        }
        else
        {
            container.GoldDoublerUnlimited.gameObject.SetActive(false);

            container.PromotionRedBandLeftTop.gameObject.SetActive(false);
            container.PromotionRedBandLeftBottom.gameObject.SetActive(false);
            container.PromotionRedBandRightTop.gameObject.SetActive(false);
            container.PromotionRedBandRightBottom.gameObject.SetActive(false);

            container.PreviousPriceText.gameObject.SetActive(false);
            container.ExtraTextAboveReward.gameObject.SetActive(false);
            container.PreviousPriceValueText.gameObject.SetActive(false);
            container.SavePercentText.gameObject.SetActive(false);
            container.SavePercentValueText.gameObject.SetActive(false);
            container.SavePercentValueLine.gameObject.SetActive(false);
        }
    }

    public bool OnMenuEvent(MenuElement element, MenuEvent evt)
    {
        // Returns true only for a Special event with SpecialValue 2 on the buy button; any other
        // element or event gives false.
        if (element.gameObject == buyOfferButton.gameObject && evt.Type == MenuEventType.Special && evt.SpecialValue == 2)
        {
            return true;
        }
        return false;
    }
}
