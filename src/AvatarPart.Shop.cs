using UnityEngine;

/// <summary>
/// The avatar bar in a shop page: the avatar it shows, and its main button, which takes the avatar's place when the
/// page offers something to buy (the faction shop's ensign button).
/// </summary>
public partial class AvatarPart
{
	public BigButton MainButton;
	public GameObject AvatarImage;
	public int AvatarID;
	public CardFraction Faction;

	/// <summary>Hides the avatar and shows the main button in its place.</summary>
	public void ChangeAvatarToButton(bool animate)
	{
		AvatarImage.SetActive(false);
		MainButton.gameObject.SetActive(true);
	}

	/// <summary>Shows the avatar again in place of the main button.</summary>
	public void ChangeButtonToAvatar()
	{
		MainButton.gameObject.SetActive(false);
		AvatarImage.SetActive(true);
	}
}
