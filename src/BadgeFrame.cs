/*
 * Drives a serializable group of scene objects that form a badge: shows or hides it through the
 * root, sizes both glows to a requested width and height, then anchors the small glow to the big
 * glow and the icon to the small glow, and sets the caption before refitting its background.
 */
using System;
using UnityEngine;

[Serializable]
public class BadgeFrame
{
    public GameObject Root;
    public GameObject Glow;
    public GameObject GlowBig;
    public GameObject Icon;
    public TextMeshWrapper Text;
    public GridTextureAutoSize AutoSizer;

    public void SetActive(bool active)
    {
        Root.SetActive(active);
    }

    public void SetSize(float width, float height)
    {
        // The small glow target is both factors combined: for a width of 100 it is 1.23 × 0.84 ×
        // 100 ≈ 103.3, while the big glow gets 123.
        Vector2 factor = new Vector2(0.84f, 0.95f);
        Vector2 GLOW_PADDING = new Vector2(1.23f, 1.18f);

        Vector3 scalingGlow = PositionHelper.AdjustSize(
            Glow, PositionHelper.GetSizeFromBounds,
            Glow, PositionHelper.GetUnitSize,
            new Vector3(GLOW_PADDING.x * factor.x * width, GLOW_PADDING.y * factor.y * height, 1), 
            PositionHelper.Resize, Axis.X, Axis.Y);
        // Multiplies the glow's Z scale by the Y factor returned for the resize, so depth follows
        // the height change.
        Glow.transform.localScale = Glow.transform.localScale.getWithZ(Glow.transform.localScale.z * scalingGlow.y);

        PositionHelper.AdjustSize(
            GlowBig, PositionHelper.GetSizeFromBounds,
            GlowBig, PositionHelper.GetUnitSize,
            new Vector3(GLOW_PADDING.x * width, GLOW_PADDING.y * height, 1),
            PositionHelper.Resize, Axis.X, Axis.Y);
        PositionHelper.AdjustElement(Glow, PositionHelper.Top, GlowBig,
            new Vector3(0.5f, 0.99f, 0), Axis.X, Axis.Y);
        PositionHelper.AdjustElement(Icon, PositionHelper.Center, Glow,
            new Vector3(0.5f, 0.93f, 0), Axis.X, Axis.Y);
    }

    public void SetText(string text, float screenCharacterSize = -1)
    {
        Text.Text = text;
        // The default -1, or any non-positive value, keeps the current character size.
        if (screenCharacterSize > 0)
        {
            Text.ScreenCharacterSize = screenCharacterSize;
        }
        // Refits after the text and size change so the background matches the new caption.
        AutoSizer.Refit();
    }

}
