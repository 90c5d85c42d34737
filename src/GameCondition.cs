/// <summary>
/// A condition that a GameActionData checks before its actions run; what it checks comes with the matches issue.
/// </summary>
public class GameCondition
{
	/// <summary>A copy that the copy of a GameActionData holds.</summary>
	public virtual GameCondition Clone()
	{
		return (GameCondition)MemberwiseClone();
	}
}
