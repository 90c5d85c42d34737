/// <summary>
/// Names tracked play values, the databases that hold timestamps, and countable user actions.
/// </summary>
public enum TempDataParameter
{
	CityTurns,
	OnlineMinutes,
	PlayedDaysInARow,
	LastDayPlayed,
}

public enum TimestampDatabase
{
	PlayerInfo,
	PlayerPrefs,
}

public enum UserAction
{
	EnterQuest,
	WatchDiamondMovie,
	InviteFriend,
	OpenRulebook,
	PurchaseInApp,
}
