using System;
using Sfs2X.Entities.Data;
using Sfs2X.Requests;
using UnityEngine;

/// <summary>
/// The extension requests of the game's server: each request goes out as an ExtensionRequest named by the command
/// in its parameters, the server's reply under the same command answers it, and ResolveIncomingRequest hands the
/// reply to the listeners. The layer remembers the last login, to log in again after a reconnection.
/// </summary>
public class SFSAPIExtensionInternal
{
	/// <summary>The server's verdict on an in-app purchase receipt.</summary>
	public enum IAP_VERIFICATION_STATUS
	{
		NEGATIVE,
		PENDING,
		POSITIVE,
	}

	public const string CMD_SERVER_TIME = "server_time";
	public const string CMD_AUTO_LOGIN = "auto_login";
	public const string CMD_LOGIN_BY_EMAIL = "login_email";
	public const string CMD_LOGIN_BY_NICK = "login_nick";
	public const string CMD_LOGOUT = "logout";
	public const string CMD_GET_PLAYER_INFO = "player_info_get";
	public const string CMD_SYNCHRONIZE_PLAYER_INFO = "player_info_set";
	public const string CMD_FRIEND_LIST = "friend_list";
	public const string CMD_SYNCHRONIZE_OPTIONS = "options";
	public const string CMD_EVENT_SIGN_UP = "event_sign_up";
	public const string CMD_EVENT_DATA = "event_data";
	public const string CMD_VASSALS_GET = "vassals_get";
	public const string CMD_VASSALS_REMOVE = "vassals_remove";
	public const string CMD_VASSALS_CLAIM = "vassals_claim";
	public const string CMD_IAP_VERIFY = "iap_verify";

	/// <summary>Every reply carries its code under this key.</summary>
	public const string ERROR_CODE = "errorCode";

	private static OutgoingRequest lastLogin;

	public static void Send(OutgoingRequest request)
	{
		string command = request.parameters.GetUtfString(SFSAPIExtensionInternalKeys.COMMAND);
		SFSAPICoreInternal.Instance.SmartFox.Send(new ExtensionRequest(command, request.parameters));
	}

	/// <summary>A response answers the request waiting for its reply when it has the same command.</summary>
	public static void OnExtensionResponse(string command, SFSObject parameters)
	{
		if (ResolvePush(command, parameters))
		{
			return;
		}
		OutgoingRequest current = SFSAPIRequestQueue.Instance.GetCurrentOutgoingRequest();
		if (current != null && current.parameters.GetUtfString(SFSAPIExtensionInternalKeys.COMMAND) == command)
		{
			SFSAPIRequestQueue.Instance.AddIncomingRequest(new IncomingRequest(current.type, parameters));
		}
		else
		{
			Debug.LogWarning("SFSAPIExtensionInternal: a response to " + command + " that no request waits for");
		}
	}

	/// <summary>
	/// Reads the reply's code and passes it with the reply to onRequestResponse, then to onFinish (an
	/// SFSAPIRequestResponseDelegate). A successful login makes it the last login and sets SFSAPIUtils.VersionStatus;
	/// a logout forgets the last login. A login's reply lists the bundles to download to the
	/// first scene's SFSAPIBundleDownloader.
	/// </summary>
	public static void ResolveIncomingRequest(Delegate onFinish, SFSObject parameters, SFSObject outgoingParameters, RequestType type)
	{
		if (type == RequestType.REQUEST_START_MATCHMAKING || type == RequestType.REQUEST_ROLL_MATCHMAKING)
		{
			SFSAPIExtensionInternalMatchmaking.ResolveMatchmakingIncomingRequestStart(onFinish, parameters, outgoingParameters, type);
			return;
		}
		if (type == RequestType.REQUEST_CANCEL_MATCHMAKING)
		{
			SFSAPIExtensionInternalMatchmaking.ResolveMatchmakingIncomingRequestCancel(onFinish, parameters, outgoingParameters, type);
			return;
		}
		SFSAPIResponses.SFSAPIResponseErrorCode errorCode = (SFSAPIResponses.SFSAPIResponseErrorCode)parameters.GetInt(ERROR_CODE);
		if (errorCode == SFSAPIResponses.SFSAPIResponseErrorCode.OK && outgoingParameters != null)
		{
			if (IsLogin(type) && !outgoingParameters.ContainsKey("recovery"))
			{
				outgoingParameters.PutBool("register", false);
				lastLogin = new OutgoingRequest(type, outgoingParameters, null);
				SFSAPIUtils.VersionStatus = SFSAPIUtils.CompareVersions(SFSAPIUtils.GetAppVersionName(), parameters.GetUtfString("cv"));
				((SFSAPIBundleDownloader)UnityEngine.Object.FindObjectOfType(typeof(SFSAPIBundleDownloader))).ProcessSFSParameters(parameters, true);
				// The language that the server keeps for the account (SynchronizeOptions' "lang") is the game's.
				if (parameters.ContainsKey("lang"))
				{
					LanguageManager.Instance.CurrentLanguage = Array.Find((Language[])Enum.GetValues(typeof(Language)), l => LanguageManager.GetLanguageShortName(l) == parameters.GetUtfString("lang"));
				}
			}
			else if (type == RequestType.REQUEST_LOGOUT)
			{
				lastLogin = null;
			}
		}
		if (SFSAPIResponses.onRequestResponse != null)
		{
			SFSAPIResponses.onRequestResponse(type, errorCode, parameters);
		}
		if (onFinish != null)
		{
			((SFSAPIRequestResponseDelegate)onFinish)(type, errorCode, parameters);
		}
	}

	/// <summary>The last successful login, to send again after a reconnection, or null.</summary>
	public static OutgoingRequest RepeatLastLogin()
	{
		return lastLogin != null ? new OutgoingRequest(lastLogin.type, lastLogin.parameters, null) : null;
	}

	private static bool IsLogin(RequestType type)
	{
		return type == RequestType.REQUEST_AUTO_LOGIN || type == RequestType.REQUEST_LOGIN_BY_EMAIL || type == RequestType.REQUEST_LOGIN_BY_NICK;
	}

	// Online play: the match's requests, and the server's pushes in a match.
	public const string CMD_GAMEPLAY_TRY_GAME = "gameplay_try_game";
	public const string CMD_GAMEPLAY_SET_CARDS = "gameplay_set_cards";
	public const string CMD_GAMEPLAY_SET_TIMER = "gameplay_set_timer";
	public const string CMD_GAMEPLAY_CHECK_MESSAGE = "gameplay_check_message";
	public const string CMD_GAMEPLAY_SEND_MESSAGE = "gameplay_send_message";
	public const string CMD_GAMEPLAY_GAME_OVER = "gameplay_game_over";
	public const string CMD_GAMEPLAY_REJOIN = "gameplay_rejoin";
	public const string PUSH_GAMEPLAY_CARDS = "gameplay_cards";
	public const string PUSH_GAMEPLAY_MESSAGE = "gameplay_message";
	public const string PUSH_GAMEPLAY_TIMER = "gameplay_timer";

	/// <summary>When the match was made, in milliseconds since 1970 (UTC), in the push that starts it.</summary>
	public const string MATCHMAKING_TIMESTAMP = "mt";

	/// <summary>
	/// The server's pushes, which answer no request of their own: matchmaking's (by their action) and a match's,
	/// which go to SFSAPIResponses' listeners.
	/// </summary>
	private static bool ResolvePush(string command, SFSObject parameters)
	{
		switch (command)
		{
			case SFSAPIExtensionInternalKeys.MULTIPLAYER_COMMAND:
				SFSAPIExtensionInternalMatchmaking.ResolveMatchmakingCommand(parameters);
				return true;
			case PUSH_GAMEPLAY_CARDS:
				if (SFSAPIResponses.onSetCardsReceived != null)
				{
					SFSAPIResponses.onSetCardsReceived(parameters);
				}
				return true;
			case PUSH_GAMEPLAY_MESSAGE:
				if (SFSAPIResponses.onGameplayMessageReceived != null)
				{
					SFSAPIResponses.onGameplayMessageReceived(parameters);
				}
				return true;
			case PUSH_GAMEPLAY_TIMER:
				if (SFSAPIResponses.onGameplaySetTimerReceived != null)
				{
					SFSAPIResponses.onGameplaySetTimerReceived(parameters);
				}
				return true;
		}
		return false;
	}
}
