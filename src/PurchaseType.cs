/// <summary>
/// What a purchase in the game's currencies (PurchaseFlow.Start) buys.
/// </summary>
public enum PurchaseType
{
	Forge,
	Defusion,
	FactionChange,
	GoldDoubler,
	Fusion,
	FusionSpeedup,
	Booster
}
