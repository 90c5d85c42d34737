/*
 * Wraps one payload in a Kinesis request body and sends it to the regional Kinesis endpoint as a
 * POST signed with AWS Signature Version 4. Run base64-encodes the UTF-8 body and adds the
 * partition key and the stream name from the given KinesisConf. It then hands the JSON text to
 * preform_send_operation, which hashes it, signs it with the configured keys and posts it through
 * HttpHelpers. Any exception along the way is caught and only logged, so a failed send never
 * reaches the caller.
 */
using System;
using System.Collections.Generic;
using System.Text;
using AWSSignatureV4_S3_Sample.Signers;
using AWSSignatureV4_S3_Sample.Util;
using UnityEngine;
using SimpleJSON;

namespace AWSSignatureV4_S3_Sample
{
	public static class KinesisPostService
	{

		public static void Run(string PartitionKey, string body, KinesisConf conf){

			try{

				if(conf.DEBUG_DATA_PRINT){
					Debug.LogError(body);
				}
				
				JSONClass outer_data = new JSONClass ();
				outer_data ["Data"] = Convert.ToBase64String(System.Text.UTF8Encoding.UTF8.GetBytes(body));
				outer_data ["PartitionKey"] = PartitionKey;
				outer_data ["StreamName"] = conf.STREAM_NAME;
				string content = outer_data.ToString ();


				preform_send_operation(content, conf);
		
			
			}catch (Exception e){

				Debug.LogError ("error during logging exception " + e.Message);
			}
		}

		private static void preform_send_operation(string objectContent, KinesisConf conf){
			Uri endpointUri = new Uri("https://kinesis." + conf.AWS_REGION + ".amazonaws.com/");
			// The signature covers this hash of the exact body text, so objectContent must not
			// change between here and the request.
			byte[] contentHash = AWS4SignerBase.CanonicalRequestHashAlgorithm.ComputeHash(Encoding.UTF8.GetBytes(objectContent));
			string contentHashString = AWS4SignerBase.ToHexString(contentHash, true);
			

			var signer = new AWS4SignerForPOST
			{
				EndpointUri = endpointUri,
				HttpMethod = "POST",
				Service = "kinesis",
				Region = conf.AWS_REGION 
			};

			var headers = new Dictionary<string, string>
			{
				{"content-length", objectContent.Length.ToString() },
				{"content-type", "application/x-amz-json-1.1"},
				{"X-Amz-Target" , conf.KINESIS_AWS_METHOD}          
			};
			string authorization = signer.ComputeSignature(headers,
				string.Empty,           // no query parameters
				contentHashString,
				conf.AWSACCESSKEY,
				conf.AWSSECRETKEY);
			// Authorization is added only after signing, so it is not among the headers the
			// signature covers.
			headers.Add("Authorization", authorization);
			
			HttpHelpers.InvokeHttpRequest(endpointUri,
				"POST",
				headers,
				objectContent);
		}

	}
}
