using UnityEngine;

namespace ST
{
	/// <summary>
	/// Turns the object from its rotation to target (local when local is set, world otherwise)
	/// along the shortest arc over time seconds.
	/// </summary>
	public class LinearRotationTransformParam : ParamTransform
	{
		private Quaternion target;
		private Quaternion start;
		private bool local;

		public LinearRotationTransformParam(Quaternion target, float time, bool local, UnitFunction function)
			: base(time, function)
		{
			this.target = target;
			this.local = local;
		}

		protected override void DoInit(GameObject obj)
		{
			start = local ? obj.transform.localRotation : obj.transform.rotation;
		}

		protected override void Apply(GameObject obj, float v)
		{
			Quaternion rotation = v >= 1f ? target : Quaternion.SlerpUnclamped(start, target, v);
			if (local)
			{
				obj.transform.localRotation = rotation;
			}
			else
			{
				obj.transform.rotation = rotation;
			}
		}
	}
}
