using PlayerInfoParser;
using Sfs2X.Entities.Data;
using UnityEngine;

/// <summary>
/// Loads the player's profile from the server after the login and stores it there after each change. The profile
/// is one SFSObject: its version, then each sub-parser's fields. The server keeps it as the client last stored it,
/// empty for a new account, whose player gets each part's defaults.
/// </summary>
public static class PlayerInfoSynchronizer
{
	/// <summary>The version that Synchronize writes; sub-parsers read older profiles by it.</summary>
	private const int PLAYER_INFO_VERSION = 1;
	private const string VERSION_KEY = "version";

	/// <summary>
	/// The parts of the profile, in the order they are read: the user's own fields first, since the cards are
	/// valued for the faction.
	/// </summary>
	private static readonly SubParser[] parsers = new SubParser[]
	{
		new UserParser(),
		new CardsAlbumParser(),
		new ForgeParser(),
		new CampaignProgressParser(),
		new AvatarPlayerInfoParser(),
		new QuestsPlayerInfoParser(),
		new GoldCapParser(),
		new DailyQuestPlayerInfoParser(),
		new SpecialOfferParser(),
		new StarterOfferParser(),
	};

	/// <summary>
	/// Asks the server for the logged-in player's profile, reads it into a new UserInterface.CurrentUser and calls
	/// onFinish. When the server refuses, the error is logged and onFinish is not called.
	/// </summary>
	public static void RetrievePlayerInfoFromSmartfoxSDK(ActionDelegate onFinish)
	{
		SFSAPIRequests.GetPlayerInfo(delegate(RequestType type, SFSAPIResponses.SFSAPIResponseErrorCode errorCode, SFSObject parameters)
		{
			if (errorCode != SFSAPIResponses.SFSAPIResponseErrorCode.SUCCESSFUL)
			{
				Debug.LogError("PlayerInfoSynchronizer: the player's profile could not be loaded (" + errorCode + ")");
				return;
			}
			// The user is current before its profile is read: some parts read UserInterface.CurrentUser.
			UserInterface.CurrentUser = new User();
			UserInterface.CurrentUser.UUID = parameters.GetUtfString("uuid");
			UserInterface.CurrentUser.Nick = parameters.GetUtfString("nick");
			ParsePlayerInfo((SFSObject)parameters.GetSFSObject("pi"), ref UserInterface.CurrentUser);
			// The player's rating and league are the ones the server gives; its players among the server's are that
			// league's ranking (RankingData.ParseLeagueData).
			if (parameters.ContainsKey("league"))
			{
				RankingData ranking = RankingInterface.RankingData;
				int mmr = parameters.GetInt("mmr");
				// A rating that moved since the profile was stored (a ranked result reported after the game quit) is stored.
				if (UserInterface.CurrentUser.MMRPoints != mmr)
				{
					UserInterface.CurrentUser.MMRPoints = mmr;
					Synchronize((ActionDelegate)null);
				}
				int league = ranking.GetLeagueByMMR(mmr);
				if (league >= 0)
				{
					ranking.League = league + 1;
					ranking.Division = ranking.GetDivisionByMMR(mmr) + 1;
					ranking.ParseLeagueData(league, System.Array.FindAll(parameters.GetUtfStringArray("league"), entry => ranking.GetLeagueByMMR(int.Parse(entry.Split(';')[1])) == league));
				}
			}
			if (onFinish != null)
			{
				onFinish();
			}
		});
	}

	public static void Synchronize(ActionDelegate onFinish)
	{
		Synchronize(onFinish, null);
	}

	/// <summary>Stores the profile and calls onResult with the server's code, whether it succeeded or not.</summary>
	public static void Synchronize(ActionDelegate<SFSAPIResponses.SFSAPIResponseErrorCode> onResult)
	{
		SFSAPIRequests.SynchronizePlayerInfo(PackPlayerInfo(UserInterface.CurrentUser), delegate(RequestType type, SFSAPIResponses.SFSAPIResponseErrorCode errorCode, SFSObject parameters)
		{
			if (onResult != null)
			{
				onResult(errorCode);
			}
		});
	}

	/// <summary>Stores UserInterface.CurrentUser's profile; onFinish follows a success, onError a refusal.</summary>
	public static void Synchronize(ActionDelegate onFinish, ActionDelegate<SFSAPIResponses.SFSAPIResponseErrorCode> onError)
	{
		Synchronize(delegate(SFSAPIResponses.SFSAPIResponseErrorCode errorCode)
		{
			if (errorCode == SFSAPIResponses.SFSAPIResponseErrorCode.SUCCESSFUL)
			{
				if (onFinish != null)
				{
					onFinish();
				}
			}
			else if (onError != null)
			{
				onError(errorCode);
			}
		});
	}

	/// <summary>
	/// Runs beforeSynch, which changes the profile, then stores it (unless synchronize is false) and calls onFinish.
	/// </summary>
	public static void CallWithPlayerInfoSynch(ActionDelegate beforeSynch, ActionDelegate onFinish = null, bool synchronize = true)
	{
		if (beforeSynch != null)
		{
			beforeSynch();
		}
		if (synchronize)
		{
			Synchronize(onFinish);
		}
		else if (onFinish != null)
		{
			onFinish();
		}
	}

	private static SFSObject PackPlayerInfo(User user)
	{
		SFSObject playerInfo = new SFSObject();
		playerInfo.PutInt(VERSION_KEY, PLAYER_INFO_VERSION);
		foreach (SubParser parser in parsers)
		{
			parser.Pack(user, ref playerInfo);
		}
		return playerInfo;
	}

	/// <summary>A profile without a version is a new account's, which gets the defaults.</summary>
	private static void ParsePlayerInfo(SFSObject playerInfo, ref User user)
	{
		foreach (SubParser parser in parsers)
		{
			parser.Clear(ref user);
		}
		if (playerInfo.ContainsKey(VERSION_KEY))
		{
			int version = playerInfo.GetInt(VERSION_KEY);
			foreach (SubParser parser in parsers)
			{
				parser.Parse(playerInfo, ref user, version);
			}
		}
		else
		{
			foreach (SubParser parser in parsers)
			{
				parser.LoadDefault(ref user);
			}
		}
		foreach (SubParser parser in parsers)
		{
			parser.AfterParsePlayerInfo(user, true);
		}
	}

	/// <summary>
	/// The user's own fields that no other part stores: currencies, experience, faction and avatar, the first user
	/// flow, fusion, the gold doubler, vassals and ranking flags. The server gives the UUID and the nick.
	/// </summary>
	private class UserParser : SubParser
	{
		private const string USER = "u";

		public override void LoadDefault(ref User user)
		{
			user.Gold = BalanceInterface.GetCurrentBalance().InitialGoldAmount;
			user.Shards = BalanceInterface.GetCurrentBalance().InitialDiamondAmount;
			user.Level = 1;
		}

		public override void Pack(User user, ref SFSObject playerInfo)
		{
			playerInfo.PutInt(Signature(USER, "g"), user.Gold);
			playerInfo.PutInt(Signature(USER, "s"), user.Shards);
			playerInfo.PutLong(Signature(USER, "x"), user.Experience);
			playerInfo.PutInt(Signature(USER, "l"), user.Level);
			playerInfo.PutInt(Signature(USER, "m"), user.MMRPoints);
			playerInfo.PutInt(Signature(USER, "f"), (int)user.Faction);
			playerInfo.PutInt(Signature(USER, "a"), user.AvatarID);
			playerInfo.PutBool(Signature(USER, "ml"), user.IsInMastersLeague);
			playerInfo.PutBool(Signature(USER, "re"), user.RankingEntered);
			playerInfo.PutBool(Signature(USER, "ie"), user.InvitationEnabled);
			playerInfo.PutInt(Signature(USER, "fl"), user.FusionLevel);
			playerInfo.PutAndEncodeIntArray(Signature(USER, "fc"), PlayerInfoHelper.PackCard(user.FusionCardOut));

			FUFStatus fuf = user.FUF_Status;
			playerInfo.PutInt(Signature(USER, "u", "n"), fuf.NextMission);
			playerInfo.PutBoolArray(Signature(USER, "u", "b"), new bool[] { fuf.IsFinished, fuf.WasFactionChoosen, fuf.WasSkillUsedThirdMission,
				fuf.WasMinizoomOpen, fuf.UserTriedToUseSkillInFirstRound, fuf.UserTriedUseUsedSkill, fuf.UserTriedToUseTwoSkills });

			playerInfo.PutBool(Signature(USER, "d", "c"), user.GoldDoublerCanClaim);
			playerInfo.PutUtfString(Signature(USER, "d", "e"), user.GoldDoublerExpirationDate);
			playerInfo.PutUtfString(Signature(USER, "d", "r"), user.GoldDoublerRefreshDate);
			playerInfo.PutInt(Signature(USER, "d", "n"), user.GoldDoublerNumRefreshes);
			playerInfo.PutBool(Signature(USER, "d", "u"), user.GoldDoublerUnlimited);
			playerInfo.PutInt(Signature(USER, "d", "g"), user.GoldDoublerGoldValue);

			playerInfo.PutBool(Signature(USER, "v", "v"), user.IsVassal);
			playerInfo.PutBool(Signature(USER, "v", "c"), user.IsVassalsRewardClaimed);
			playerInfo.PutBool(Signature(USER, "v", "s"), user.HasSeenVassalsList);
			playerInfo.PutLong(Signature(USER, "v", "x"), user.VassalLastClaimExp);
		}

		public override void Parse(SFSObject playerInfo, ref User user, int version)
		{
			user.Gold = playerInfo.GetInt(Signature(USER, "g"));
			user.Shards = playerInfo.GetInt(Signature(USER, "s"));
			user.Experience = playerInfo.GetLong(Signature(USER, "x"));
			user.Level = playerInfo.GetInt(Signature(USER, "l"));
			user.MMRPoints = playerInfo.GetInt(Signature(USER, "m"));
			user.Faction = (CardFraction)playerInfo.GetInt(Signature(USER, "f"));
			user.AvatarID = playerInfo.GetInt(Signature(USER, "a"));
			user.IsInMastersLeague = playerInfo.GetBool(Signature(USER, "ml"));
			user.RankingEntered = playerInfo.GetBool(Signature(USER, "re"));
			user.InvitationEnabled = playerInfo.GetBool(Signature(USER, "ie"));
			user.FusionLevel = playerInfo.GetInt(Signature(USER, "fl"));
			user.FusionCardOut = PlayerInfoHelper.UnpackCard(playerInfo.GetAndDecodeIntArray(Signature(USER, "fc")), user.Faction);

			bool[] fufFlags = playerInfo.GetBoolArray(Signature(USER, "u", "b"));
			user.FUF_Status = new FUFStatus
			{
				NextMission = playerInfo.GetInt(Signature(USER, "u", "n")),
				IsFinished = fufFlags[0],
				WasFactionChoosen = fufFlags[1],
				WasSkillUsedThirdMission = fufFlags[2],
				WasMinizoomOpen = fufFlags[3],
				UserTriedToUseSkillInFirstRound = fufFlags[4],
				UserTriedUseUsedSkill = fufFlags[5],
				UserTriedToUseTwoSkills = fufFlags[6],
			};

			user.GoldDoublerCanClaim = playerInfo.GetBool(Signature(USER, "d", "c"));
			user.GoldDoublerExpirationDate = playerInfo.GetUtfString(Signature(USER, "d", "e"));
			user.GoldDoublerRefreshDate = playerInfo.GetUtfString(Signature(USER, "d", "r"));
			user.GoldDoublerNumRefreshes = playerInfo.GetInt(Signature(USER, "d", "n"));
			user.GoldDoublerUnlimited = playerInfo.GetBool(Signature(USER, "d", "u"));
			user.GoldDoublerGoldValue = playerInfo.GetInt(Signature(USER, "d", "g"));

			user.IsVassal = playerInfo.GetBool(Signature(USER, "v", "v"));
			user.IsVassalsRewardClaimed = playerInfo.GetBool(Signature(USER, "v", "c"));
			user.HasSeenVassalsList = playerInfo.GetBool(Signature(USER, "v", "s"));
			user.VassalLastClaimExp = playerInfo.GetLong(Signature(USER, "v", "x"));
		}
	}
}
