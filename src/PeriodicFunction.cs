using ST;

/// <summary>
/// Repeats a function every period from start: the value at t is the function's value at start plus how far t
/// lies into its period.
/// </summary>
public class PeriodicFunction
{
	private readonly float start;
	private readonly float period;
	private readonly UnitFunction function;

	public PeriodicFunction(float start, float period, UnitFunction function)
	{
		this.start = start;
		this.period = period;
		this.function = function;
	}

	public float GetValue(float t)
	{
		float into = (t - start) % period;
		if (into < 0f)
		{
			into += period;
		}
		return function(start + into);
	}
}
