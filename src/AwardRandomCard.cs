/*
 * One entry of a random-card award: the chance in percent of drawing a card of Rarity, with a drop
 * and a minimum for that chance, as gold awards keep an amount, a drop and a minimum. Award stores
 * the four values in this order in its parameters.
 */
public class AwardRandomCard
{
	public int Probability;
	public int ProbabilityDrop;
	public int ProbabilityMin;
	/// <summary>A CardRarity value.</summary>
	public int Rarity;

	/// <summary>
	/// A random entry for the debug awards: a chance of 10 to 100, a drop and a minimum of 0 to 10,
	/// and any of the four rarities.
	/// </summary>
	public static AwardRandomCard CreateTestRandomCard()
	{
		AwardRandomCard card = new AwardRandomCard();
		card.Probability = UnityEngine.Random.Range(10, 101);
		card.ProbabilityDrop = UnityEngine.Random.Range(0, 11);
		card.ProbabilityMin = UnityEngine.Random.Range(0, 11);
		card.Rarity = UnityEngine.Random.Range(0, 4);
		return card;
	}
}
