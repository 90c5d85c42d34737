/*
 * Lays out a lottery counter panel inside a given box and keeps its shown number matched to an
 * integer count. FitToBox sets the text sizes, scales the ornaments against the box, places every
 * element at device-dependent fractions of the box, fills the texts, then sizes the child button's
 * touch area from the measured whole panel. SetCurrentValue and AddToCurrentValue keep
 * CurrentValue and the Value text in step.
 */
using UnityEngine;

public class LotteryNumber : MonoBehaviour
{
    public tk2dSprite OrnamentRight;
    public tk2dSprite OrnamentLeft;
    public TextMeshWrapper Title;
    public TextMeshWrapper Value;
    public TextMeshWrapper UnderValue;

    public int CurrentValue;

    /// <summary>
    /// Positions are fractions of the box along X and Y; on iPhone the ornaments, number and
    /// caption sit higher, e.g. the right ornament at 0.84 of the box height instead of 0.79.
    /// </summary>
    Vector3 OrnamentRightPosition { get { return CardDynamicAssets.IsThisIPhone() ? new Vector3(0.72f, 0.84f, 0f) : new Vector3(0.72f, 0.79f, 0f); } }
    Vector3 OrnamentLeftPosition { get { return CardDynamicAssets.IsThisIPhone() ? new Vector3(0.28f, 0.84f, 0f) : new Vector3(0.28f, 0.79f, 0f); } }
    float OrnamentRightScale { get { return 0.3f; } }
    float OrnamentLeftScale { get { return 0.3f; } }
    Vector3 TitlePosition { get { return CardDynamicAssets.IsThisIPhone() ? new Vector3(0.5f, 0.94f, 0f) : new Vector3(0.5f, 0.905f, 0f); } }
    Vector3 ValuePosition { get { return CardDynamicAssets.IsThisIPhone() ? new Vector3(0.5f, 0.85f, 0f) : new Vector3(0.5f, 0.805f, 0f); } }
    Vector3 UnderValuePosition { get { return CardDynamicAssets.IsThisIPhone() ? new Vector3(0.5f, 0.77f, 0f) : new Vector3(0.5f, 0.71f, 0f); } }
    float charSizeValue { get { return CardDynamicAssets.IsThisIPhone() ? 4.2f : 5.2f; } }
    float charSizeTitle { get { return 2.25f; } }
    float charSizeUnderValue { get { return ConvertHelper.LerpBetween(2.1f, 1.55f, ConvertHelper.AspectRatio.ar3_4, ConvertHelper.AspectRatio.ar9_16); } }



    public void SetCurrentValue(int a)
    {
        CurrentValue = a;
        Value.Text = a.ToString();
    }
    public void AddToCurrentValue(int a)
    {
        CurrentValue = CurrentValue + a;
        Value.Text = CurrentValue.ToString();
    }

    public void FitToBox(GameObject box)
    {
        UnderValue.ScreenCharacterSize = charSizeUnderValue;
        Title.ScreenCharacterSize = charSizeTitle;
        Value.ScreenCharacterSize = charSizeValue;

        // Ornaments are scaled to 0.3 of the box along X with Y following to keep their aspect,
        // before they are positioned below.
        PositionHelper.AdjustSizePerserveAspect(OrnamentLeft.gameObject, box, Axis.X, OrnamentLeftScale, Axis.Y);
        PositionHelper.AdjustSizePerserveAspect(OrnamentRight.gameObject, box, Axis.X, OrnamentRightScale, Axis.Y);

        PositionHelper.AdjustElement(Title.gameObject, PositionHelper.Center, box, TitlePosition, Axis.X, Axis.Y);
        PositionHelper.AdjustElement(Value.gameObject, PositionHelper.Center, box, ValuePosition, Axis.X, Axis.Y);
        PositionHelper.AdjustElement(UnderValue.gameObject, PositionHelper.Center, box, UnderValuePosition, Axis.X, Axis.Y);
        PositionHelper.AdjustElement(OrnamentLeft.gameObject, PositionHelper.Center, box, OrnamentLeftPosition, Axis.X, Axis.Y);
        PositionHelper.AdjustElement(OrnamentRight.gameObject, PositionHelper.Center, box, OrnamentRightPosition, Axis.X, Axis.Y);
        // SetTexts also resets the count to 0, so every FitToBox call clears any number set
        // earlier.
        SetTexts();

        // Measured only after sizing, placing and filling the texts, so the touch area covers the
        // laid-out panel.
        Vector3 CompoundBox = PositionHelper.GetCompoundSize(this.gameObject, false);
        this.gameObject.GetComponentInChildren<ProcedurallyAnimatedButton>().TouchBoxWidth = CompoundBox.x;
        this.gameObject.GetComponentInChildren<ProcedurallyAnimatedButton>().TouchBoxHeight = CompoundBox.y;
        // Lowers the button by half the compound height from its current position, so each further
        // FitToBox call shifts it down again.
        this.gameObject.GetComponentInChildren<ProcedurallyAnimatedButton>().transform.localPosition = this.gameObject.GetComponentInChildren<ProcedurallyAnimatedButton>().transform.localPosition.addToY(-CompoundBox.y / 2f);
    }

    public void SetTexts()
    {
        SetCurrentValue(0);
        Title.Text = LanguageManager.Instance.Text[Sheet.Interface, 406];
        UnderValue.Text = LanguageManager.Instance.Text[Sheet.Interface, 407];
    }
}
