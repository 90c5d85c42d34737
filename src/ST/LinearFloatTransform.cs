namespace ST
{
	/// <summary>
	/// Moves a number of the object's T component to target at velocity units per second: from 0
	/// to 1 at 2 per second takes half a second.
	/// </summary>
	public class LinearFloatTransform<T> : LinearFloatTransformParam<T> where T : UnityEngine.Component
	{
		public LinearFloatTransform(float target, float velocity, FloatGetter getter, FloatSetter setter)
			: base(target, velocity, false, Linear, getter, setter)
		{
		}
	}
}
