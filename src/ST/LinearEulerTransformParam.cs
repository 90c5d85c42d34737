using UnityEngine;

namespace ST
{
	/// <summary>
	/// Turns the object by interpolating its Euler angles (local when local is set) to target, so
	/// a target 70 degrees more about Y turns it 70 degrees that way, not the short way round.
	/// </summary>
	public class LinearEulerTransformParam : ParamTransform
	{
		private Vector3 target;
		private Vector3 start;
		private bool local;

		public LinearEulerTransformParam(Vector3 target, float time, bool local, UnitFunction function)
			: base(time, function)
		{
			this.target = target;
			this.local = local;
		}

		protected override void DoInit(GameObject obj)
		{
			start = local ? obj.transform.localEulerAngles : obj.transform.eulerAngles;
		}

		protected override void Apply(GameObject obj, float v)
		{
			Vector3 angles = Mix(start, target, v);
			if (local)
			{
				obj.transform.localEulerAngles = angles;
			}
			else
			{
				obj.transform.eulerAngles = angles;
			}
		}
	}
}
