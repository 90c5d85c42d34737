/*
 * Lays out one statistics table item: a gradient sized from backGround, a line comparing two
 * values, a two-part description, and a row holding googlePlayIcon, two texts and an arrow.
 * SetElement sizes and places each piece relative to backGround, bottomLine or a piece it has
 * already placed, so the order of its calls matters. GetString wraps part of each text in a size
 * tag built from the constants at the end of the class.
 */
using UnityEngine;
using System;
using System.Text;

/// <summary>
/// StatisticTabItem for the Uniques tab.
/// </summary>
public class St_EndLineItem: StatisticTabItem {
    /// <summary>
    /// Passes LerpBetween the same 1.2 for both aspect ratios.
    /// </summary>
    private float compareTextYValue {
            get {
                return ConvertHelper.LerpBetween (1.2f, 1.2f, ConvertHelper.AspectRatio.ar3_4, ConvertHelper.AspectRatio.ar9_16);
            }
        }

    /// <summary>
    /// Sets the specific type.
    /// </summary>
    /// <param name="data">Data.</param>
    protected override void SetElement(DynamicTableElementData data){
        // The gradient is rebuilt and reset to unit scale before AdjustSize measures it against
        // backGround.
        fullGradient.Recreate();
        fullGradient.transform.localScale =Vector3.one;
        fullGradient.gameObject.layer =  LayerMask.NameToLayer("Menu");

        PositionHelper.AdjustSize (fullGradient.gameObject, backGround, new Vector3 (0.73f,2.8f), new Axis[]{ Axis.X, Axis.Y });
        fullGradient.transform.localPosition = Vector3.zero;

        PositionHelper.AdjustElement (fullGradient.gameObject, PositionHelper.Bottom, bottomLine,new Vector3(0.5f,0.9f), new Axis[]{ Axis.X, Axis.Y });

        // After AdjustElement has placed the gradient, only its depth is changed to 0.01; the
        // computed x and y stay.
        fullGradient.transform.localPosition = fullGradient.transform.localPosition.getWithZ(0.01f);

        PositionHelper.AdjustSizePerserveAspect (bottomLine, backGround, Axis.X, 0.7f, new Axis[]{ Axis.X, Axis.Y });

        compareText.ScreenCharacterSize = charSizeValues;
        descriptionText.ScreenCharacterSize = charSizeDescription;

		// Writes the value from GetNumberOfFirstCraftedHeroesByAll, then a size tag at
		// compareText's own font size, a slash and the value from
		// GetNumberOfFirstCraftedHeroesByUser. For example, 40 and 3 at size 30 give "40<size=30>
		// / 3</size>".
		compareText.Text = GetString(UserInterface.CurrentUser.statistics.GetNumberOfFirstCraftedHeroesByAll(UserInterface.CurrentUser).ToString(),
			(compareText.FontSize * 1d).ToString(),
			UserInterface.CurrentUser.statistics.GetNumberOfFirstCraftedHeroesByUser(UserInterface.CurrentUser).ToString(),false, true);
        // Joins two localized texts with a line break inside a size tag at descriptionText's own
        // font size, with no slash.
        descriptionText.Text = GetString(LanguageManager.Instance.Text[Sheet.Interface,581], 
            descriptionText.FontSize.ToString(),
            LanguageManager.Instance.Text[Sheet.Interface,582],true);


        // descriptionText must be placed first, because the next line positions compareText
        // relative to it.
        PositionHelper.AdjustElement (descriptionText.gameObject, PositionHelper.Bottom, bottomLine,new Vector3(0.5f,2.2f), new Axis[]{ Axis.X, Axis.Y });
        PositionHelper.AdjustElement (compareText.gameObject, PositionHelper.Bottom, descriptionText.gameObject, new Vector3 (0.5f, compareTextYValue), new Axis[]{ Axis.X, Axis.Y });

		AchivementsTextOne.ScreenCharacterSize = charSizeGoogleBig;
		AchivementsSubTitle.ScreenCharacterSize = charSizeGoogleSmall;

		AchivementsTextOne.Text = LanguageManager.Instance.Text[Sheet.Interface,806];
		AchivementsSubTitle.Text = LanguageManager.Instance.Text[Sheet.Interface, 807];

		PositionHelper.AdjustSizePerserveAspect (googlePlayIcon.gameObject, backGround, Axis.X, 0.085f, new Axis[]{ Axis.X, Axis.Y });
		PositionHelper.AdjustSizePerserveAspect (buttonArrow.gameObject, backGround, Axis.X, 0.06f, new Axis[]{ Axis.X, Axis.Y });

		PositionHelper.AdjustElement (googlePlayIcon.gameObject, PositionHelper.Top, bottomLine, new Vector3 (0.1f,0.1f), new Axis[]{ Axis.X, Axis.Y });
		PositionHelper.AdjustElement (buttonArrow.gameObject, PositionHelper.Top, bottomLine, new Vector3 (0.9f, 0), new Axis[]{ Axis.X, Axis.Y });


		// Parenting to googlePlayIcon after the icon is placed lets the next two calls offset the
		// texts from the icon, and the texts then move with it.
		AchivementsTextOne.transform.parent = googlePlayIcon.transform;
		AchivementsSubTitle.transform.parent = googlePlayIcon.transform;

		PositionHelper.AdjustElement (AchivementsTextOne.gameObject, PositionHelper.Left, googlePlayIcon.gameObject, new Vector3 (1.4f,0.7f), new Axis[]{ Axis.X, Axis.Y });
		PositionHelper.AdjustElement (AchivementsSubTitle.gameObject, PositionHelper.Left, googlePlayIcon.gameObject, new Vector3 (1.4f,0.25f), new Axis[]{ Axis.X, Axis.Y });

		// Touch box height is 1.3 icon heights and width is 0.75 of the background width. Its x is
		// half the background width minus 2.5 icon widths, so a background 10 wide and an icon 1
		// wide give width 7.5 at x 2.5.
		googlePlayIcon.GetComponent<ProcedurallyAnimatedButton>().TouchBoxHeight = PositionHelper.GetSize( googlePlayIcon.gameObject).y * 1.3f;
		googlePlayIcon.GetComponent<ProcedurallyAnimatedButton>().TouchBoxWidth = PositionHelper.GetSize( backGround.gameObject).x * 0.75f;
		googlePlayIcon.GetComponent<ProcedurallyAnimatedButton>().TouchBoxX = PositionHelper.GetSize( backGround.gameObject).x * 0.5f -  PositionHelper.GetSize( googlePlayIcon.gameObject).x*2.5f;


    }

    /// <summary>
    /// Appends a, "&lt;size=", b, "&gt;", a newline if breakLine is set, " / " if slash is set,
    /// then c and "&lt;/size&gt;". For example, ("A", "2", "B", true) gives "A&lt;size=2&gt;", a
    /// newline, then "B&lt;/size&gt;".
    /// </summary>
    private string GetString(string a, string b, string c,bool breakLine,bool slash = false){
        StringBuilder sb = new StringBuilder ();
        sb.Append (a);
        sb.Append (op_Size);
        sb.Append (b);
        sb.Append (v_Size);
        sb.Append (breakLine ? Environment.NewLine : string.Empty);
        if (slash ) {sb.Append(SLASH);}
        sb.Append (c);
        sb.Append (cl_Size);
        return sb.ToString ();
    }

	public TextMeshWrapper compareText;
    public TextMeshWrapper descriptionText;
    public GridTextureColor fullGradient;
    public GameObject bottomLine;
	public tk2dSprite googlePlayIcon;
	public tk2dSprite buttonArrow;

	public TextMeshWrapper AchivementsTextOne;
	public TextMeshWrapper AchivementsSubTitle;

    private const string op_Size = "<size=";
    private const string cl_Size = "</size>";
    private const string v_Size = ">";
    private const string SLASH = " / ";

    /// <summary>
    /// Character sizes that SetElement applies: charSizeValues to compareText, charSizeDescription
    /// to descriptionText, and the Big and Small values to the two achievement texts.
    /// </summary>
    private float charSizeValues = 3.0f;
    private float charSizeDescription = 2.0f;
	private float charSizeAchivementsTitle = 2f;

	private float charSizeGoogleBig = 2.8f;
	private float charSizeGoogleSmall = 1.9f;

	
}
