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
	/// for a device it does not know. Reply: "uuid", "nick", "cv" (the client version the server serves) and, when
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

	/// <summary>Reply: "ud", the player's standing in the event (w, l, m, r, p, rp, pp).</summary>
	public static void SignUpForEvent(int eventId, SFSAPIRequestResponseDelegate onFinish)
	{
		Queue(RequestType.REQUEST_SIGN_UP_FOR_EVENT, SFSAPIExtensionInternal.CMD_EVENT_SIGN_UP, EventParameters(eventId), onFinish);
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
