using System.Collections.Generic;

/// <summary>
/// Entry points for the FUF missions stored in the current balance: building a playable game from
/// one mission, listing the cards used across the missions, and auditing voiceovers. The voiceover
/// checks gather tutorial text ids from mission actions and match them to sound names of the form
/// id_fuf_. They report ids without sounds and sounds without ids, suggesting an id where a used
/// text has the same wording.
/// </summary>
public static class FUF
{
	/// <summary>
	/// Builds the game options for the mission at index number through CreateStandardFUFMission.
	/// </summary>
	public static GameOptions CreateFUFMission(int number)
	{
		return CreateStandardFUFMission(number);
	}
	
	
	/// <summary>
	/// Collects clones of every player and opponent card across the missions, then reduces them
	/// with CardAlbumHelper.GetUniqueCardList.
	/// </summary>
	public static List<CardData> GetCardListInFUF()
	{
		List<CardData> list = new List<CardData>();
		// The loop is bounded by FUFMissionCount, not by the length of FUF_Missions.
		for (int i = 0; i < BalanceInterface.GetCurrentBalance().FUFMissionCount; i++)
		{
			for (int j = 0; j < BalanceInterface.GetCurrentBalance().FUF_Missions[i].PlayerCards.Length; j++)
				list.Add(BalanceInterface.GetCurrentBalance().FUF_Missions[i].PlayerCards[j].Clone());
			
			for (int j = 0; j < BalanceInterface.GetCurrentBalance().FUF_Missions[i].OpponentCards.Length; j++)
				list.Add(BalanceInterface.GetCurrentBalance().FUF_Missions[i].OpponentCards[j].Clone());
		}
		
		list = CardAlbumHelper.GetUniqueCardList(list);
		
		return list;
	}
	
	/// <summary>
	/// Returns list of sheets and ids of voiceovers used in FUF missions.
	/// </summary>
	/// <param name="sheets">The list of sheets.</param>
	/// <param name="ids">The list of ids.</param>
	public static void GetVoiceoverTextsInFUF(out List<Sheet> sheets, out List<int> ids)
	{
		sheets = new List<Sheet>();
		ids = new List<int>();
		
		Balance balance = BalanceInterface.GetCurrentBalance();
		for (int m = 0; m < balance.FUFMissionCount; m++)
		{
			foreach (var action in balance.FUF_Missions[m].Actions.Values)
			{
				foreach (var taarr in action.Actions)
				{
					// Only Tutorial actions with no SPECIAL_ACTION and with both TEXT_SHEET and
					// TEXT_ID count. The two lists stay parallel, one entry per action, repeats
					// included.
					if (taarr.Type == GameActionType.Tutorial)
					{
						string specialAction = FUF_Parameters.GetParameter<string>(
							taarr.Parameters, "SPECIAL_ACTION", string.Empty);

						if (specialAction == string.Empty && taarr.Parameters.ContainsKey ("TEXT_SHEET") && taarr.Parameters.ContainsKey("TEXT_ID"))
						{
							// TEXT_SHEET is read as a boxed int, so it is unboxed to int before
							// the cast to Sheet.
							sheets.Add((Sheet)(int)taarr.Parameters ["TEXT_SHEET"]);
							ids.Add((int)taarr.Parameters ["TEXT_ID"]);
						}
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Returns list of sheets and ids of voiceovers used in FUF missions.
	/// </summary>
	/// <param name="sheets">The list of sheets.</param>
	/// <param name="ids">The list of ids.</param>
	/// <param name="missionNumber">Number of mission from which voiceovers should be generated.</param>
	public static void GetVoiceoverTextsInFUF(int missionNumber, out List<Sheet> sheets, out List<int> ids)
	{
		sheets = new List<Sheet>();
		ids = new List<int>();
		
		Balance balance = BalanceInterface.GetCurrentBalance();
			// Uses the same filter as the overload above, for one mission only; missionNumber must
			// be a valid index into FUF_Missions.
			foreach (var action in balance.FUF_Missions[missionNumber].Actions.Values)
			{
				foreach (var taarr in action.Actions)
				{
					if (taarr.Type == GameActionType.Tutorial)
					{
						string specialAction = FUF_Parameters.GetParameter<string>(
							taarr.Parameters, "SPECIAL_ACTION", string.Empty);

						if (specialAction == string.Empty && taarr.Parameters.ContainsKey ("TEXT_SHEET") && taarr.Parameters.ContainsKey("TEXT_ID"))
						{
							sheets.Add((Sheet)(int)taarr.Parameters ["TEXT_SHEET"]);
							ids.Add((int)taarr.Parameters ["TEXT_ID"]);
						}
					}
				}
			}
	}
	
	/// <summary>
	/// Checks if voiceovers are OK.
	/// </summary>
	/// <param name="soundsOK">List of ok sounds.</param>
	/// <param name="notMatchedSounds">List of not matched sounds.</param>
	/// <param name="suggestedID">List of suggested ids, correlated to notMatchedSounds list.</param>
	/// <param name="notMatchedSheets">List of sheets not matched.</param>
	/// <param name="notMatchedIDs">List of ids not matched.</param>
	/// <param name="log">Log with all unmatched sounds.</param>
	public static void CheckVoiceoversCorrectness(out List<string> soundsOK, out List<string> notMatchedSounds,
		out List<int> suggestedID, out List<Sheet> notMatchedSheets, out List<int> notMatchedIDs,
		out string log)
	{
		// sounds is the pool that shrinks as matches are found; allSounds keeps the full list so
		// repeated ids still find their sounds.
		List<string> sounds = AssetBundleSoundManager.Instance.GetAllSoundList();
		List<string> allSounds = new List<string>(sounds);
		List<int> ids;
		List<Sheet> sheets;
		
		GetVoiceoverTextsInFUF(out sheets, out ids);
		
		soundsOK = new List<string>();

		suggestedID = new List<int>();
		notMatchedSheets = new List<Sheet>();
		notMatchedIDs = new List<int>();
		for (int n = 0; n < ids.Count; n++)
		{
			// A sound belongs to text id 12 when its name starts with "12_fuf_".
			List<string> matchedSounds = allSounds.FindAll(s => s.StartsWith(ids[n] + "_fuf_"));
			for (int i = 0; i < matchedSounds.Count; i++)
			{
				// Matched sounds leave the pool; a repeated id still matches through allSounds
				// and each sound is added to soundsOK once.
				if (sounds.Remove(matchedSounds[i]))
					soundsOK.Add(matchedSounds[i]);
			}
			// An id with no sound at all is reported, together with its sheet, as not matched.
			if (matchedSounds.Count == 0)
			{
				notMatchedSheets.Add(sheets[n]);
				notMatchedIDs.Add(ids[n]);
			}
		}
		
		// Whatever stays in the pool and contains _fuf_ is a voiceover that no used text id
		// claimed; notMatchedSounds is this same list.
		sounds.RemoveAll(s => !s.Contains("_fuf_"));
		notMatchedSounds = sounds;
		int fufTextCount = LanguageManager.Instance.GetTextCount(Sheet.TalkingHeads);
		foreach (string sound in notMatchedSounds)
		{
			// The number before the first underscore is the text id the sound was recorded for; a
			// name without a numeric prefix makes int.Parse throw.
			int id = int.Parse(sound.Substring(0, sound.IndexOf('_')));
			string text = LanguageManager.Instance.Text[Sheet.TalkingHeads, id].Trim();
			int str = -1;
			// Suggests the first TalkingHeads index whose trimmed text equals this sound's text
			// and which is used in a mission, or -1 if none. For example, sound 40_fuf_a whose
			// line also sits at used id 12 gets 12.
			for (int i = 0; i < fufTextCount; i++)
			{
				if (text == LanguageManager.Instance.Text[Sheet.TalkingHeads, i].Trim() &&
					ids.Contains(i))
				{
					str = i;
					break;
				}
			}
			suggestedID.Add(str);
		}
		
		// Writes one log line per unmatched sound: the suggestion when one exists, otherwise the
		// sound's own text after padding.
		log = string.Empty;
		for (int i = 0; i < notMatchedSounds.Count; i++)
		{
			int id = int.Parse(notMatchedSounds[i].Substring(0, notMatchedSounds[i].IndexOf('_')));
			log += notMatchedSounds[i];
			if (suggestedID[i] != -1)
				log += " (suggested " + suggestedID[i] + ")";
			else
				log += "                    (" + LanguageManager.Instance.Text[Sheet.TalkingHeads, id] + ")";
			log += "\n";
		}
	}
	
	
	
	/// <summary>
	/// Assembles a local game. Player 0 is the device player with the GUI and player 1 is the AI,
	/// both with campaign card values. It then takes the mission's cards, HP, shuffle flags, order,
	/// opponent identity and trigger actions.
	/// </summary>
	private static GameOptions CreateStandardFUFMission(int missionNumber)
	{
		FUF_Data fufMission = BalanceInterface.GetCurrentBalance().FUF_Missions[missionNumber];
		GameOptions options = new GameOptions();
		options.Components.Add(new GameDebug());
		options.Players[0] = new LocalPlayer();
		options.Players[1] = new LocalPlayer();
		options.CardValueCalculation[0] = CardValueCalculationMode.ReplaceWithCampaignValue;
		options.CardValueCalculation[1] = CardValueCalculationMode.ReplaceWithCampaignValue;
		options.Interfaces[0] = new GuiPlayerInterface();
		options.Interfaces[1] = new AIInterface();
		
		// When the opponent may not use skills, the AI's choice filter drops every
		// skill-activation choice.
		if (!fufMission.AllowOpponentUsingSkills)
		{
			(options.Interfaces[1] as PlayerInterface).SetChoiceFilter(delegate(GameManager game, PlayerChoiceInfo info) {
				return info.Subtype != ChoiceSubtype.SkillActivation;
			});
		}
		
		options.Cards[0] = fufMission.PlayerCards;
		options.Cards[1] = fufMission.OpponentCards;
		options.Users[0] = UserInterface.CurrentUser;
		options.Users[1] = new User();
		// The opponent's nick is the TalkingHeads text at OpponentNameID.
		options.Users[1].Nick = LanguageManager.Instance.Text[Sheet.TalkingHeads, fufMission.OpponentNameID];
		options.Users[1].AvatarID = fufMission.OpponentAvatarID;
		options.Users[1].Experience = fufMission.OpponentExp;
		options.HP[0] = fufMission.PlayerHP;
		options.HP[1] = fufMission.OpponentHP;
		options.ShuffleCards[0] = fufMission.ShuffleCards[0];
		options.ShuffleCards[1] = fufMission.ShuffleCards[1];
		options.Logic = new GameLogic();
		options.Randomizer = new StandardLogicRandomizer();
		options.Processor = new MessageProcessor();
		options.ProcessorInterface = new GuiMessageProcessorInterface();
		options.DevicePlayer = 0;
		options.Order = fufMission.Order;
		
		options.CurrentGameType = GameType.FUF;
		options.FUFMissionNumber = missionNumber;
		
		foreach (var key in fufMission.Actions.Keys)
		{
			options.AddAction(key, fufMission.Actions[key]);
		}
		options.CreateGraphic = true;
		
		// A preset initial state is used only when the mission asks for one.
		if (BalanceInterface.GetCurrentBalance().FUF_Missions[missionNumber].SetInitialState)
		{
			options.InitialState = new FUF_InitialState(fufMission);
		}
		// Runs after every mission action has been added through AddAction.
		options.InitializeTriggersAndActions();
		options.Components.Add(new SwrveWrapper());
		// Passes the mission's ToDisable flags, which hide GUI parts at game start.
		options.Components.Add(new FUF_GameComponent(fufMission.ToDisable));
		options.Components.Add(new FUF_SinglePlayer());
		options.Components.Add(new AutoClaimGameOver());
		options.Components.Add(new MinizoomEventGenerator());
		return options;
	}
}
