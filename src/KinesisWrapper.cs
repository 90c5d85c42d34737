/*
 * Entry point for sending prepared messages. The public post overloads collect one or more message
 * nodes into a JSON array and send it to Kinesis on a new thread. The target config (CardBalance,
 * Monitor or Log) is chosen from the sub_stream field of the first message, and nothing is sent
 * when that config is disabled.
 */
using System;
using System.Threading;
using AWSSignatureV4_S3_Sample;
using SimpleJSON;
using UnityEngine;

public class KinesisWrapper
{
	public KinesisWrapper ()
	{
	}

	private static Thread postTread = null;

	public static KinesisConf ConfigCardBalance = new KinesisConf ();
	public static KinesisConf ConfigMonitor = new KinesisConf ();
	public static KinesisConf ConfigLog = new KinesisConf ();

	/// <summary>
	/// Each call starts its own thread, so the caller never waits and sends may finish in any
	/// order; the user id becomes the Kinesis partition key.
	/// </summary>
	private static void post(string user_id, string body, KinesisConf conf)
	{
			
		Thread nThread = new Thread(() => {KinesisPostService.Run (user_id, body, conf);});
		nThread.Start();

	}

	 
	public static void post(string user, params JSONNode[] data_array)
	{		
		priv_post (user, data_array);
	}

	public static void post(params JSONNode[] data_array)
	{		
		if (UserInterface.CurrentUser.UUID != null)
		{
			priv_post (UserInterface.CurrentUser.UUID, data_array);
		} else
			priv_post ("uuid_null", data_array);
	}

	private static void priv_post(string user, JSONNode[] data_array){
		if (data_array == null)
			return;
		KinesisConf conf = getConfigForMessages(data_array);
		if (conf.ENABLED) {
			JSONArray array = new JSONArray ();
			
			for (int i = 0; i < data_array.Length; i++) {
				// A null element abandons the whole batch, so none of its messages are sent; the
				// message helpers return null on invalid input.
				if (data_array [i] == null)
					return;
				array [-1] = data_array [i];
			}
			post (user, array.ToJSON (0), conf);
		}
	}

	private static KinesisConf getConfigForMessages(JSONNode[] data_array){
		for (int i = 0; i < data_array.Length; i++) {
			if (data_array [i] == null)
				return ConfigCardBalance;
			
			// Only the first element decides, so a batch mixing streams goes to that element's
			// config. A sub_stream value that is not a KinesisStreamTypes name makes Enum.Parse
			// throw.
			switch ((BasicKinesisMessage.KinesisStreamTypes)System.Enum.Parse (typeof(BasicKinesisMessage.KinesisStreamTypes), data_array[i]["sub_stream"].Value)) {
			case BasicKinesisMessage.KinesisStreamTypes.Monitor:
				return ConfigMonitor;
			case BasicKinesisMessage.KinesisStreamTypes.Log:
				return ConfigLog;
			default:
				return ConfigCardBalance;
			}
				
		}
		return ConfigCardBalance;
	}
}
