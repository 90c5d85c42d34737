/// <summary>
/// A moment of a match that a tutorial mission's actions wait for (FUF_Data.Actions); what it matches comes with the
/// matches issue.
/// </summary>
public class GameTrigger
{
}
