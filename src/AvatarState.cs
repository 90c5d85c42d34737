/// <summary>
/// Five avatar states, with Owned as the enum's default zero value.
/// </summary>
public enum AvatarState
{
	Owned,
	Locked,
	Equipped,
	Unlocked,
	Blocked
}
