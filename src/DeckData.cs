using System.Collections.Generic;

/// <summary>
/// One of the player's decks: its name and its cards.
/// </summary>
public class DeckData
{
	public string Name;
	public List<CardData> Cards = new List<CardData>();
}
