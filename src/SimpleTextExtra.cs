/*
 * Award add-on that shows a number beside a sprite over a reference object, with an optional text
 * badge; SetText and SetSpecial fill it, and FitToBox places it.
 */
using UnityEngine;

public class SimpleTextExtra : AwardExtraContent
{
    public TextMeshWrapper Text;
    public tk2dSprite Sprite;

    [SerializeField]
    private GameObject SpecialBadge;
    [SerializeField]
    private TextMeshWrapper SpecialText;

    public override void FitToBox(GameObject referenceObject)
    {
        transform.parent = referenceObject.transform.parent;

        // The badge is kept off while the sprite, text and whole object are placed, then restored
        // to its earlier state and placed on its own.
        bool wasActive = SpecialBadge.activeSelf;

        SpecialBadge.SetActive(false);

        Sprite.gameObject.AdjustElement(PositionHelper.Center, referenceObject, PositionHelper.Center, Axis.X, Axis.Y);
        Text.gameObject.AdjustElement(PositionHelper.Left, Sprite.gameObject, new Vector3(1.5f, 0.5f, 0), Axis.X, Axis.Y);

        gameObject.AdjustCompound(PositionHelper.Center, referenceObject, new Vector3(0.5f, 0.83f, 1f), Axis.X, Axis.Y);

        SpecialBadge.SetActive(wasActive);
        SpecialBadge.AdjustElement(PositionHelper.Center, referenceObject, new Vector3(0.5f, 0.72f, 1f), Axis.X, Axis.Y);
    }

    public override void SetText(int textID, float charSize, TextMeshWrapper.ColorTable color)
    {
        Text.ScreenCharacterSize = charSize;
        Text.Text = textID.ToString();
        Text.DefinedColor = color;
    }

    public override void SetSpecial(string specialText)
    {
        // Only an exact empty string hides the badge; null still shows it. The badge text takes
        // 0.8 of Text's current size, so it follows a size set earlier by SetText.
        SpecialBadge.SetActive(specialText != string.Empty);
        if (SpecialBadge.activeSelf)
        {
            SpecialText.Text = specialText;
            SpecialText.ScreenCharacterSize = Text.ScreenCharacterSize * 0.8f;
            SpecialText.DefinedColor = TextMeshWrapper.ColorTable.Light;
            SpecialBadge.GetComponent<GridTextureAutoSize>().Refit();

        }
    }
}
