/// <summary>
/// An experience boost for a streak of won matches, one entry of Balance's ranked and casual streak boost lists.
/// </summary>
public class StreakExpBoost
{
}
