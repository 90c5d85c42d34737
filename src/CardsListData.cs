using System.Collections.Generic;

/// <summary>
/// One card list of the configuration: the cards that a card pick award lets the player choose or draws from.
/// </summary>
public class CardsListData
{
	/// <summary>The ids of the cards (CardsInterface's ids), in the configuration's order.</summary>
	public List<int> cardsIds = new List<int>();
}
