using UnityEngine;

/// <summary>
/// A sheet of paper between two scroll rolls, the background of the tavern's pages. Others are laid out
/// against the rolls.
/// </summary>
public class PaperScrollBackground : MonoBehaviour
{
	public GameObject TopScroll;
	public GameObject BottomScroll;

	/// <summary>The width of the paper in world units: the width of its rolls.</summary>
	public float ScrollBackgroundWidth
	{
		get { return PositionHelper.GetSize(TopScroll).x; }
	}
}
