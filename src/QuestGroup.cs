/// <summary>
/// The group a quest belongs to; the configuration keys its quest lists by these numbers.
/// </summary>
public enum QuestGroup
{
	FirstUserFlow,
	General,
	Killer,
	Explorer,
	Achiever,
	Socializer,
	Special,
	Secret,
	DailyQuestEasy,
	DailyQuestNormal,
	DailyQuestHard
}
