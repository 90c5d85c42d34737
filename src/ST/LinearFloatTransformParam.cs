using UnityEngine;

namespace ST
{
	/// <summary>
	/// Moves a number that the getter reads from (and the setter writes to) the object's T
	/// component, from its value when the transform starts to target. time is the duration in
	/// seconds, or with useTime false the speed in units per second.
	/// </summary>
	public class LinearFloatTransformParam<T> : ParamTransform where T : Component
	{
		public delegate float FloatGetter(T obj);
		public delegate void FloatSetter(T obj, float v);

		private float target;
		private float start;
		private bool useTime;
		private float timeOrSpeed;
		private FloatGetter getter;
		private FloatSetter setter;
		private T component;

		public LinearFloatTransformParam(float target, float time, bool useTime, UnitFunction function, FloatGetter getter, FloatSetter setter)
			: base(time, function)
		{
			this.target = target;
			this.useTime = useTime;
			timeOrSpeed = time;
			this.getter = getter;
			this.setter = setter;
		}

		protected override void DoInit(GameObject obj)
		{
			component = obj.GetComponent<T>();
			start = getter(component);
			if (!useTime)
			{
				time = Mathf.Abs(target - start) / timeOrSpeed;
			}
		}

		protected override void Apply(GameObject obj, float v)
		{
			setter(component, Mix(start, target, v));
		}
	}
}
