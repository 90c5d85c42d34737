using UnityEngine;

/// <summary>
/// The card fusion screen of the card album (its submenu CardFusionMenu): a mercenary card is put in its slot to
/// be fused.
/// </summary>
public class FusionMenu : MonoBehaviour
{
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
