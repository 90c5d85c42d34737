/*
 * Builds Monitor-stream messages for app launch and for login. Both carry the same device snapshot
 * from getData, and the login message adds a success flag. Neither message merges in the standard
 * user info.
 */
using System;
using SimpleJSON;
using UnityEngine;

public class MonitorHelperForKinesis
{
	public MonitorHelperForKinesis ()
	{
	}

	public static JSONNode prepareMessageForStartup(){

		return BasicKinesisMessage.getBasicMessageStruct (BasicKinesisMessage.KinesisStreamTypes.Monitor, 
		                                                  BasicKinesisMessage.KinesisMessageTypes.Launch, 
		                                                  getData());
	}

	public static JSONNode prepareMessageForLogin(bool success){
		JSONClass data = getData ();

		data ["success"] = new JSONData (success);

		return BasicKinesisMessage.getBasicMessageStruct (BasicKinesisMessage.KinesisStreamTypes.Monitor, 
		                                                  BasicKinesisMessage.KinesisMessageTypes.Login, 
		                                                  data);
	}

	/// <summary>
	/// Returns a new JSONClass on every call, so prepareMessageForLogin can add its field without
	/// touching other messages. localTime is local wall-clock seconds since the epoch, as in the
	/// exception log message.
	/// </summary>
	private static JSONClass getData(){
		JSONClass data = new JSONClass ();
		
		data ["platform"] = new JSONData (getPlatform ());
		data ["devicemodel"] = new JSONData (SystemInfo.deviceModel);
		data ["system"] = new JSONData (SystemInfo.operatingSystem);
		data ["devicetype"] = new JSONData (SystemInfo.deviceType.ToString ());
		DateTime Jan1st1970 = new DateTime (1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
		data ["localTime"] = new JSONData ((int)(System.DateTime.Now - Jan1st1970).TotalSeconds);

		return data;
	}
	
	
	
	
	
	/// <summary>
	/// Same mapping as in the exception log helper, so the Monitor and Log streams report identical
	/// platform names only while both are kept in step.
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
