/*
 * Builds an Exception message for the Log stream from a log entry's text, stack trace and log
 * type. It adds a snapshot of device, clock, session, build and menu state. Unlike the CardBalance
 * helpers, it does not merge in the standard user info.
 */
using System;
using SimpleJSON;
using UnityEngine;

public class ExceptionLogHelperForKinesis
{
	public ExceptionLogHelperForKinesis ()
	{
	}

	public static JSONNode prepareMessageFromException (string logString, string stackTrace, LogType type){
		JSONClass data = new JSONClass ();

		data ["platform"] = new JSONData (getPlatform ());
		data ["nick"] = new JSONData (UserInterface.CurrentUser.Nick ?? "null");
		data ["devicemodel"] = new JSONData (SystemInfo.deviceModel);
		data ["system"] = new JSONData (SystemInfo.operatingSystem);
		data ["devicetype"] = new JSONData (SystemInfo.deviceType.ToString ());
		DateTime Jan1st1970 = new DateTime (1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
		// DateTime subtraction ignores DateTimeKind, so localTime is local wall-clock seconds
		// since the epoch. It differs from UTC seconds by the device's time-zone offset, while
		// smartfoxTime is taken from the synchronized server clock.
		data ["localTime"] = new JSONData ((int)(System.DateTime.Now - Jan1st1970).TotalSeconds);
		data ["smartfoxTime"] = new JSONData ((int)(SmartfoxScheduler.Instance.GetSynchronizedTime () - Jan1st1970).TotalSeconds);
		data ["smartfoxTimeSynch"] = new JSONData (SmartfoxScheduler.Instance.IsTimeSynchronized ());
		data ["session"] = new JSONData (ObnerixGarbage.session);
		data ["branch"] = new JSONData (SFSAPIUtils.BRANCH_NAME);
		data ["server"] = new JSONData (SFSAPIServerConfigHelper.ServerTypeDebugString ());
		data ["bundledAssets"] = new JSONData (SFSAPIBundleDownloader.BUNDLED_ASSETS_TYPE);
		// Each singleton lookup here and below is null-checked and falls back to the text "null",
		// so the message can still be built while those managers are absent.
		data ["pushNotificationId"] = new JSONData (PushNotificationManager.Instance != null ? (PushNotificationManager.Instance.GetDeviceID () ?? "null") : "null");
		data ["IsEditor"] = new JSONData (Application.isEditor);
		data ["topMenu"] = new JSONData (MainMenuManager.Instance != null && MainMenuManager.Instance.TopMenu != null ? MainMenuManager.Instance.TopMenu.name : "null");
		data ["lastUserActions"] = new JSONData (MainMenuManager.Instance != null ? MainMenuManager.Instance.GetDebugData ().Serialized () : "null");
		data ["stackTrace"] = new JSONData (stackTrace);
		data ["message"] = new JSONData (logString);
		data ["logType"] = new JSONData (type.ToString());



		return BasicKinesisMessage.getBasicMessageStruct (BasicKinesisMessage.KinesisStreamTypes.Log, 
		                                                  BasicKinesisMessage.KinesisMessageTypes.Exception, 
		                                                  data);
	}





	/// <summary>
	/// Only iOS, Android and the macOS and Windows editors get names; every other platform reports
	/// platform_unknown.
	/// </summary>
	private static string getPlatform(){
		switch (Application.platform) {
		case RuntimePlatform.IPhonePlayer:
			return "iOS";
		case RuntimePlatform.Android:
			return "android";
		case RuntimePlatform.OSXEditor:
			return "osx_editor";
		case RuntimePlatform.WindowsEditor:
			return "win_editor";
		default:
			return "platform_unknown";
		}
	}



}
