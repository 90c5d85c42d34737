using System.Collections.Generic;
using System.IO;
using MiniJSON;
using UnityEngine;

/// <summary>
/// Reads the game's configuration. The configuration files live in persistent data under these names.
/// </summary>
public static class MainParser
{
	public const string ConfigurationFileName = "configuration.json";
	public const string ConfigurationEncryptedFileName = "configuration.enc";
	public const string ConfigurationMD5FileName = "configuration.md5";

	private const string BalanceKey = "balance";
	private const string MenuLevelsKey = "menuLevels";
	private const string SkillsKey = "skills";
	private const string CardsKey = "cards";
	private const string CardsListsKey = "cardsLists";
	private const string MissionsKey = "missions";
	private const string ChaptersKey = "chapters";

	/// <summary>
	/// Reads the configuration in persistent data, or the one that ships in Resources when there is none, and hands
	/// its parts to their parsers: the balance and the skills first, as the cards' values and skills come from them.
	/// A configuration without a part other than the missions leaves that part as it was.
	/// </summary>
	public static void Parse()
	{
		string path = Path.Combine(Application.persistentDataPath, ConfigurationFileName);
		string json = File.Exists(path)
			? File.ReadAllText(path)
			: Resources.Load<TextAsset>(Path.GetFileNameWithoutExtension(ConfigurationFileName)).text;

		var configuration = (Dictionary<string, object>)Json.Deserialize(json);
		if (configuration.ContainsKey(BalanceKey))
		{
			BalanceInterface.Load((Dictionary<string, object>)configuration[BalanceKey]);
		}
		if (configuration.ContainsKey(MenuLevelsKey))
		{
			CardMenuHelper.LoadLevelsRequired((Dictionary<string, object>)configuration[MenuLevelsKey]);
		}
		if (configuration.ContainsKey(SkillsKey))
		{
			new SkillsParser().Parse((List<object>)configuration[SkillsKey]);
		}
		if (configuration.ContainsKey(CardsKey))
		{
			new CardsParser().Parse((List<object>)configuration[CardsKey]);
		}
		if (configuration.ContainsKey(CardsListsKey))
		{
			CardsListsInterface.Load((List<object>)configuration[CardsListsKey]);
		}
		new MissionsParser().Parse((List<object>)configuration[MissionsKey]);
		if (configuration.ContainsKey(ChaptersKey))
		{
			CampaignInterface.Load((List<object>)configuration[ChaptersKey]);
		}		if (configuration.ContainsKey("fufMissions"))
		{
			new FUFMissionsParser().Parse((List<object>)configuration["fufMissions"]);
		}
		if (configuration.ContainsKey("avatars"))
		{
			AvatarInterface.Load((List<object>)configuration["avatars"]);
		}
		if (configuration.ContainsKey(AwardsKey))
		{
			AwardsInterface.Load((List<object>)configuration[AwardsKey]);
		}
		if (configuration.ContainsKey(QuestsKey))
		{
			QuestsConfiguration = (Dictionary<string, object>)configuration[QuestsKey];
		}
		if (configuration.ContainsKey(DailyQuestsKey))
		{
			DailyQuestsConfiguration = (Dictionary<string, object>)configuration[DailyQuestsKey];
		}
		if (configuration.ContainsKey(DailyTaskCyclesKey))
		{
			new DailyQuestsParser().ParseDailyQuestRewards((List<object>)configuration[DailyTaskCyclesKey]);
		}
		if (configuration.ContainsKey(EventsKey))
		{
			EventInterface.Load((List<object>)configuration[EventsKey]);
		}
		if (configuration.ContainsKey(SpecialOffersKey))
		{
			new SpecialOfferConfigurationParser().Parse((List<object>)configuration[SpecialOffersKey]);
		}
		if (configuration.ContainsKey(StarterOfferKey))
		{
			new StarterOfferConfigurationParser().Parse((Dictionary<string, object>)configuration[StarterOfferKey]);
		}
		if (configuration.ContainsKey(CurrencyShopKey))
		{
			CurrencyShopInterface.Load((List<object>)configuration[CurrencyShopKey]);
		}
		if (configuration.ContainsKey(KinesisKey))
		{
			KinesisParser.Parse((Dictionary<string, object>)configuration[KinesisKey]);
		}
	}

	private const string AwardsKey = "awards";
	private const string QuestsKey = "quests";

	/// <summary>
	/// The configuration's quests by group number, as QuestsParser reads them; they are the player's own
	/// (QuestInterface keeps them per user), so each profile read parses them anew (QuestsPlayerInfoParser).
	/// </summary>
	public static Dictionary<string, object> QuestsConfiguration = new Dictionary<string, object>();

	private const string DailyQuestsKey = "dailyQuests";
	private const string EventsKey = "events";
	private const string DailyTaskCyclesKey = DailyQuestsParser.JsonKeyCyclesDictionary;

	/// <summary>The configuration's daily quests by DailyQuestType number, read for each profile as the quests are.</summary>
	public static Dictionary<string, object> DailyQuestsConfiguration = new Dictionary<string, object>();

	private const string SpecialOffersKey = "specialOffers";
	private const string StarterOfferKey = "starterOffer";
	private const string CurrencyShopKey = "currencyShop";
	/// <summary>The Kinesis streams' names and switches, as KinesisParser reads them (the keys stay as they are).</summary>
	private const string KinesisKey = "kinesis";
}
