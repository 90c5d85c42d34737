/// <summary>
/// A row of a list of players (UserList). Once created it builds its parts (LateAwake) and sizes its texts
/// (SetTextSize); a subclass fills it in DoInitialize and places its parts in EmplaceElementParts.
/// </summary>
public class UserElement : DynamicTableElement
{
	/// <summary>Whether the row is the player's own, drawn larger.</summary>
	public bool IsPlayerElement;

	public void Awake()
	{
		LateAwake();
		SetTextSize();
	}

	/// <summary>Builds the row's parts that its prefab does not hold.</summary>
	public virtual void LateAwake()
	{
	}

	public virtual void SetTextSize()
	{
	}

	public virtual void EmplaceElementParts()
	{
	}
}
