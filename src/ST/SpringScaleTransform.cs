using UnityEngine;

namespace ST
{
	/// <summary>
	/// Scales the object out to subPoint and then settles it on target, timed as in
	/// SpringPositionTransform. target and subPoint are local scales when local is set, and world
	/// (lossy) scales otherwise.
	/// </summary>
	public class SpringScaleTransform : ParamTransform
	{
		private Vector3 target;
		private Vector3 subPoint;
		private float subPointTime;
		private bool local;
		private Vector3 start;
		private Vector3 localTarget;
		private Vector3 localSubPoint;

		public SpringScaleTransform(Vector3 target, float time, Vector3 subPoint, float subPointTime, bool local)
			: base(time, Linear)
		{
			this.target = target;
			this.subPoint = subPoint;
			this.subPointTime = subPointTime;
			this.local = local;
		}

		protected override void DoInit(GameObject obj)
		{
			start = obj.transform.localScale;
			localTarget = target;
			localSubPoint = subPoint;
			if (!local && obj.transform.parent != null)
			{
				Vector3 parentScale = obj.transform.parent.lossyScale;
				localTarget = new Vector3(target.x / parentScale.x, target.y / parentScale.y, target.z / parentScale.z);
				localSubPoint = new Vector3(subPoint.x / parentScale.x, subPoint.y / parentScale.y, subPoint.z / parentScale.z);
			}
		}

		protected override void Apply(GameObject obj, float v)
		{
			obj.transform.localScale = SpringPositionTransform.Spring(start, localSubPoint, localTarget, subPointTime, v);
		}
	}
}
