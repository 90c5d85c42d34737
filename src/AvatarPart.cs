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

	// Area E (card album): the bar's place and forms in the menus.
	/// <summary>Where a menu puts the bar.</summary>
	public enum Mode
	{
		MenuBottom
	}

	/// <summary>The bar's button form (the album's parts show their action on it).</summary>
	public BigButton MainButton;

	/// <summary>Whose bar this is: the player shown and what the bar beside the avatar holds.</summary>
	public User User;
	public AvatarPartBar.ContentType[] Contents;

	/// <summary>The point of the menu camera's view where the bar sits in MenuBottom mode: bottom centre.</summary>
	public static Vector3 PositionInMenuBottom
	{
		get { return PositionHelper.GetPosition(MainMenuManager.Instance.MenuCamera.gameObject, PositionHelper.GetSizeFromCamera, PositionHelper.GetCenterFromPosition, PositionHelper.Bottom); }
	}

	/// <summary>Creates a bar, with a button form when withButton, showing the contents beside the avatar.</summary>
	public static AvatarPart CreateAvatarPart(bool withButton, bool withBar, float scale, bool withLevel, params AvatarPartBar.ContentType[] contents)
	{
		AvatarPart avatar = new GameObject("AvatarPart").AddComponent<AvatarPart>();
		avatar.transform.localScale = scale * Vector3.one;
		avatar.Contents = contents;
		if (withButton)
		{
			avatar.MainButton = BigButton.Create();
			avatar.MainButton.transform.parent = avatar.transform;
		}
		return avatar;
	}

	/// <summary>Shows the current user on the bar.</summary>
	public void SetCurrentUser()
	{
		User = UserInterface.CurrentUser;
	}

	/// <summary>Places the bar in the menu camera's view as the mode says.</summary>
	public void FitToResolution(Mode mode)
	{
		transform.position = PositionInMenuBottom.getWithZ(transform.position.z);
		if (MainButton != null)
		{
			// The button form stands on the view's bottom edge, not across it.
			Bounds bounds = PositionHelper.GetCompoundBounds(MainButton.gameObject, true);
			transform.position += (PositionInMenuBottom.y - bounds.min.y) * Vector3.up;
		}
	}

	/// <summary>The bar takes the events of its own button; the avatar's menu hands it every event.</summary>
	public void ProcessEvent(MenuElement element, MenuEvent evt)
	{
	}

	/// <summary>Turns the avatar into its button form (the menu's main action).</summary>
	public void ChangeAvatarToButton(bool animate)
	{
		if (MainButton != null)
		{
			MainButton.gameObject.SetActive(true);
		}
	}

	/// <summary>Turns the button form back into the avatar.</summary>
	public void ChangeButtonToAvatar()
	{
		if (MainButton != null)
		{
			MainButton.gameObject.SetActive(false);
		}
	}

	/// <summary>Whether the bar's buttons take touches.</summary>
	public bool ButtonsEnabled = true;
}
