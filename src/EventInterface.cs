using System.Collections.Generic;

/// <summary>
/// The game's events, and the news of one starting or ending (OnAction, with the event's id).
/// </summary>
public static class EventInterface
{
	public enum EventManageAction
	{
		EventStarted,
		EventEnded
	}

	public static event ActionDelegate<EventManageAction, int> OnAction;

	private static readonly List<EventData> events = new List<EventData>();

	/// <summary>A new list of the events with this status, in the order they were listed.</summary>
	public static List<EventData> GetEvents(EventStatus status)
	{
		return events.FindAll(e => e.Status == status);
	}

	/// <summary>The event with this id, or null.</summary>
	public static EventData GetEventByID(int id)
	{
		return events.Find(e => e.ID == id);
	}

	/// <summary>
	/// Reads the configuration's "events", tournament events each: "eventId", "titleId", "descriptionId", "start" and
	/// "end" (milliseconds since 1970, UTC), "baseValue", "isSpecial", "useBonusForRanking",
	/// "useBonusForParticipation", "participationRewards" and "championRewards" (tier to award ids), and "bonus" (the
	/// bonus list: "id", "type", "condition", "bonus" and what the type matches: "cardType", "element", "faction",
	/// "value" or "skills" with "mainSkill"; enum values by name). An event's
	/// status is where the synchronized time stands against its start and end, and the scheduler moves it on at the
	/// start and the end, telling OnAction (whose notices EventHelper.Init gives). The list read replaces the one before.
	/// </summary>
	public static void Load(List<object> entries)
	{
		EventHelper.Init();
		events.Clear();
		System.DateTime now = SmartfoxScheduler.Instance.GetSynchronizedTime();
		foreach (Dictionary<string, object> entry in entries)
		{
			TourmentEventData data = new TourmentEventData();
			data.ID = ReadInt(entry, "eventId");
			data.TitleTextID = ReadInt(entry, "titleId");
			data.DescriptionTextID = ReadInt(entry, "descriptionId");
			System.DateTime start = Epoch.AddMilliseconds(ReadLong(entry, "start"));
			data.EndTime = Epoch.AddMilliseconds(ReadLong(entry, "end"));
			data.Status = now < start ? EventStatus.Future : (now < data.EndTime ? EventStatus.Present : EventStatus.Past);
			data.BaseValue = ReadInt(entry, "baseValue");
			data.IsSpecial = ReadInt(entry, "isSpecial") == 1;
			data.UseBonusForRanking = ReadInt(entry, "useBonusForRanking") == 1;
			data.UseBonusForParticipation = ReadInt(entry, "useBonusForParticipation") == 1;
			data.ParticipationRewards = ReadRewards(entry, "participationRewards");
			data.ChampionRewards = ReadRewards(entry, "championRewards");
			data.Bonus = entry.ContainsKey("bonus") ? ((List<object>)entry["bonus"]).ConvertAll(bonus => ReadBonus((Dictionary<string, object>)bonus)) : new List<TourmentEventBonus>();
			events.Add(data);
			ScheduleStatus(data, start, EventStatus.Present, EventManageAction.EventStarted);
			ScheduleStatus(data, data.EndTime, EventStatus.Past, EventManageAction.EventEnded);
		}
	}

	/// <summary>At time, an event that has not reached that status (nor ended) takes it and OnAction is told.</summary>
	private static void ScheduleStatus(EventData data, System.DateTime time, EventStatus status, EventManageAction action)
	{
		if (data.Status == status || data.Status == EventStatus.Past)
		{
			return;
		}
		SmartfoxScheduler.Instance.AddTask("event_" + action + "_" + data.ID, time, delegate()
		{
			data.Status = status;
			if (OnAction != null)
			{
				OnAction(action, data.ID);
			}
		});
	}

	private static readonly System.DateTime Epoch = new System.DateTime(1970, 1, 1, 0, 0, 0, System.DateTimeKind.Utc);

	private static long ReadLong(Dictionary<string, object> entry, string key)
	{
		return entry.ContainsKey(key) ? long.Parse(entry[key].ToString()) : 0L;
	}

	private static int ReadInt(Dictionary<string, object> entry, string key)
	{
		return (int)ReadLong(entry, key);
	}

	private static TourmentEventBonus ReadBonus(Dictionary<string, object> entry)
	{
		TourmentEventBonus bonus = new TourmentEventBonus();
		bonus.ID = ReadInt(entry, "id");
		bonus.Type = ReadEnum<TourmentEventBounusType>(entry, "type");
		bonus.Condition = ReadEnum<TourmentEventBonusCondition>(entry, "condition");
		bonus.Bonus = ReadInt(entry, "bonus");
		bonus.BonusCardType = ReadEnum<CardType>(entry, "cardType");
		bonus.Element = ReadEnum<CardElement>(entry, "element");
		bonus.Faction = ReadEnum<CardFraction>(entry, "faction");
		bonus.Value = ReadInt(entry, "value");
		bonus.MainSkill = ReadInt(entry, "mainSkill");
		if (entry.ContainsKey("skills"))
		{
			bonus.AllSkills = ((List<object>)entry["skills"]).ConvertAll(id => int.Parse(id.ToString()));
		}
		return bonus;
	}

	private static T ReadEnum<T>(Dictionary<string, object> entry, string key) where T : struct
	{
		return entry.ContainsKey(key) ? (T)System.Enum.Parse(typeof(T), entry[key].ToString()) : default(T);
	}

	private static Dictionary<int, List<int>> ReadRewards(Dictionary<string, object> entry, string key)
	{
		Dictionary<int, List<int>> rewards = new Dictionary<int, List<int>>();
		if (entry.ContainsKey(key))
		{
			foreach (KeyValuePair<string, object> tier in (Dictionary<string, object>)entry[key])
			{
				rewards[int.Parse(tier.Key)] = ((List<object>)tier.Value).ConvertAll(id => int.Parse(id.ToString()));
			}
		}
		return rewards;
	}
}
