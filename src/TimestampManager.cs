/// <summary>The timestamps of this device's player, on the server's clock.</summary>
public class TimestampManager
{
	private static TimestampManager instance;

	public TimestampHelper Helper = new TimestampHelper(SmartfoxScheduler.Instance);

	public static TimestampManager Instance
	{
		get { return instance ?? (instance = new TimestampManager()); }
	}
}
