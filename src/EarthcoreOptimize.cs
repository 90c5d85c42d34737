using System.Diagnostics;

/// <summary>
/// Start-up profiling: Profile runs one step of the start and logs its label with the time it took.
/// </summary>
public static class EarthcoreOptimize
{
	private static Stopwatch sinceStart;

	/// <summary>
	/// Starts the clock that the start-up steps are measured against.
	/// </summary>
	public static void Initialize()
	{
		sinceStart = Stopwatch.StartNew();
	}

	public static void Profile(string label, ActionDelegate step)
	{
		Stopwatch watch = Stopwatch.StartNew();
		step();
		watch.Stop();
		UnityEngine.Debug.Log(label + ": " + watch.ElapsedMilliseconds + " ms" + (sinceStart == null ? string.Empty : " (at " + sinceStart.ElapsedMilliseconds + " ms)"));
	}
}
