using UnityEngine;

namespace ST
{
	/// <summary>Moves the object to target at an even speed over time seconds.</summary>
	public class PositionTransform : LinearPositionTransformParam
	{
		public PositionTransform(Vector3 target, float time, bool local)
			: base(target, time, local, Linear)
		{
		}
	}
}
