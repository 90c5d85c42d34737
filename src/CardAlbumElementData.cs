/// <summary>
/// A cell of the card album's gallery: a kind of card, how many of it the player has free and in all, and how it
/// shows.
/// </summary>
public class CardAlbumElementData : DynamicTableElementData
{
	/// <summary>Whether the player owns the card (shown in full) or not.</summary>
	public enum CardVisibilityStatus
	{
		Own,
		NotOwn
	}

	public CardData Data;

	/// <summary>The copies that the cell offers, and the copies the player has in all.</summary>
	public int Count;
	public int FullCount;

	/// <summary>The card's size, as a share of a normal card.</summary>
	public float Scale = 1f;

	public CardVisibilityStatus Status;
}
