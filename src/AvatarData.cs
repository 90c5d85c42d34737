/// <summary>
/// One avatar a player can show: its id (the name of its images for AvatarManager), the faction it belongs to
/// (None for the factionless ones), and whether it is the faction's default avatar, given rather than sold in the
/// shop.
/// </summary>
public class AvatarData
{
	public int Id;
	public CardFraction Faction;
	public bool IsDefault;
}
