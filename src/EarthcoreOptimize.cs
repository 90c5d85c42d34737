/// <summary>
/// Start-up profiling: Profile runs one step of the start and logs its label with the time it took.
/// </summary>
public static class EarthcoreOptimize
{
	private static TelralixProfiler profiler;

	public static void Initialize()
	{
		profiler = new TelralixProfiler();
	}

	public static void Profile(string label, ActionDelegate step)
	{
		int timer = profiler.StartTimer(label);
		step();
		profiler.StopTimer(timer);
	}

	/// <summary>When the player bar's tabs load their prefabs: each time a tab is shown, and freed when it is left.</summary>
	public static CacheMode CachePlayerBarTabs = CacheMode.CacheWhenRequire;
}
