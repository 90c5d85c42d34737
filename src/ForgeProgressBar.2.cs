/*
 * Draws a three-dot forge progress bar in the main menu and keeps its labels, dot particles and
 * bar colours in step with three counts. Initialize creates one particle group on each dot and
 * splits the bar into two colour halves. FitToResolution sizes and places the bar, dots, texts,
 * icons and background parts from the background and menu camera. UpdateState or
 * AnimateUpdateState then rewrites the bottom texts, recolours the dot particles and recolours the
 * bar halves. The updates use the particle groups Initialize creates and centre texts on dot
 * positions set by FitToResolution, so those two must run first.
 */
using System;
using UnityEngine;

public class ForgeProgressBar : MonoBehaviour
{
    public AnimatedColorizedBar Bar;
    public ParticleGroup[] DotsParticle;
    public tk2dSprite[] Dots;
    public TextMeshWrapper ForgingText;
    public TextMeshWrapper MeltingText;
    public TextMeshWrapper[] BottomTexts;
    public tk2dSprite[] BottomIcons;
    public tk2dSprite[] BackgroundParts;

    /// <summary>
    /// TransparentColor has the same RGB as FinishedColor with alpha 0, so a change between the two
    /// only fades the alpha.
    /// </summary>
    private readonly Color FinishedColor = new Color(1f, 0.6039216f, 0.015686275f, 0.6f);
    private readonly Color NotFinishedColor = new Color(0f, 0.5254902f, 0.36862746f, 0.6f);
    private readonly Color TransparentColor = new Color(1f, 0.6039216f, 0.015686275f, 0f);

    private float DotSize
    {
        get { return ConvertHelper.LerpBetween((float)0.04188000f, (float)0.04188f, ConvertHelper.AspectRatio.ar3_4, ConvertHelper.AspectRatio.ar9_16); }
    }
    private float TopTextSize
    {
        get { return 2f; }
    }
    private float BottomTextSize
    {
        get { return 2.9f; }
    }
    private float DistanceTopTextToLine
    {
        // The vertical gaps are fractions of the menu camera's visible height, so a height of 10
        // units gives 0.19 here and 0.32 for the bottom gap.
        get { return 0.019f * PositionHelper.GetSize(MainMenuManager.Instance.MenuCamera).y; }
    }
    private float DistanceBottomTextToLine
    {
        get { return 0.032f * PositionHelper.GetSize(MainMenuManager.Instance.MenuCamera).y; }
    }
    private float CenterElementScaleFactor
    {
        get { return 1.35f; }
    }
    private float BottomIconSize
    {
        get { return 0.04f; }
    }
    private float DistanceTextToIcon
    {
        get { return 0.005f * PositionHelper.GetSize(MainMenuManager.Instance.MenuCamera).y; }
    }

    public void Initialize()
    {
        // create particles at spawn points
        DotsParticle = new ParticleGroup[3];
        // Index 0 is the left dot, 1 the centre dot and 2 the right dot, matching the bar stops at
        // 0, 0.5 and 1.
        for (int i = 0; i < 3; ++i)
        {
            DotsParticle[i] = UnityEngine.Object.Instantiate(ParticleManager.Instance.FusionProgressDot).GetComponent<ParticleGroup>();
            DotsParticle[i].transform.parent = Dots[i].transform;
            DotsParticle[i].transform.localPosition = new Vector3(0, 0, -0.2f);
            DotsParticle[i].SetLayer("Menu");
        }

        // set slides sizes and start positions
        Bar.Points = new float[] { 0, 0.5f, 0.5f, 1 };
        // The repeated 0.5 stop gives two flat halves with a hard edge in the middle. Colours 0–1
        // fill the left half and 2–3 the right, and these white placeholders are replaced on the
        // first update.
        Bar.Colors = new Color[] { Color.white, Color.white, Color.white, Color.white };
        Bar.Rebuild(true);
    }

    public void FitToResolution(GameObject background, float width, Vector3 position)
    {
        // set size of progress bar
        Bar.transform.localPosition = new Vector3(0, 0, -0.2f);
        PositionHelper.AdjustWidth(Bar.gameObject, width * PositionHelper.GetSize(background).x);
        // The offset that aligns the bar's centre with the given point on the background is added
        // to this whole object, so every child moves with it.
        Vector3 p = PositionHelper.GetAdjustElement(Bar.gameObject, PositionHelper.Center, background.gameObject, position, Axis.X, Axis.Y);
        this.gameObject.transform.position += p;

        // set size of dots
        for (int i = 0; i < 3; ++i)
        {
            PositionHelper.AdjustSizePerserveAspect(Dots[i].gameObject, PositionHelper.GetSizeFromBounds, MainMenuManager.Instance.MenuCamera.gameObject, PositionHelper.GetSizeFromCamera, Axis.X, DotSize, PositionHelper.Resizetk2dSprite, Axis.X, Axis.Y);
        }

        // set positions of dots
        PositionHelper.AdjustElement(Dots[0].gameObject, PositionHelper.Center, Bar.gameObject, PositionHelper.Left, Axis.X, Axis.Y);
        // The left dot is centred on the bar's left end, this one on its middle and the next on
        // its right end.
        PositionHelper.AdjustElement(Dots[1].gameObject, PositionHelper.Center, Bar.gameObject, PositionHelper.Center, Axis.X, Axis.Y);
        PositionHelper.AdjustElement(Dots[2].gameObject, PositionHelper.Center, Bar.gameObject, PositionHelper.Right, Axis.X, Axis.Y);

        // set text size
        ForgingText.ScreenCharacterSize  = MeltingText.ScreenCharacterSize = TopTextSize;
        // The forging label sits above the left dot and the melting label above the right dot.
        ForgingText.transform.position = Dots[0].transform.position + DistanceTopTextToLine * Vector3.up;
        MeltingText.transform.position = Dots[2].transform.position + DistanceTopTextToLine * Vector3.up;
        BottomTexts[2].ScreenCharacterSize = BottomTexts[0].ScreenCharacterSize = BottomTextSize;
        // The centre text is 1.35 times larger, giving 2.9 × 1.35 = 3.915.
        BottomTexts[1].ScreenCharacterSize = CenterElementScaleFactor * BottomTextSize;
        for (int i = 0; i < 3; ++i) BottomTexts[i].transform.position = Dots[i].transform.position + DistanceBottomTextToLine * Vector3.down;

        // set icon size
        PositionHelper.AdjustWidth(BottomIcons[0].gameObject, BottomIconSize * PositionHelper.GetSize(MainMenuManager.Instance.MenuCamera).x);
        // Icon widths are 4% of the camera width, and the centre icon is 1.35 × 4% = 5.4%.
        PositionHelper.AdjustWidth(BottomIcons[1].gameObject, CenterElementScaleFactor * BottomIconSize * PositionHelper.GetSize(MainMenuManager.Instance.MenuCamera).x);
        PositionHelper.AdjustWidth(BottomIcons[2].gameObject, BottomIconSize * PositionHelper.GetSize(MainMenuManager.Instance.MenuCamera).x);

        // set icon positions
        for (int i = 0; i < 3; ++i)
        {
            // Each icon's right edge is aligned with its text's left edge, then the icon is moved
            // left by the small gap.
            PositionHelper.AdjustElement(BottomIcons[i].gameObject, PositionHelper.Right, BottomTexts[i].gameObject, PositionHelper.Left, Axis.X, Axis.Y);
            BottomIcons[i].transform.position += DistanceTextToIcon * Vector3.left;
        }

        // set size of bar_part2 sprite
        PositionHelper.AdjustSize(BackgroundParts[0].gameObject, Bar.gameObject, new Vector3(0.5f, 0.15f, 0), Axis.X, Axis.Y);
        // Each background part is half the bar's width and 15% of its height.
        PositionHelper.AdjustSize(BackgroundParts[1].gameObject, Bar.gameObject, new Vector3(0.5f, 0.15f, 0), Axis.X, Axis.Y);

        // set position of bar_part2 sprite
        PositionHelper.AdjustElement(BackgroundParts[0].gameObject, PositionHelper.Right, Bar.gameObject, new Vector3(0.5f, 0.44f, 0), Axis.X, Axis.Y);
        // Both parts anchor at the bar's midpoint at 44% of its height: part 0 by its right edge
        // and part 1 by its left edge, so they meet in the middle.
        PositionHelper.AdjustElement(BackgroundParts[1].gameObject, PositionHelper.Left, Bar.gameObject, new Vector3(0.5f, 0.44f, 0), Axis.X, Axis.Y);
    }

    public void UpdateState(int forgePrice, int meltSum, int toMelt)
    {
        UpdateBottomTexts(forgePrice, meltSum, toMelt);
        // UpdateState sets the bar colours at once, while AnimateUpdateState tweens to the same
        // colours over 0.5 and keeps the current stops.
        UpdateParticleColors(forgePrice, meltSum, toMelt);
        Bar.Colors = GetTargetColors(forgePrice, meltSum, toMelt);
        Bar.Rebuild(true);
    }

    public void AnimateUpdateState(int forgePrice, int meltSum, int toMelt)
    {
        UpdateBottomTexts(forgePrice, meltSum, toMelt);
        UpdateParticleColors(forgePrice, meltSum, toMelt);
        Bar.Animate(Bar.Points, GetTargetColors(forgePrice, meltSum, toMelt), 0.5f);
    }

    /// <summary>
    /// A positive forge price is shown with a leading "-" and a positive melt amount with a leading
    /// "+". Zero or negative values of either show "0", while the centre sum is always shown as
    /// formatted.
    /// </summary>
    private void UpdateBottomTexts(int forgePrice, int meltSum, int toMelt)
    {
        //update texts
        BottomTexts[0].Text = forgePrice > 0 ? "-" + TextHelper.ValueTo3GroupedString(forgePrice) : "0";
        BottomTexts[1].Text = TextHelper.ValueTo3GroupedString(meltSum);
        BottomTexts[2].Text = toMelt > 0 ? "+" + TextHelper.ValueTo3GroupedString(toMelt) : "0";

        //update text pos
        for (int i = 0; i < 3; ++i)
        {
            float posX = Dots[i].transform.position.x;
            // This is the midpoint between the text's right edge and the icon point at anchor
            // (0.2, 0, 0). The text then shifts so that midpoint lands on the dot's x. For
            // example, a dot at x = 1 and a midpoint at 1.3 moves the text by -0.3. The icon
            // itself is not moved here.
            float avg = 0.5f * (PositionHelper.GetPosition(BottomTexts[i].gameObject, PositionHelper.Right).x + PositionHelper.GetPosition(BottomIcons[i].gameObject, new Vector3(0.2f, 0, 0)).x);
            BottomTexts[i].transform.position += (posX - avg) * Vector3.right;
        }
    }

    private void UpdateParticleColors(int forgePrice, int meltSum, int toMelt)
    {
        // set new particle colors
        if (toMelt > 0)
            DotsParticle[2].Particles[1].startColor = FinishedColor;
        else
            DotsParticle[2].Particles[1].startColor = TransparentColor;
        // The left dot is transparent with no price, finished when the melt sum covers the price
        // (for example, 500 against 800) and not finished otherwise. Only the second particle
        // system of each group changes colour.
        if (forgePrice == 0)
            DotsParticle[0].Particles[1].startColor = TransparentColor;
        else if (forgePrice <= meltSum)
            DotsParticle[0].Particles[1].startColor = FinishedColor;
        else
            DotsParticle[0].Particles[1].startColor = NotFinishedColor;
        // The centre dot is transparent when the melt sum is 0, even if there is a price. A price
        // of 0 with a positive sum shows not finished.
        if (meltSum == 0)
            DotsParticle[1].Particles[1].startColor = TransparentColor;
        else if (forgePrice <= meltSum && forgePrice != 0)
            DotsParticle[1].Particles[1].startColor = FinishedColor;
        else
            DotsParticle[1].Particles[1].startColor = NotFinishedColor;
    }

    private Color[] GetTargetColors(int forgePrice, int meltSum, int toMelt)
    {
        Color[] cs = new Color[4];

        // generate colors
        if (toMelt > 0)
            cs[2] = cs[3] = FinishedColor;
        else
            cs[2] = cs[3] = TransparentColor;
        // The left half follows the left dot's rule and the right half follows the right dot's
        // rule. For example, price 0 with toMelt 3 gives a transparent left half and a finished
        // right half.
        if (forgePrice == 0)
            cs[0] = cs[1] = TransparentColor;
        else if (forgePrice <= meltSum)
            cs[0] = cs[1] = FinishedColor;
        else
            cs[0] = cs[1] = NotFinishedColor;

        return cs;
    }
}
