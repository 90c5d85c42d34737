using ST;

/// <summary>Functions put together from pieces, one for each interval of the argument.</summary>
public static class IntervalCompositedFunction
{
	/// <summary>
	/// The broken line through the points given as x0, y0, x1, y1, ... (x rising): straight between neighbours, the
	/// first y before x0 and the last y after the last x.
	/// </summary>
	public static UnitFunction CreateLineSegmentFunction(float[] points)
	{
		return delegate(float x)
		{
			if (x <= points[0])
			{
				return points[1];
			}
			for (int i = 2; i < points.Length; i += 2)
			{
				if (x <= points[i])
				{
					float share = (x - points[i - 2]) / (points[i] - points[i - 2]);
					return points[i - 1] + share * (points[i + 1] - points[i - 1]);
				}
			}
			return points[points.Length - 1];
		};
	}
}
