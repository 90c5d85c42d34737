using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The card album's filters: the element buttons that narrow the gallery to one element, and the owned/matching
/// buttons. A part says which buttons it shows.
/// </summary>
public class CardAlbumFilters : MonoBehaviour
{
	/// <summary>The element the gallery is narrowed to, or null for all.</summary>
	public CardElement? Element;

	/// <summary>Which buttons show: the element buttons, the owned/matching buttons.</summary>
	public bool ShowElementButtons = true;
	public bool ShowOwnedButtons = true;
	public bool ButtonsVisible = true;

	public void SetShowButtons(bool showElementButtons, bool showOwnedButtons)
	{
		ShowElementButtons = showElementButtons;
		ShowOwnedButtons = showOwnedButtons;
	}

	public void HideOwnedAndMatchingButtons(bool hide)
	{
		ShowOwnedButtons = !hide;
	}

	public void AnimateButtonsVisibility(bool visible, float time)
	{
		ButtonsVisible = visible;
	}

	/// <summary>The player's cards (all copies of the album when ownedOnly) that the filters let through.</summary>
	public List<CardData> GetFilteredCards(bool ownedOnly)
	{
		List<CardData> cards = ownedOnly ? UserInterface.CurrentUser.CardsAlbum : new List<CardData>(CardsInterface.GetAllCards().Values);
		return Element == null ? new List<CardData>(cards) : CardAlbumHelper.GetCardsByElement(Element.Value, cards);
	}
}
