/// <summary>A row of a list of players (UserList): the player it shows.</summary>
public class UserElementData : DynamicTableElementData
{
	public User Data;
}
