using UnityEngine;

/// <summary>
/// The avatar bar in a shop page: the avatar it shows.
/// </summary>
public partial class AvatarPart
{
	public GameObject AvatarImage;
	public int AvatarID;
	public CardFraction Faction;
	/// <summary>The running special offer's countdown beside the avatar, or null.</summary>
	public SpecialOfferTimer specialTimer;
}
