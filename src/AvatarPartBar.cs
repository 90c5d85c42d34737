using UnityEngine;

/// <summary>
/// The bar beside a player's avatar, with the divider between the currencies it shows.
/// </summary>
public class AvatarPartBar : MonoBehaviour
{
	/// <summary>What the bar shows: the player's nick or the player's currencies.</summary>
	public enum ContentType
	{
		Nick,
		VirtualGoods
	}

	public GameObject CurrencyDivider;
}
