using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Times labelled sections: StartTimer starts one and gives its id, StopTimer ends it and logs
/// "label: N ms".
/// </summary>
public class TelralixProfiler
{
	private int nextId;
	private Dictionary<int, string> labels = new Dictionary<int, string>();
	private Dictionary<int, System.Diagnostics.Stopwatch> timers = new Dictionary<int, System.Diagnostics.Stopwatch>();

	public int StartTimer(string label)
	{
		int id = nextId++;
		labels[id] = label;
		timers[id] = System.Diagnostics.Stopwatch.StartNew();
		return id;
	}

	public void StopTimer(int id)
	{
		System.Diagnostics.Stopwatch timer = timers[id];
		timer.Stop();
		Debug.Log(labels[id] + ": " + timer.ElapsedMilliseconds + " ms");
		timers.Remove(id);
		labels.Remove(id);
	}
}
