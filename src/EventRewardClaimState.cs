/// <summary>
/// Reward claim progress in numeric order: not reached, reached, then claimable.
/// </summary>
public enum EventRewardClaimState
{
	NotReached,
	Reached,
	CanBeClaimed
}
