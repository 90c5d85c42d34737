using UnityEngine;

namespace ST
{
	/// <summary>
	/// Moves the object out to subPoint and then settles it on target: the first subPointTime of
	/// the time (a fraction, 0.5 for half) eases out to subPoint, the rest eases in and out to
	/// target. Giving the start as target makes a bump that comes back.
	/// </summary>
	public class SpringPositionTransform : LinearPositionTransformParam
	{
		private Vector3 subPoint;
		private float subPointTime;

		public SpringPositionTransform(Vector3 target, float time, Vector3 subPoint, float subPointTime, bool local = false)
			: base(target, time, local, Linear)
		{
			this.subPoint = subPoint;
			this.subPointTime = subPointTime;
		}

		protected override void Apply(GameObject obj, float v)
		{
			SetPosition(obj, Spring(start, subPoint, target, subPointTime, v));
		}

		internal static Vector3 Spring(Vector3 start, Vector3 subPoint, Vector3 target, float subPointTime, float v)
		{
			if (v < subPointTime)
			{
				float u = 1f - v / subPointTime;
				return Mix(start, subPoint, 1f - u * u);
			}
			float w = (v - subPointTime) / (1f - subPointTime);
			return Mix(subPoint, target, w * w * (3f - 2f * w));
		}
	}
}
