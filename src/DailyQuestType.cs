/// <summary>
/// Three daily quest difficulties, from Easy at zero to Hard at two.
/// </summary>
public enum DailyQuestType
{
	Easy,
	Normal,
	Hard
}
