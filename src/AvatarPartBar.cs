/// <summary>
/// The bar beside a player's avatar.
/// </summary>
public class AvatarPartBar
{
	/// <summary>What the bar shows: the player's nick or the player's currencies.</summary>
	public enum ContentType
	{
		Nick,
		VirtualGoods
	}
}
