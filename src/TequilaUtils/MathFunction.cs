using System.Collections.Generic;

namespace TequilaUtils
{
	/// <summary>
	/// A function of one value given by points, joined by straight lines: between two points the value is read off the
	/// line through them, and before the first or past the last point off the line through the nearest two.
	/// </summary>
	public class MathFunction
	{
		private readonly float[] xs;
		private readonly float[] ys;

		/// <param name="xs">The points' arguments, in increasing order.</param>
		/// <param name="ys">The value at each argument.</param>
		public MathFunction(IList<float> xs, IList<float> ys)
		{
			this.xs = new float[xs.Count];
			this.ys = new float[xs.Count];
			xs.CopyTo(this.xs, 0);
			for (int i = 0; i < this.ys.Length; i++)
			{
				this.ys[i] = ys[i];
			}
		}

		public float GetValue(float x)
		{
			if (xs.Length == 1)
			{
				return ys[0];
			}
			int i = 1;
			while (i < xs.Length - 1 && x > xs[i])
			{
				i++;
			}
			return ys[i - 1] + (x - xs[i - 1]) * (ys[i] - ys[i - 1]) / (xs[i] - xs[i - 1]);
		}
	}
}
