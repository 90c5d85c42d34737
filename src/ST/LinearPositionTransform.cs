using UnityEngine;

namespace ST
{
	/// <summary>Moves the object to a world position at an even speed over time seconds.</summary>
	public class LinearPositionTransform : PositionTransform
	{
		public LinearPositionTransform(Vector3 target, float time)
			: base(target, time, false)
		{
		}
	}
}
