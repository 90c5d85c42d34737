/*
 * Builds a reward tile overlay. Init parents it and picks gradient colors and background
 * visibility from the award state. It then sizes the background from the camera and splits it into
 * a top half and a bottom half gradient. Last, it places a divider on the right edge and shows the
 * claimed icon only for Claimed. Later steps size against Background, so the background must be
 * sized first.
 */
using UnityEngine;

public class AwardElementOverlay : MonoBehaviour
{
    public GameObject Background;
    [SerializeField]
    private GradientPlane ForegroundTop;
    [SerializeField]
    private GradientPlane ForegroundBottom;

    [SerializeField]
    private GameObject Divider;
    [SerializeField]
    private GameObject ClaimedIcon;

    /// <summary>
    /// Four colors per gradient plane; Claimed and ToClaim share the first two entries and differ
    /// in the last two.
    /// </summary>
    private Color[] ClaimedColors = new Color[] { ColorExtender.fromARGB(default(Color), 0x65, 0x39, 0x00, 0x86), ColorExtender.fromARGB(default(Color), 0x65, 0x39, 0x00, 0x86), ColorExtender.fromARGB(default(Color), 0x3E, 0x7C, 0x05, 0xCD), ColorExtender.fromARGB(default(Color), 0x3E, 0x7C, 0x05, 0xCD) };
    private Color[] ToClaimColors = new Color[] { ColorExtender.fromARGB(default(Color), 0x65, 0x39, 0x00, 0x86), ColorExtender.fromARGB(default(Color), 0x65, 0x39, 0x00, 0x86), ColorExtender.fromARGB(default(Color), 0xff, 0xcc, 0x00, 0x64), ColorExtender.fromARGB(default(Color), 0xff, 0xcc, 0x00, 0x64) };
    private Color[] ClearColors = new Color[] { Color.clear, Color.clear, Color.clear, Color.clear };


    public enum AwardState
    {
        None,
        Claimed,
        ToClaim
    }

    public void Init(Transform parent, AwardState state, bool special, Camera camera, Vector3 size)
    {
        transform.parent = parent;
        transform.localPosition = Vector3.zero;

        // Set coloring
        SetColor(state, special);

        // Background
        PositionHelper.AdjustSize(Background.gameObject, camera, size, Axis.X, Axis.Y);
        // Depths stack the parts: background 0.01, divider -0.01, gradients -0.05, icon -0.08.
        Background.transform.localPosition = new Vector3(0, 0, 0.01f);

        // Foreground Top
        ForegroundTop.transform.localPosition = new Vector3(0, 0, -0.05f);
        // The scale is reset so AdjustSize starts from unit scale on every Init.
        ForegroundTop.transform.localScale = Vector3.one;
        PositionHelper.AdjustSize(ForegroundTop.gameObject, Background.gameObject, new Vector3(1, 0.5f, 1), Axis.X, Axis.Y);
        PositionHelper.AdjustElement(ForegroundTop.gameObject, PositionHelper.Bottom, Background.gameObject, PositionHelper.Center, Axis.X, Axis.Y);

        // Foreground Bottom
        ForegroundBottom.transform.localPosition = new Vector3(0, 0, -0.05f);
        ForegroundBottom.transform.localScale = Vector3.one;
        PositionHelper.AdjustSize(ForegroundBottom.gameObject, Background.gameObject, new Vector3(1, -0.5f, 1), Axis.X, Axis.Y);
        PositionHelper.AdjustElement(ForegroundBottom.gameObject, PositionHelper.Top, Background.gameObject, PositionHelper.Center, Axis.X, Axis.Y);

        // Divider
        Divider.transform.localPosition = new Vector3(0, 0, -0.01f);
        // The divider is detached during sizing so the parent's scale does not affect it, then
        // reattached.
        Divider.transform.parent = null;
        PositionHelper.AdjustSize(Divider, Background.gameObject, Vector3.one, Axis.Y);
        PositionHelper.AdjustElement(Divider, PositionHelper.Center, Background.gameObject, PositionHelper.Right, Axis.X, Axis.Y);
        Divider.transform.parent = transform;
        // Dividing local X by lossy X sets the world X scale to 1: a local 1 under a parent scale
        // of 4 becomes 0.25.
        Divider.transform.localScale = Divider.transform.localScale.getWithX(Divider.transform.localScale.x / Divider.transform.lossyScale.x);

        // Overlay
        ClaimedIcon.transform.localPosition = new Vector3(0, 0, -0.08f);
        // The same division on all axes gives the icon a world scale of 1, whatever the tile size.
        ClaimedIcon.transform.localScale = ClaimedIcon.transform.localScale.DivideByVector(ClaimedIcon.transform.lossyScale);
        ClaimedIcon.SetActive((state == AwardState.Claimed) ? true : false);
    }

    private void SetColor(AwardState state, bool special = false)
    {
        switch (state)
        {
            case AwardState.Claimed:
                // Both planes share one array reference; UpdateColors applies it.
                ForegroundTop.Colors = ForegroundBottom.Colors = ClaimedColors;
                break;

            case AwardState.ToClaim:
                ForegroundTop.Colors = ForegroundBottom.Colors = ToClaimColors;
                break;

            default:
                ForegroundTop.Colors = ForegroundBottom.Colors = ClearColors;
                break;
        }
        // The background is visible (white) only for special tiles, otherwise transparent.
        Background.GetComponent<Renderer>().material.color = special ? Color.white : Color.clear;
        ForegroundTop.UpdateColors();
        ForegroundBottom.UpdateColors();
    }
}
