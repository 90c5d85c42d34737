using System;
using SimpleJSON;

/// <summary>
/// Common envelope for every record. The type and sub_stream fields are enum names, so renaming an
/// enum member changes both the data sent and the routing.
/// </summary>
public class BasicKinesisMessage
{

	private const string SERVER_TYPE_PRODUCTION = "production";
	private const string SERVER_TYPE_TEST = "test";
	private const string SERVER_TYPE_PRE_PRODUCTION = "pre-production";



	public enum KinesisMessageTypes{
		CardList,
		Crafting,
		Decrafting,
		Forge,
		Lottery,
		Exception,
		Login,
		Launch,
		CardPick,
		DailyTaskCycle,
		None
	}

	public enum KinesisStreamTypes{
		CardBalance,
		Monitor,
		Log
	}

	public BasicKinesisMessage ()
	{
	}

	//build struct for messages
	public static JSONNode getBasicMessageStruct(KinesisStreamTypes stream, KinesisMessageTypes type, JSONNode data){
		JSONClass structure = new JSONClass();

		DateTime Jan1st1970 = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
		// Whole seconds since the Unix epoch in UTC, despite the variable name.
		int milisecFromEpoch = (int) (DateTime.UtcNow - Jan1st1970).TotalSeconds;
		structure ["timestamp"] = new JSONData (milisecFromEpoch);
		//type of action - card list, forge, etc...	
		structure ["type"] = new JSONData (type.ToString());	
		// KinesisWrapper parses this string back into KinesisStreamTypes to choose the destination
		// config.
		structure ["sub_stream"] = new JSONData (stream.ToString());
		//is_sandbox - bool
		structure ["is_sandbox"] = new JSONData (isSandbox ());

		structure ["server"] = new JSONData (BuildConfig.ServerType);
		//version - so we will distiguish if there were changes in data format
		structure ["version"] = new JSONData (SFSAPIUtils.GetAppVersionName());
		// "null" stands in when no user is logged in.
		structure ["user_id"] = new JSONData (UserInterface.CurrentUser.UUID ?? "null");

		//main message
		if (data != null)
			structure ["data"] = data;
		else
			structure ["data"] = new JSONData ("error"); //used when data creation failed
				
		return structure;
	}



	/// <summary>
	/// Always false, so every record reports is_sandbox as false.
	/// </summary>
	private static bool isSandbox(){
		return false;
	}

}
