/*
 * Builds one award tile: Init parents the object, colours it through SetColor, then sizes
 * Background from the camera and places the two gradient halves, the divider and the claimed icon
 * relative to it. The state picks the gradient colours and whether the icon shows, and special
 * only changes the background colour.
 */
using UnityEngine;

public class AwardElementOverlay : MonoBehaviour
{
	public enum AwardState
	{
		None,
		Claimed,
		ToClaim,
	}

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
	/// Claimed and ToClaim share their first two entries and differ only in the last two.
	/// </summary>
	private Color[] ClaimedColors = new Color[]
		{
			ColorExtender.fromARGB(default(Color), 101, 057, 000, 134),
			ColorExtender.fromARGB(default(Color), 101, 057, 000, 134),
			ColorExtender.fromARGB(default(Color), 062, 124, 005, 205),
			ColorExtender.fromARGB(default(Color), 062, 124, 005, 205),
		};

	private Color[] ToClaimColors = new Color[]
		{
			ColorExtender.fromARGB(default(Color), 101, 057, 000, 134),
			ColorExtender.fromARGB(default(Color), 101, 057, 000, 134),
			ColorExtender.fromARGB(default(Color), 255, 204, 000, 100),
			ColorExtender.fromARGB(default(Color), 255, 204, 000, 100),
		};

	private Color[] ClearColors = new Color[]
		{
			Color.clear,
			Color.clear,
			Color.clear,
			Color.clear,
		};

	/// <summary>
	/// Background is sized first because every later part is sized or aligned from it. The Z
	/// offsets stack the parts by depth, from Background at 0.01 to the icon at -0.08.
	/// </summary>
	public void Init(Transform parent, AwardState state, bool special, Camera camera, Vector3 size)
	{
		this.transform.parent = parent;

		this.SetColor(state, special);

		PositionHelper.AdjustSize(this.Background.gameObject, camera, size);
		this.Background.transform.localPosition = new Vector3(0, 0, 0.01f);

		this.ForegroundTop.transform.localPosition = new Vector3(0, 0, -0.05f);
		this.ForegroundTop.transform.localScale = Vector3.one;
		// The top half uses factor (1, 0.5, 1) with its bottom edge on Background's centre, and
		// the bottom half mirrors this with -0.5 and its top edge.
		PositionHelper.AdjustSize(this.ForegroundTop.gameObject, this.Background.gameObject, new Vector3(1, 0.5f, 1));
		PositionHelper.AdjustElement(this.ForegroundTop.gameObject, PositionHelper.Bottom, this.Background.gameObject, PositionHelper.Center);

		this.ForegroundBottom.transform.localPosition = new Vector3(0, 0, -0.05f);
		this.ForegroundBottom.transform.localScale = Vector3.one;
		PositionHelper.AdjustSize(this.ForegroundBottom.gameObject, this.Background.gameObject, new Vector3(1, -0.5f, 1));
		PositionHelper.AdjustElement(this.ForegroundBottom.gameObject, PositionHelper.Top, this.Background.gameObject, PositionHelper.Center);

		this.Divider.transform.localPosition = new Vector3(0, 0, -0.01f);
		this.Divider.transform.parent = null; // Needed because of wrong aligning
		PositionHelper.AdjustSize(this.Divider, this.Background.gameObject, Vector3.one, new Axis[] { Axis.Y });
		PositionHelper.AdjustElement(this.Divider, PositionHelper.Center, this.Background.gameObject, PositionHelper.Right);
		this.Divider.transform.parent = this.transform;
		// Dividing local X by lossy X brings the divider's world X scale to about 1, ignoring
		// rotation: parent X 4 and local 2 give lossy 8, so the new local is 0.25.
		this.Divider.transform.localScale = this.Divider.transform.localScale.getWithX(this.Divider.transform.localScale.x / this.Divider.transform.lossyScale.x);

		this.ClaimedIcon.transform.localPosition = new Vector3(0, 0, -0.08f);
		// Applies the same cancellation on all three axes.
		this.ClaimedIcon.transform.localScale = this.ClaimedIcon.transform.localScale.DivideByVector(this.ClaimedIcon.transform.lossyScale);
		this.ClaimedIcon.SetActive(state == AwardState.Claimed);
	}

	/// <summary>
	/// Both planes get the same array instance, and UpdateColors must follow to apply it. None
	/// falls to the clear set.
	/// </summary>
	private void SetColor(AwardState state, bool special = false)
	{
		switch (state)
		{
			case AwardState.Claimed:
				this.ForegroundTop.Colors = this.ForegroundBottom.Colors = this.ClaimedColors;
				break;
			case AwardState.ToClaim:
				this.ForegroundTop.Colors = this.ForegroundBottom.Colors = this.ToClaimColors;
				break;
			default:
				this.ForegroundTop.Colors = this.ForegroundBottom.Colors = this.ClearColors;
				break;
		}
		this.Background.GetComponent<Renderer>().material.color = special ? Color.white : Color.clear;
		this.ForegroundTop.UpdateColors();
		this.ForegroundBottom.UpdateColors();
	}
}
