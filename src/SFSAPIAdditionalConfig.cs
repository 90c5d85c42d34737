/// <summary>
/// Mutable static settings: server port, zone name, reconnect flag, friend auto-match delays, and
/// connection timeout and retry values.
/// </summary>
public class SFSAPIAdditionalConfig
{
	public static int SERVER_PORT = 9933;
	public static bool RECONNECT_AFTER_TIMEOUT = true;
	public static string ZONE_NAME = "elements";	
	public static int AUTOMATCH_FACEBOOK_FRIENDS_DELAY_HOURS = 24;
	public static int AUTOMATCH_SOCIAL_FRIENDS_DELAY_SECONDS = 60;
	public static float SMARTFOX_ADDRESS_CONNECTION_TIMEOUT = 6.0f;
	public static float TIMEOUT_RETRY_TIME = 6.0f;
}
