/// <summary>
/// Holds settings for writing records to a Kinesis stream. The on switch, AWS credentials, region
/// and stream name are public fields that callers can change. The other flags and names are
/// readonly and fixed for each instance, and the partition key type comes from a private static
/// constant.
/// </summary>
public class KinesisConf
{
    public bool ENABLED = true;
    public string AWSACCESSKEY = "YOUR_AWS_ACCESS_KEY";
    public string AWSSECRETKEY = "YOUR_AWS_SECRET_KEY";
    public string AWS_REGION = "us-east-1";
    public string STREAM_NAME = "test_stream";
    public readonly bool SEQUENCE_NUMBER_FOR_ORDERING = false;
    private static readonly string PARTITION_KEY_TYPE_USER_ID = "user_id";
    public readonly string KINESIS_AWS_METHOD = "Kinesis_20131202.PutRecord";
    public readonly string PARTITION_KEY_TYPE = PARTITION_KEY_TYPE_USER_ID;
    public readonly bool EXPLICIT_HASH_KEY = false;
    public readonly bool DEBUG_DATA_PRINT = false;
}
