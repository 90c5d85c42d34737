using UnityEngine;

namespace ST
{
	/// <summary>
	/// Moves the object from where it is to target, in its parent's space when local is set and in
	/// world space otherwise. time is the duration in seconds, or with useTime false the speed in
	/// units per second.
	/// </summary>
	public class LinearPositionTransformParam : ParamTransform
	{
		protected Vector3 target;
		protected Vector3 start;
		protected bool local;
		private bool useTime;
		private float timeOrSpeed;

		public LinearPositionTransformParam(Vector3 target, float time, bool local, UnitFunction function)
			: this(target, time, local, true, function)
		{
		}

		public LinearPositionTransformParam(Vector3 target, float time, bool local, bool useTime, UnitFunction function)
			: base(time, function)
		{
			this.target = target;
			this.local = local;
			this.useTime = useTime;
			timeOrSpeed = time;
		}

		protected override void DoInit(GameObject obj)
		{
			start = local ? obj.transform.localPosition : obj.transform.position;
			if (!useTime)
			{
				time = Vector3.Distance(start, target) / timeOrSpeed;
			}
		}

		protected override void Apply(GameObject obj, float v)
		{
			SetPosition(obj, Mix(start, target, v));
		}

		protected void SetPosition(GameObject obj, Vector3 position)
		{
			if (local)
			{
				obj.transform.localPosition = position;
			}
			else
			{
				obj.transform.position = position;
			}
		}
	}
}
