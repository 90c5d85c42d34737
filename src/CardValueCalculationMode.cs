/// <summary>
/// Three ways to treat a card value: keep it, recalculate it with the standard algorithm, or
/// replace it with the campaign value.
/// </summary>
public enum CardValueCalculationMode
{
	DontRecalculate,
	RecalculateWithStandardAlgorithm,
	ReplaceWithCampaignValue
}
