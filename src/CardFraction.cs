/// <summary>
/// Three fractions plus None, which comes first and so is the default zero value.
/// </summary>
public enum CardFraction
{
	None,
	Enchanters,
	Rogues,
	Warriors
}
