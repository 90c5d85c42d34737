using UnityEngine;

/// <summary>
/// The bar beside a player's avatar.
/// </summary>
public class AvatarPartBar : MonoBehaviour
{
	/// <summary>The divider between the bar's currencies, which other bars (the special offer's timer) line up with.</summary>
	public tk2dSprite CurrencyDivider;

	/// <summary>What the bar shows: the player's nick or the player's currencies.</summary>
	public enum ContentType
	{
		Nick,
		VirtualGoods
	}
}
