/// <summary>
/// The player's standing towards the event that EventHelper shows: none is on or ended, the player has no entry in
/// the present one, is entered but not signed up or signed up, or the last event ended with its rewards waiting or
/// claimed.
/// </summary>
public enum TourmentEventState
{
	NotActive,
	NoParticipation,
	NotSignedIn,
	SignedIn,
	RewardsNotClaimed,
	RewardsClaimed
}
