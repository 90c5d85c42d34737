/// <summary>
/// The currencies that the player pays with inside the game: gold, diamonds (User.Shards) and bars.
/// </summary>
public enum PurchaseCurrency
{
	Gold,
	Diamonds,
	Bars
}
