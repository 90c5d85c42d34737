using UnityEngine;

/// <summary>
/// The avatar bar of a player: avatar, level and the bar beside it.
/// </summary>
public partial class AvatarPart : MonoBehaviour
{
	/// <summary>
	/// The avatar bar of the current user in the menus; null while the menus have none.
	/// </summary>
	public static AvatarPart MainAvatar;

	/// <summary>
	/// Badge shown on the bar while the gold doubler is running, timed or permanent.
	/// </summary>
	public GameObject GoldDoublerIcon;

	/// <summary>
	/// Shows the current user's gold doubler state on the bar.
	/// </summary>
	public void SetGoldDoublerStatus()
	{
		GoldDoublerIcon.SetActive(GoldDoublerItem.GoldDoublerActive);
	}
}
