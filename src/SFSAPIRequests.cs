using Sfs2X.Entities.Data;
using UnityEngine;

/// <summary>
/// The game's requests to its server. Each one is queued in SFSAPIRequestQueue and answers through onFinish with
/// the reply's code and parameters; the keys of each reply are named at its request.
/// </summary>
public static class SFSAPIRequests
{
	/// <summary>
	/// Logs in to the account of this device (SystemInfo.deviceUniqueIdentifier); the server makes a new account
	/// for a device it does not know. Reply: "uuid", "nick", "cv" (the client version the server serves), "lang" (the
	/// language the server keeps for the account, once one is stored) and, when
	/// there are bundles to download, "new-bundles-new".
	/// </summary>
	public static void AutoLogin(SFSAPIRequestResponseDelegate onFinish)
	{
		Queue(RequestType.REQUEST_AUTO_LOGIN, SFSAPIExtensionInternal.CMD_AUTO_LOGIN, LoginParameters(), onFinish);
	}

	/// <summary>
	/// Logs in by email and password, after which this device's auto login enters that account; with register, a
	/// new account takes the email and password (LOGIN_USER_EXISTS if one has it). With recoveryEmail, no one logs
	/// in: the server mails the account's password to that address. Reply as AutoLogin's; LOGIN_UNKNOWN_USER or
	/// LOGIN_WRONG_PASSWORD when refused.
	/// </summary>
	public static void LoginByEmail(string email, string password, bool register, string recoveryEmail, SFSAPIRequestResponseDelegate onFinish)
	{
		SFSObject parameters = LoginParameters();
		parameters.PutUtfString("email", email);
		Credentials(parameters, password, register, recoveryEmail);
		Queue(RequestType.REQUEST_LOGIN_BY_EMAIL, SFSAPIExtensionInternal.CMD_LOGIN_BY_EMAIL, parameters, onFinish);
	}

	/// <summary>As LoginByEmail, by nick.</summary>
	public static void LoginByNick(string nick, string password, bool register, string recoveryEmail, SFSAPIRequestResponseDelegate onFinish)
	{
		SFSObject parameters = LoginParameters();
		parameters.PutUtfString("nick", nick);
		Credentials(parameters, password, register, recoveryEmail);
		Queue(RequestType.REQUEST_LOGIN_BY_NICK, SFSAPIExtensionInternal.CMD_LOGIN_BY_NICK, parameters, onFinish);
	}

	/// <summary>Logs out; with forgetDevice, this device's auto login no longer enters the account.</summary>
	public static void Logout(SFSAPIRequestResponseDelegate onFinish, bool forgetDevice)
	{
		SFSObject parameters = new SFSObject();
		parameters.PutBool("forget", forgetDevice);
		Queue(RequestType.REQUEST_LOGOUT, SFSAPIExtensionInternal.CMD_LOGOUT, parameters, onFinish);
	}

	/// <summary>Reply: "t", the server's time in milliseconds since 1970 (UTC).</summary>
	public static void GetServerTime(SFSAPIRequestResponseDelegate onFinish)
	{
		Queue(RequestType.REQUEST_SERVER_TIME, SFSAPIExtensionInternal.CMD_SERVER_TIME, new SFSObject(), onFinish);
	}

	/// <summary>
	/// Reply: "uuid", "nick" and "pi", the player's profile as SynchronizePlayerInfo last stored it (empty for a
	/// new account).
	/// </summary>
	public static void GetPlayerInfo(SFSAPIRequestResponseDelegate onFinish)
	{
		Queue(RequestType.REQUEST_GET_PLAYER_INFO, SFSAPIExtensionInternal.CMD_GET_PLAYER_INFO, new SFSObject(), onFinish);
	}

	/// <summary>Stores playerInfo as the player's profile on the server.</summary>
	public static void SynchronizePlayerInfo(SFSObject playerInfo, SFSAPIRequestResponseDelegate onFinish)
	{
		SFSObject parameters = new SFSObject();
		parameters.PutSFSObject("pi", playerInfo);
		Queue(RequestType.REQUEST_SYNCHRONIZE_PLAYER_INFO, SFSAPIExtensionInternal.CMD_SYNCHRONIZE_PLAYER_INFO, parameters, onFinish);
	}

	/// <summary>Reply: "fl", one "uuid|nick" a friend, which becomes the current user's FriendList.</summary>
	public static void LoadFriendList(SFSAPIRequestResponseDelegate onFinish)
	{
		Queue(RequestType.REQUEST_LOAD_FRIEND_LIST, SFSAPIExtensionInternal.CMD_FRIEND_LIST, new SFSObject(), delegate(RequestType type, SFSAPIResponses.SFSAPIResponseErrorCode errorCode, SFSObject reply)
		{
			if (errorCode == SFSAPIResponses.SFSAPIResponseErrorCode.SUCCESSFUL)
			{
				UserInterface.CurrentUser.FriendList = new System.Collections.Generic.List<User>();
				foreach (string friend in reply.GetUtfStringArray("fl"))
				{
					string[] uuidAndNick = friend.Split('|');
					UserInterface.CurrentUser.FriendList.Add(new User { UUID = uuidAndNick[0], Nick = uuidAndNick[1] });
				}
			}
			if (onFinish != null)
			{
				onFinish(type, errorCode, reply);
			}
		});
	}

	/// <summary>
	/// Stores the player's options on the server: each of nick, email, password and language that is not null, and
	/// the avatar and faction, by default the current user's. With register, a nick or email that another account
	/// has is refused (LOGIN_USER_EXISTS).
	/// </summary>
	public static void SynchronizeOptions(string nick, string email, string password, string language, bool register = false, int? avatarId = null, CardFraction? faction = null, SFSAPIRequestResponseDelegate onFinish = null)
	{
		SFSObject parameters = new SFSObject();
		PutIfSet(parameters, "nick", nick);
		PutIfSet(parameters, "email", email);
		PutIfSet(parameters, "password", password);
		PutIfSet(parameters, "lang", language);
		parameters.PutBool("register", register);
		parameters.PutInt("ava", avatarId ?? UserInterface.CurrentUser.AvatarID);
		parameters.PutInt("fac", (int)(faction ?? UserInterface.CurrentUser.Faction));
		Queue(RequestType.REQUEST_SYNCHRONIZE_OPTIONS, SFSAPIExtensionInternal.CMD_SYNCHRONIZE_OPTIONS, parameters, onFinish);
	}

	/// <summary>
	/// Reply: "ud", the player's standing in the event (w, l, m, r, p, rp, pp). Once signed up, the current user's
	/// EventsData holds the entry.
	/// </summary>
	public static void SignUpForEvent(int eventId, SFSAPIRequestResponseDelegate onFinish)
	{
		Queue(RequestType.REQUEST_SIGN_UP_FOR_EVENT, SFSAPIExtensionInternal.CMD_EVENT_SIGN_UP, EventParameters(eventId), delegate(RequestType type, SFSAPIResponses.SFSAPIResponseErrorCode errorCode, SFSObject reply)
		{
			if (errorCode == SFSAPIResponses.SFSAPIResponseErrorCode.SUCCESSFUL)
			{
				UserInterface.CurrentUser.EventsData[eventId] = new UserEventData { IsParticipate = true };
			}
			if (onFinish != null)
			{
				onFinish(type, errorCode, reply);
			}
		});
	}

	/// <summary>
	/// Reply: "r", the ranking, one "uuid|experience|avatar|faction|wins|losses|matches|ratio|ranking points|
	/// participation points|nick" a player, best first; "ud" as SignUpForEvent's; "c", the number of players.
	/// </summary>
	public static void GetEventData(int eventId, SFSAPIRequestResponseDelegate onFinish)
	{
		Queue(RequestType.REQUEST_GET_EVENT_DATA, SFSAPIExtensionInternal.CMD_EVENT_DATA, EventParameters(eventId), onFinish);
	}

	/// <summary>
	/// Reply: "vl", one "uuid|experience at the last claim|experience|avatar|faction|||nick (URL-escaped)" a
	/// vassal.
	/// </summary>
	public static void VassalsGetVasalls(SFSAPIRequestResponseDelegate onFinish)
	{
		Queue(RequestType.REQUEST_VASSALS_GET, SFSAPIExtensionInternal.CMD_VASSALS_GET, new SFSObject(), onFinish);
	}

	public static void VassalsRemoveVassal(string[] vassalUuids, SFSAPIRequestResponseDelegate onFinish)
	{
		SFSObject parameters = new SFSObject();
		parameters.PutUtfStringArray("vu", vassalUuids);
		Queue(RequestType.REQUEST_VASSALS_REMOVE, SFSAPIExtensionInternal.CMD_VASSALS_REMOVE, parameters, onFinish);
	}

	/// <summary>vassals: one object a claimed vassal, its UUID ("vu") and the experience claimed at ("cev").</summary>
	public static void VassalsClaimReward(SFSArray vassals, SFSAPIRequestResponseDelegate onFinish)
	{
		SFSObject parameters = new SFSObject();
		parameters.PutSFSArray("vc", vassals);
		Queue(RequestType.REQUEST_VASSALS_CLAIM_REWARD, SFSAPIExtensionInternal.CMD_VASSALS_CLAIM, parameters, onFinish);
	}

	/// <summary>
	/// Has the server check a store purchase of the product by its purchase token, and give the player what it
	/// buys when the purchase is good. Reply: "status", an SFSAPIExtensionInternal.IAP_VERIFICATION_STATUS.
	/// </summary>
	public static void VerifyPurchase(string productId, string purchaseToken, SFSAPIRequestResponseDelegate onFinish)
	{
		SFSObject parameters = new SFSObject();
		parameters.PutUtfString("pid", productId);
		parameters.PutUtfString("ptoken", purchaseToken);
		Queue(RequestType.REQUEST_IAP_VERIFICATION, SFSAPIExtensionInternal.CMD_IAP_VERIFY, parameters, onFinish);
	}

	// Online play. Matchmaking goes through SFSAPIExtensionInternalMatchmaking; its replies are the server's pushes.

	/// <summary>How a player answers a friend's invitation to a game.</summary>
	public enum FriendMatchmakingResponse
	{
		FRIEND_MATCHMAKING_RESPONSE_ACCEPT,
		FRIEND_MATCHMAKING_RESPONSE_REJECT,
		/// <summary>Not now: refused, and the inviter is told to wait.</summary>
		FRIEND_MATCHMAKING_RESPONSE_WAIT,
	}

	/// <summary>
	/// A ranked search at the league and division that MatchmakingHelper picks. onFinish gets the opponent found (the
	/// push "u", "n", "exp", "ava", "fac", "mmr", "t" the player this client is, "s" the seed, "mt" the time) or why
	/// the search ended.
	/// </summary>
	public static void StartRankingMatchmaking(SFSAPIMatchmakingResponseDelegate onFinish)
	{
		SFSAPIExtensionInternalMatchmaking.PrepareStartMatchmaking(SFSAPIExtensionInternalMatchmaking.MatchmakingGameType.MATCHMAKING_GAME_RANKING, onFinish);
	}

	/// <summary>As StartRankingMatchmaking, a casual search at the player's level; the hand-over restart passes -1 as the second value, which the request does not carry.</summary>
	public static void StartCasualMatchmaking(SFSAPIMatchmakingResponseDelegate onFinish, int unused)
	{
		SFSAPIExtensionInternalMatchmaking.PrepareStartMatchmaking(SFSAPIExtensionInternalMatchmaking.MatchmakingGameType.MATCHMAKING_GAME_CASUAL, onFinish);
	}

	/// <summary>As StartRankingMatchmaking, a search for a game of the event that EventHelper shows.</summary>
	public static void StartEventMatchmaking(SFSAPIMatchmakingResponseDelegate onFinish)
	{
		SFSAPIExtensionInternalMatchmaking.PrepareStartMatchmaking(SFSAPIExtensionInternalMatchmaking.MatchmakingGameType.MATCHMAKING_GAME_EVENT, onFinish);
	}

	/// <summary>Invites the friend to a game; the friend gets a REQUEST_FRIEND_INVITATION push and answers with RespondFriendMatchmaking.</summary>
	public static void StartFriendMatchmaking(string friendUUID, SFSAPIMatchmakingResponseDelegate onFinish)
	{
		SFSAPIExtensionInternalMatchmaking.PrepareStartFriendMatchmaking(friendUUID, onFinish);
	}

	/// <summary>Answers the invitation of the friend; reason goes with it ("r").</summary>
	public static void RespondFriendMatchmaking(string friendUUID, FriendMatchmakingResponse response, int reason, SFSAPIMatchmakingResponseDelegate onFinish)
	{
		SFSAPIExtensionInternalMatchmaking.PrepareRespondFriendMatchmaking(friendUUID, response, reason, onFinish);
	}

	/// <summary>
	/// The state of the match's flip of the coin. Reply: for each player's UUID that set cards, an object with "cd",
	/// the SYNC_FLIPCOIN_SET_CARDS message, and "mt", when the match was made (milliseconds since 1970).
	/// </summary>
	public static void GameplayTryGame(SFSAPIRequestResponseDelegate onFinish)
	{
		Queue(RequestType.REQUEST_GAMEPLAY_TRY_GAME, SFSAPIExtensionInternal.CMD_GAMEPLAY_TRY_GAME, new SFSObject(), onFinish);
	}

	/// <summary>Sets the player's cards for the flip of the coin (a serialized SYNC_FLIPCOIN_SET_CARDS message); the opponent gets them as a push.</summary>
	public static void GameplaySetCards(string message)
	{
		SFSObject parameters = new SFSObject();
		parameters.PutUtfString("cd", message);
		Queue(RequestType.REQUEST_GAMEPLAY_SET_CARDS, SFSAPIExtensionInternal.CMD_GAMEPLAY_SET_CARDS, parameters, null);
	}

	/// <summary>
	/// Starts the player's timer at timestamp (DateTime.ToBinary), or cancels it; without force a running timer of
	/// the player stays. Reply and the opponent's push: "p", "c" (cancelled) and "t", the timer as the server keeps it.
	/// </summary>
	public static void GameplaySetTimer(byte player, long timestamp, bool force, bool cancel, SFSAPIRequestResponseDelegate onFinish)
	{
		SFSObject parameters = new SFSObject();
		parameters.PutByte("p", player);
		parameters.PutLong("t", timestamp);
		parameters.PutBool("f", force);
		parameters.PutBool("c", cancel);
		Queue(RequestType.REQUEST_GAMEPLAY_SET_TIMER, SFSAPIExtensionInternal.CMD_GAMEPLAY_SET_TIMER, parameters, onFinish);
	}

	/// <summary>
	/// Asks for the opponent's batches after lastMessageID and those of missing. Reply: "dl", those batches ("id:data");
	/// "w" and "s", the result and its reason, once the game's end is recorded.
	/// </summary>
	public static void GameplayCheckMessage(int lastMessageID, int[] missing, bool missingDetected, SFSAPIRequestResponseDelegate onFinish)
	{
		SFSObject parameters = MessagesState(lastMessageID, missing);
		parameters.PutBool("md", missingDetected);
		Queue(RequestType.REQUEST_GAMEPLAY_CHECK_MESSAGE, SFSAPIExtensionInternal.CMD_GAMEPLAY_CHECK_MESSAGE, parameters, onFinish);
	}

	/// <summary>Sends a batch of messages ("id:data") numbered messageID; the opponent gets it as a push. Reply: "dl" as GameplayCheckMessage's.</summary>
	public static void GameplaySendMessage(int lastMessageID, int[] missing, int messageID, string data, SFSAPIRequestResponseDelegate onFinish)
	{
		SFSObject parameters = MessagesState(lastMessageID, missing);
		parameters.PutInt("id", messageID);
		parameters.PutUtfString("d", data);
		Queue(RequestType.REQUEST_GAMEPLAY_SEND_MESSAGE, SFSAPIExtensionInternal.CMD_GAMEPLAY_SEND_MESSAGE, parameters, onFinish);
	}

	/// <summary>
	/// Reports the game's result and its reason; the server records it once both players report the same. Reply: "dl"
	/// as GameplayCheckMessage's, and "w" and "s" once recorded ("mmr", the player's new rating, for a ranked match).
	/// An event's match adds eventResult's values: the event's id and the player's points ("evtid", "rp", "pp").
	/// </summary>
	public static void GameplayNotifyGameOver(byte result, byte resultReason, int lastMessageID, int[] missing, SFSObject eventResult, SFSAPIRequestResponseDelegate onFinish)
	{
		SFSObject parameters = MessagesState(lastMessageID, missing);
		parameters.PutByte("w", result);
		parameters.PutByte("s", resultReason);
		if (eventResult != null)
		{
			foreach (string key in eventResult.GetKeys())
			{
				parameters.Put(key, eventResult.GetData(key));
			}
		}
		Queue(RequestType.REQUEST_GAMEPLAY_GAME_OVER, SFSAPIExtensionInternal.CMD_GAMEPLAY_GAME_OVER, parameters, onFinish);
	}

	/// <summary>
	/// The request that takes the player back into the match with the opponent after a reconnection, which
	/// SFSAPIRequestQueue sends after the login. Reply: "s", the room's status (0 the match goes on, 1 it is gone).
	/// </summary>
	public static OutgoingRequest GameplayRejoin(string opponentUUID)
	{
		SFSObject parameters = new SFSObject();
		parameters.PutUtfString(SFSAPIExtensionInternalKeys.UUID, opponentUUID);
		parameters.PutUtfString(SFSAPIExtensionInternalKeys.COMMAND, SFSAPIExtensionInternal.CMD_GAMEPLAY_REJOIN);
		return new OutgoingRequest(RequestType.REQUEST_GAMEPLAY_REJOIN, parameters, null);
	}

	/// <summary>The receiving side's state of the opponent's batches: the last one and those missing before it.</summary>
	private static SFSObject MessagesState(int lastMessageID, int[] missing)
	{
		SFSObject parameters = new SFSObject();
		parameters.PutInt("lm", lastMessageID);
		parameters.PutIntArray("ml", missing);
		return parameters;
	}

	private static void Queue(RequestType type, string command, SFSObject parameters, SFSAPIRequestResponseDelegate onFinish)
	{
		parameters.PutUtfString(SFSAPIExtensionInternalKeys.COMMAND, command);
		SFSAPIRequestQueue.Instance.AddToRequestQueue(new OutgoingRequest(type, parameters, onFinish));
	}

	/// <summary>What every login sends: the device, the client's version and the server the balancer chose.</summary>
	private static SFSObject LoginParameters()
	{
		SFSObject parameters = new SFSObject();
		parameters.PutUtfString("device", SystemInfo.deviceUniqueIdentifier);
		parameters.PutUtfString("cv", SFSAPIUtils.GetAppVersionName());
		PutIfSet(parameters, "server_id", SFSAPICoreInternal.Instance.balancerServerID);
		return parameters;
	}

	private static void Credentials(SFSObject parameters, string password, bool register, string recoveryEmail)
	{
		parameters.PutUtfString("password", password);
		parameters.PutBool("register", register);
		PutIfSet(parameters, "recovery", recoveryEmail);
	}

	private static SFSObject EventParameters(int eventId)
	{
		SFSObject parameters = new SFSObject();
		parameters.PutInt(SFSAPIExtensionInternalKeys.KEY_EVENT_ID, eventId);
		return parameters;
	}

	private static void PutIfSet(SFSObject parameters, string key, string value)
	{
		if (value != null)
		{
			parameters.PutUtfString(key, value);
		}
	}
}
