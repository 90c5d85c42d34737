using UnityEngine;

/// <summary>
/// The avatar bar in a shop page: the avatar it shows.
/// </summary>
public partial class AvatarPart
{
	public GameObject AvatarImage;
	public int AvatarID;
	public CardFraction Faction;
}
