using UnityEngine;

namespace ST
{
	/// <summary>
	/// Moves the object to target in a straight line under constant acceleration: it leaves at a
	/// given speed and arrives after a given time, speeding up or slowing down as the distance
	/// requires.
	/// </summary>
	public class AcceleratedPositionTransform : LinearPositionTransformParam
	{
		private float initVelocity;

		private AcceleratedPositionTransform(Vector3 target, float time, bool local, float initVelocity)
			: base(target, time, local, Linear)
		{
			this.initVelocity = initVelocity;
		}

		/// <summary>
		/// Leaves at initVelocity units per second and reaches target after time seconds. From rest
		/// (0) the object only speeds up; 2 units per second over a 1 unit leg in 1 s slows it to 0.
		/// </summary>
		public static AcceleratedPositionTransform CreateWithInitVelocityAndTime(Vector3 target, float initVelocity, float time, bool local)
		{
			return new AcceleratedPositionTransform(target, time, local, initVelocity);
		}

		/// <summary>
		/// With distance d, s(t) = v0 t + a t² / 2 and s(T) = d, so the covered fraction at p of
		/// the time is k p + (1 - k) p², where k = v0 T / d.
		/// </summary>
		protected override void DoInit(GameObject obj)
		{
			base.DoInit(obj);
			float distance = Vector3.Distance(start, target);
			float k = distance > 0f ? initVelocity * time / distance : 1f;
			function = p => k * p + (1f - k) * p * p;
		}
	}
}
