/*
 * Copies Kinesis settings from a key/value configuration dictionary into the three shared
 * KinesisConf objects on KinesisWrapper. Plain kinesis.* keys fill the CardBalance config,
 * kinesis.log.* keys fill the Log config and kinesis.monitor.* keys fill the Monitor config. Each
 * config holds an access key, a region, a secret key, a stream name and an enabled flag. Keys that
 * match none of the constants are ignored, and settings absent from the dictionary keep their
 * previous values. Messages posted before Parse runs use whatever the configs held before.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class KinesisParser {

	public const string JsonKeyKinesisKey = "kinesis.key";
	public const string JsonKeyKinesisRegion = "kinesis.region";
	public const string JsonKeyKinesisSecret = "kinesis.secret";
	public const string JsonKeyKinesisStreamName = "kinesis.streamName";
	public const string JsonKeyKinesisEnabled = "kinesis.enabled";

	public const string JsonKeyKinesisLogKey = "kinesis.log.key";
	public const string JsonKeyKinesisLogRegion = "kinesis.log.region";
	public const string JsonKeyKinesisLogSecret = "kinesis.log.secret";
	public const string JsonKeyKinesisLogStreamName = "kinesis.log.streamName";
	public const string JsonKeyKinesisLogEnabled = "kinesis.log.enabled";

	public const string JsonKeyKinesisMonitorKey = "kinesis.monitor.key";
	public const string JsonKeyKinesisMonitorRegion = "kinesis.monitor.region";
	public const string JsonKeyKinesisMonitorSecret = "kinesis.monitor.secret";
	public const string JsonKeyKinesisMonitorStreamName = "kinesis.monitor.streamName";
	public const string JsonKeyKinesisMonitorEnabled = "kinesis.monitor.enabled";

	/// <summary>
	/// Each key is compared with every constant, so one key sets at most one field. Because the try
	/// is per key, a bad value skips only that key, and a null value, whose ToString throws, is
	/// skipped the same way.
	/// </summary>
	public static void Parse(Dictionary<string,object> questsJsonData){
		foreach(string key in questsJsonData.Keys){
			try{
				if(key.Equals(JsonKeyKinesisKey)){
					KinesisWrapper.ConfigCardBalance.AWSACCESSKEY=questsJsonData[key].ToString();
				}

				if(key.Equals(JsonKeyKinesisRegion)){
					KinesisWrapper.ConfigCardBalance.AWS_REGION=questsJsonData[key].ToString();
				}

				if(key.Equals(JsonKeyKinesisSecret)){
					KinesisWrapper.ConfigCardBalance.AWSSECRETKEY=questsJsonData[key].ToString();
				}
				
				if(key.Equals(JsonKeyKinesisStreamName)){
					KinesisWrapper.ConfigCardBalance.STREAM_NAME=questsJsonData[key].ToString();
				}
				
				// The flag is read as an integer: 0 disables and any other integer enables. Text
				// such as "true" fails int.Parse, is swallowed below and leaves ENABLED unchanged.
				if(key.Equals(JsonKeyKinesisEnabled)){
					KinesisWrapper.ConfigCardBalance.ENABLED = int.Parse(questsJsonData[key].ToString()) == 0 ? false : true;
				}




				if(key.Equals(JsonKeyKinesisLogKey)){
					KinesisWrapper.ConfigLog.AWSACCESSKEY=questsJsonData[key].ToString();
				}
				
				if(key.Equals(JsonKeyKinesisLogRegion)){
					KinesisWrapper.ConfigLog.AWS_REGION=questsJsonData[key].ToString();
				}
				
				if(key.Equals(JsonKeyKinesisLogSecret)){
					KinesisWrapper.ConfigLog.AWSSECRETKEY=questsJsonData[key].ToString();
				}
				
				if(key.Equals(JsonKeyKinesisLogStreamName)){
					KinesisWrapper.ConfigLog.STREAM_NAME=questsJsonData[key].ToString();
				}
				
				if(key.Equals(JsonKeyKinesisLogEnabled)){
					KinesisWrapper.ConfigLog.ENABLED = int.Parse(questsJsonData[key].ToString()) == 0 ? false : true;
				}




				if(key.Equals(JsonKeyKinesisMonitorKey)){
					KinesisWrapper.ConfigMonitor.AWSACCESSKEY=questsJsonData[key].ToString();
				}
				
				if(key.Equals(JsonKeyKinesisMonitorRegion)){
					KinesisWrapper.ConfigMonitor.AWS_REGION=questsJsonData[key].ToString();
				}
				
				if(key.Equals(JsonKeyKinesisMonitorSecret)){
					KinesisWrapper.ConfigMonitor.AWSSECRETKEY=questsJsonData[key].ToString();
				}
				
				if(key.Equals(JsonKeyKinesisMonitorStreamName)){
					KinesisWrapper.ConfigMonitor.STREAM_NAME=questsJsonData[key].ToString();
				}
				
				if(key.Equals(JsonKeyKinesisMonitorEnabled)){
					KinesisWrapper.ConfigMonitor.ENABLED = int.Parse(questsJsonData[key].ToString()) == 0 ? false : true;
				}


			}catch(Exception){
				// do nothing
			}
		}

	}

}
