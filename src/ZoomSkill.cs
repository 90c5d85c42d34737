/*
 * Presents one card skill in a zoomed view: its name, an activation-type label flanked by two
 * lines, the description, an icon and a badge sprite for the activation kind. Awake takes an icon
 * from SkillImageManager and parents it here. FitToResolution sizes CircleLeft from the menu
 * camera and then sizes and places everything else relative to it, while SetDescriptionPosition
 * applies a separate placement only once. InitializeWithSkill fills in the content, wraps the
 * description and swaps its shader. Visibility works four ways: renderer toggles, alpha for the
 * whole hierarchy, TransformManager fades, and the alpha field pushed through UpdateAlpha by
 * VisibilityTransform.
 */
using UnityEngine;
using ST;

public class ZoomSkill : MonoBehaviour
{
    /// <summary>
    /// Icon alpha multiplier that UpdateAlpha applies while a skill is set; with alpha 1 the icon
    /// ends at 0.3137255.
    /// </summary>
    const float usedSkillAlpha = 0.3137255f;
    /// <summary>
    /// Set by InitializeWithSkill and cleared by SetVisibleImmediately; UpdateAlpha dims the icon
    /// only while this is non-null.
    /// </summary>
    Skill skill;
    /// <summary>
    /// Current fade level, read and written by VisibilityTransform; UpdateAlpha copies it to the
    /// icon, lines and texts.
    /// </summary>
    float alpha;
    /// <summary>
    /// Cancelled in Fade before new transforms are queued.
    /// </summary>
    int transformID;
    /// <summary>
    /// Makes SetDescriptionPosition run its layout at most once per instance.
    /// </summary>
    bool wasDescriptionPosition;


    public TextMeshWrapper NameText;
    public TextMeshWrapper TypeText;
    public TextMeshWrapper DescriptionText;
    public ImageObject Icon;

    public tk2dSprite LeftLine;
    public tk2dSprite RightLine;

    public tk2dSprite CircleLeft;
    public tk2dSprite CircleRight;

    public tk2dSprite SkillType;

    public GameObject textElementHolder;

    /// <summary>
    /// ConvertHelper.LerpBetween picks each size or position in this group from between its two
    /// listed values, using ar3_4 and ar9_16, so layout and text size follow the screen shape.
    /// IconTypeScale is divided by the asset resolution factor before it is applied to the badge.
    /// </summary>
    Vector3 IconTypeScale { get { return ConvertHelper.LerpBetween(new Vector3(0.57f, 0.57f, 0.57f), new Vector3(0.6f, 0.6f, 0.6f), ConvertHelper.ar3_4, ConvertHelper.ar9_16); } }
    float charSizeTitle { get { return 2.5f; } }
    float charSizeDescripion { get { return ConvertHelper.LerpBetween(2.45f, 2.25f, ConvertHelper.ar3_4, ConvertHelper.ar9_16); } }
    float charSizeSmaller { get { return ConvertHelper.LerpBetween(2.35f, 2.25f, ConvertHelper.ar3_4, ConvertHelper.ar9_16); } }
    float charSizeType { get { return ConvertHelper.LerpBetween(2.2f, 1.8f, ConvertHelper.ar3_4, ConvertHelper.ar9_16); } }
    float typeLinesYPos { get { return ConvertHelper.LerpBetween(-0.85f, -0.8f, ConvertHelper.ar3_4, ConvertHelper.ar9_16); } }
    float nameYPosition { get { return ConvertHelper.LerpBetween(-0.55f, -0.51f, ConvertHelper.ar3_4, ConvertHelper.ar9_16); } }
    Vector3 iconPosition { get { return ConvertHelper.LerpBetween(new Vector3(1f, -0.25f, 1f), new Vector3(1f, -0.21f, 1f), ConvertHelper.ar3_4, ConvertHelper.ar9_16); } }

    public void Awake()
    {
        // The pooled icon must be a SkillImageObject or the cast below throws. The icon is first
        // moved 0.1 toward negative z so it draws over this object, then centred in X and Y, then
        // parented so it follows later moves.
        Icon = SkillImageManager.Instance.Pop();
        ((SkillImageObject)Icon).UseBigTexture = true;
        Icon.transform.position = transform.position + new Vector3(0, 0, -0.1f);
        PositionHelper.AdjustElement(Icon.gameObject, PositionHelper.Center, this.gameObject, PositionHelper.Center, Axis.X, Axis.Y);
        Icon.transform.parent = this.transform;
        // These are starting text sizes; InitializeWithSkill sets the description size again based
        // on the skill count.
        NameText.ScreenCharacterSize = this.charSizeTitle;
        DescriptionText.ScreenCharacterSize = this.charSizeDescripion;
        TypeText.ScreenCharacterSize = this.charSizeType;
    }

    /// <summary>
    /// sizeOfSkill is CircleLeft's width as a fraction of the menu camera. sizeOfLine is each
    /// line's width relative to CircleLeft. linePosition is the inset used to place the lines from
    /// each circle's edge.
    /// </summary>
    float sizeOfSkill { get { return ConvertHelper.LerpBetween(0.11f, 0.091f, ConvertHelper.ar3_4, ConvertHelper.ar9_16); } }
    float sizeOfLine { get { return ConvertHelper.LerpBetween(0.805f, 1f, ConvertHelper.ar3_4, ConvertHelper.ar9_16); } }
    float linePosition { get { return ConvertHelper.LerpBetween(0.09f, 0.05f, ConvertHelper.ar3_4, ConvertHelper.ar9_16); } }

    public void FitToResolution()
    {
        // CircleLeft must be sized and reset to local zero first, because every later element is
        // sized or placed relative to it; reordering these calls shifts the whole layout.
        PositionHelper.AdjustSizePerserveAspect(CircleLeft.gameObject, MainMenuManager.Instance.MenuCamera, Axis.X, sizeOfSkill, Axis.X, Axis.Y);
        CircleLeft.transform.localPosition = Vector3.zero;
        // The icon is 1.158 times CircleLeft's width and is centred on its right edge; the badge
        // goes at iconPosition within CircleLeft.
        PositionHelper.AdjustSizePerserveAspect(Icon.gameObject, CircleLeft.gameObject, Axis.X, 1.158f, Axis.X, Axis.Y);
        PositionHelper.AdjustElement(Icon.gameObject, PositionHelper.Center, CircleLeft.gameObject, PositionHelper.Right, Axis.X, Axis.Y);
        PositionHelper.AdjustElement(SkillType.gameObject, PositionHelper.Center, CircleLeft.gameObject, iconPosition, Axis.X, Axis.Y);

        PositionHelper.AdjustSizePerserveAspect(LeftLine.gameObject, CircleLeft.gameObject, Axis.X, sizeOfLine, Axis.X, Axis.Y);
        PositionHelper.AdjustSizePerserveAspect(RightLine.gameObject, CircleLeft.gameObject, Axis.X, sizeOfLine, Axis.X, Axis.Y);
        // TypeText is centred at x 1, y typeLinesYPos of CircleLeft, the same height the lines get
        // next.
        PositionHelper.AdjustElement(TypeText.gameObject, PositionHelper.Center, CircleLeft.gameObject, new Vector3(1, typeLinesYPos, 1), Axis.X, Axis.Y);


        // The lines are placed in three passes: first X and Y against the circles, then Y only to
        // TypeText's vertical middle, then a 0.05 push outward on X (left line negative, right
        // line positive) to leave a gap around the label.
        PositionHelper.AdjustElement(LeftLine.gameObject, PositionHelper.Center, CircleLeft.gameObject, new Vector3(linePosition, typeLinesYPos, 1), Axis.X, Axis.Y);
        PositionHelper.AdjustElement(RightLine.gameObject, PositionHelper.Left, CircleRight.gameObject, new Vector3(1 - linePosition, typeLinesYPos, 1), Axis.X, Axis.Y);

        PositionHelper.AdjustElement(LeftLine.gameObject, PositionHelper.Center, TypeText.gameObject, new Vector3(linePosition, 0.5f, 1), Axis.Y);
        PositionHelper.AdjustElement(RightLine.gameObject, PositionHelper.Center, TypeText.gameObject, new Vector3(1 - linePosition, 0.5f, 1), Axis.Y);

        PositionHelper.Move(LeftLine.gameObject, new Vector3(-0.05f, 0, 0), Axis.X);
        PositionHelper.Move(RightLine.gameObject, new Vector3(+0.05f, 0, 0), Axis.X);
    }

    public void SetDescriptionPosition(Vector3 position)
    {
        // Later calls return at once. The line positions set here last until FitToResolution moves
        // the lines again.
        if (wasDescriptionPosition) return;
        wasDescriptionPosition = true;

        // Unlike FitToResolution, this centres RightLine on CircleRight, and it sets the name at
        // height nameYPosition of CircleLeft.
        PositionHelper.AdjustElement(LeftLine.gameObject, PositionHelper.Center, CircleLeft.gameObject, new Vector3(linePosition, typeLinesYPos, 1), Axis.X, Axis.Y);
        PositionHelper.AdjustElement(RightLine.gameObject, PositionHelper.Center, CircleRight.gameObject, new Vector3(1 - linePosition, typeLinesYPos, 1), Axis.X, Axis.Y);
        PositionHelper.AdjustElement(NameText.gameObject, PositionHelper.Center, CircleLeft.gameObject, new Vector3(1, nameYPosition, 1), Axis.X, Axis.Y);


        // LeftLine's negative x scale mirrors it. The y scale is 1.5 at one end of the range and 1
        // at the other, and both scales are divided by the asset resolution factor, as the badge's
        // is.
        LeftLine.scale = ConvertHelper.LerpBetween(new Vector3(-1f, 1.5f, 1), new Vector3(-1f, 1f, 1), ConvertHelper.ar3_4, ConvertHelper.ar9_16) / CardDynamicAssets.GetAssetResolutionFactor();
        RightLine.scale = ConvertHelper.LerpBetween(new Vector3(1f, 1.5f, 1), Vector3.one, ConvertHelper.ar3_4, ConvertHelper.ar9_16) / CardDynamicAssets.GetAssetResolutionFactor();


        // For any language other than English the side lines are hidden, leaving TypeText without
        // them.
        if (LanguageManager.Instance.CurrentLanguage != Language.English)
        {
            LeftLine.GetComponent<Renderer>().enabled = false;
            RightLine.GetComponent<Renderer>().enabled = false;
        }

    }
    /// <summary>
    /// Fraction of the menu camera width that the skills share for description wrapping: 0.7 on
    /// iPhone, 0.55 elsewhere.
    /// </summary>
    float wrapValue { get { if (CardDynamicAssets.IsThisIPhone()) return 0.7f; return 0.55f; } }
    public void InitializeWithSkill(CardData card, Skill skill, int skillsCount)
    {
        this.skill = skill;

        CircleLeft.color = Color.white;
        CircleRight.color = Color.white;
        NameText.Text = skill.Name;

        // The description goes through card.ProcessText before display, so the text shown depends
        // on the card passed in.
        DescriptionText.Text = card.ProcessText(skill.Description);
        // The label index is Others.BasicAttack plus the Activation enum value, so the Others
        // sheet entries must follow the enum order starting at BasicAttack.
        TypeText.Text = LanguageManager.Instance.Text[Sheet.Others, (int)Others.BasicAttack + ((int)skill.Activation)];
        // The size is reset on every call, so a widget reused after a three-skill card returns to
        // normal size; only exactly three skills get the smaller size.
        DescriptionText.ScreenCharacterSize = this.charSizeDescripion;
        if (skillsCount == 3) DescriptionText.ScreenCharacterSize = this.charSizeSmaller;

        // Manual hides the badge, and the other three kinds pick their sprite by name and show it.
        // An Activation value outside these cases leaves the badge's sprite and visibility as they
        // were.
        switch (skill.Activation)
        {
            case ParameterActivation.Instant:
                SkillType.spriteId = SkillType.GetSpriteIdByName("ui_zoom_instant_skill");
                SkillType.GetComponent<Renderer>().enabled = true;
                break;
            case ParameterActivation.Manual:
                SkillType.GetComponent<Renderer>().enabled = false;
                break;
            case ParameterActivation.Passive:
                SkillType.spriteId = SkillType.GetSpriteIdByName("ui_zoom_pasive_skill");
                SkillType.GetComponent<Renderer>().enabled = true;
                break;
            case ParameterActivation.Scroll:
                SkillType.spriteId = SkillType.GetSpriteIdByName("ui_zoom_scroll_skill");
                SkillType.GetComponent<Renderer>().enabled = true;
                break;
        }


        SkillType.scale = IconTypeScale / CardDynamicAssets.GetAssetResolutionFactor();

        // The wrap width is wrapValue split across the skills, times the camera width. For
        // example, on a device other than iPhone, two skills and a 10-unit-wide camera give 0.55 /
        // 2 × 10 = 2.75. A skillsCount of zero makes the width infinite.
        float descriptionCoordX =(wrapValue / skillsCount) * PositionHelper.GetSize(MainMenuManager.Instance.MenuCamera).x;
        TextHelper.WrapLines(DescriptionText.GetComponent<TextMesh>(), descriptionCoordX, 99, 0.25f);


        // The icon is loaded by name, moved to the Menu layer and reset to opaque white, which
        // undoes any earlier fade on its material.
        Icon.Initialize(skill.IconName);
        Icon.gameObject.layer = LayerMask.NameToLayer("Menu");
        Color color = Color.white;
        Icon.GetComponent<Renderer>().material.color = color;

        // The texts keep their RGB but get alpha 1, so a previous fade does not carry over.
        NameText.Color = new Color(NameText.Color.r, NameText.Color.g, NameText.Color.b, 1);
        DescriptionText.Color = new Color(DescriptionText.Color.r, DescriptionText.Color.g, DescriptionText.Color.b, 1);


        ChangeSkillShader();
    }

    private void ChangeSkillShader()
    {
        // Renderer.material gives this renderer its own material instance, so the shader and the
        // center offset and fade distances set here do not affect other objects. Each value is
        // picked by LerpBetween across the same screen range.
        DescriptionText.GetComponent<Renderer>().material.shader = UnityEngine.Shader.Find("Custom/VerticalScrollText");
        DescriptionText.GetComponent<Renderer>().material.SetFloat("_CenterOffset", ConvertHelper.LerpBetween(-0.56f, -0.65f, ConvertHelper.ar3_4, ConvertHelper.ar9_16));
        DescriptionText.GetComponent<Renderer>().material.SetFloat("_MinFadeDistance", ConvertHelper.LerpBetween(0.26f, 0.21f, ConvertHelper.ar3_4, ConvertHelper.ar9_16));
        DescriptionText.GetComponent<Renderer>().material.SetFloat("_MaxFadeDistance", ConvertHelper.LerpBetween(0.28f, 0.23f, ConvertHelper.ar3_4, ConvertHelper.ar9_16));
    }

    public void SetVisibleImmediately(bool visible)
    {
        // Clearing skill stops the icon dimming in UpdateAlpha. The renderers are switched
        // directly and the alpha field is left unchanged.
        skill = null;

        NameText.GetComponent<Renderer>().enabled = visible;
        DescriptionText.GetComponent<Renderer>().enabled = visible;
        Icon.GetComponent<Renderer>().enabled = visible;
        RightLine.GetComponent<Renderer>().enabled = visible;
        LeftLine.GetComponent<Renderer>().enabled = visible;
        TypeText.GetComponent<Renderer>().enabled = visible;
        SkillType.GetComponent<Renderer>().enabled = visible;
        CircleLeft.GetComponent<Renderer>().enabled = visible;
        CircleRight.GetComponent<Renderer>().enabled = visible;
    }

    /// <summary>
    /// Moves the alpha field linearly toward the target at the given velocity; each step writes
    /// alpha and calls UpdateAlpha, so the icon, lines and texts change together.
    /// </summary>
    class VisibilityTransform : LinearFloatTransform<ZoomSkill>
    {
        public VisibilityTransform(float target, float velocity)
            : base(target, velocity, GetValue, SetValue)
        {
        }

        private static float GetValue(ZoomSkill window)
        {
            return window.alpha;
        }

        private static void SetValue(ZoomSkill window, float alpha)
        {
            window.alpha = alpha;
            window.UpdateAlpha();
        }
    }

    public void FadeImmediately(bool visible)
    {
        // Stops running fades owned by this object and sets only the stored alpha; no colour
        // changes until UpdateAlpha next runs.
        TransformManager.Instance.CancelTransformsFromOwner(gameObject);
        alpha = visible ? 1.0f : 0.0f;
    }

    public void Fade(bool visible, float speed, ActionDelegate onFinish = null)
    {
        // Earlier transforms are cancelled first so a new fade does not compete with one still
        // running.
        TransformManager.Instance.Cancel(transformID);
        TransformManager.Instance.CancelTransformsFromOwner(gameObject);

        // The texts under textElementHolder fade recursively. onFinish is called only when that
        // list reports OnListFinished, not when the icon or circles finish.
        ST.RecursiveVisibilityTransform transform = new ST.RecursiveVisibilityTransform(visible ? 1.0f : 0.0f, speed, true, false);
        TransformManager.Instance.AddTransform(textElementHolder.gameObject, delegate(int id, GameObject obj, ITransform listTransform, TransformEventType t)
            {
                if (t == TransformEventType.OnListFinished)
                {
                    if (onFinish != null)
                        onFinish();
                }
            }, gameObject, transform);

        // The icon fades to white with alpha 0, the circles to Color.clear. The circles run at 1.1
        // times speed when showing and half speed when hiding, so a speed of 2 gives 2.2 or 1.
        var transform2 = new ST.LinearColorTransformParam(visible ? Color.white : new Color(1f, 1f, 1f, 0f), speed, true, t => t);
        TransformManager.Instance.AddTransform(Icon.gameObject, gameObject, transform2);
        var speed1 = visible ? speed * 1.1f : speed * 0.5f;
        transform2 = new ST.LinearColorTransformParam(visible ? Color.white : Color.clear, speed1, true, t => t);
        TransformManager.Instance.AddTransform(CircleLeft.gameObject, gameObject, transform2);
        transform2 = new ST.LinearColorTransformParam(visible ? Color.white : Color.clear, speed1, true, t => t);
        TransformManager.Instance.AddTransform(CircleRight.gameObject, gameObject, transform2);
    }

    public void SetAlfaImmediately(bool visible)
    {
        // Sets alpha on the whole hierarchy at once, without touching running transforms or the
        // alpha field.
        GameObjectHelper.SetVisibilityRecursively(gameObject, visible ? 1f : 0f);
    }

    void UpdateAlpha()
    {
        // With skill set and alpha 0.5 the icon gets 0.5 × 0.3137255. The lines are reset to
        // white, and the texts keep their own RGB.
        Icon.GetComponent<Renderer>().material.color = new Color(1f, 1f, 1f, skill != null ? alpha * usedSkillAlpha : alpha);
        RightLine.color = new Color(1f, 1f, 1f, alpha);
        LeftLine.color = new Color(1f, 1f, 1f, alpha);
        TypeText.Color = TypeText.Color.getColorWithAlpha(alpha);
        NameText.Color = NameText.Color.getColorWithAlpha(alpha);
        DescriptionText.Color = DescriptionText.Color.getColorWithAlpha(alpha);
    }
}
