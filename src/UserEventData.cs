/// <summary>
/// The player's entry in one event (User.EventsData): whether the player signed up, and whether the rewards of the
/// ended event were claimed.
/// </summary>
public class UserEventData
{
	public bool IsParticipate;
	public bool RewardsClaimed;
}
