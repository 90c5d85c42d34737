using UnityEngine;

namespace ST
{
	/// <summary>
	/// The figure-eight curve of Bernoulli with half-width a: theta running from 0 to 2π goes once
	/// round both loops, through the centre at π/2 and 3π/2 and out to (±a, 0) at 0 and π.
	/// </summary>
	public class LemniscateOfBernoulli
	{
		private float a;

		public LemniscateOfBernoulli(float a)
		{
			this.a = a;
		}

		public Vector2 GetValue(float theta)
		{
			float sin = Mathf.Sin(theta);
			float cos = Mathf.Cos(theta);
			float d = 1f + sin * sin;
			return new Vector2(a * cos / d, a * sin * cos / d);
		}
	}
}
