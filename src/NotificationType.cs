/// <summary>
/// What a notice is about; NotificationManager names the scheduled task of a timed notice after it.
/// </summary>
public enum NotificationType
{
	Generic,
	Quest,
	Vassal,
	Mine,
	Fusion,
	GoldDoubler,
	DailyQuestCycleEnd,
	DailyQuestRewardCycleEnd
}
