using UnityEngine;

/// <summary>
/// The cards put in the slots of the card fusion (AnimatedFusionMenu, the card album's submenu CardFusionMenu): the
/// hero that gets a skill and the mercenary whose skill it gets. They stay while the album shows its other parts.
/// </summary>
public class FusionMenu : MonoBehaviour
{
	/// <summary>The hero card in the fusion slot, or null.</summary>
	public CardData Hero;

	/// <summary>The mercenary card in the fusion slot, or null.</summary>
	public CardData Mercenary;

	/// <summary>Gives up the mercenary in the slot when the album no longer holds it (after a melt).</summary>
	public void ReleaseMercenary()
	{
		if (Mercenary != null && !UserInterface.CurrentUser.CardsAlbum.Contains(Mercenary))
		{
			Mercenary = null;
		}
	}
}
