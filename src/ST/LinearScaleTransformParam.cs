using UnityEngine;

namespace ST
{
	/// <summary>Changes the object's local scale from what it is to target over time seconds.</summary>
	public class LinearScaleTransformParam : ParamTransform
	{
		private Vector3 target;
		private Vector3 start;

		public LinearScaleTransformParam(Vector3 target, float time, UnitFunction function)
			: base(time, function)
		{
			this.target = target;
		}

		protected override void DoInit(GameObject obj)
		{
			start = obj.transform.localScale;
		}

		protected override void Apply(GameObject obj, float v)
		{
			obj.transform.localScale = Mix(start, target, v);
		}
	}
}
