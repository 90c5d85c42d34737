/// <summary>
/// Which cycle ended: the quest cycle, the rewards cycle, or both at once.
/// </summary>
public enum DailyQuestCycleEvent
{
	QuestCycleEnd,
	RewardsCycleEnd,
	QuestAndRewardsCycleEnd
}
