using UnityEngine;

namespace ST
{
	/// <summary>
	/// Moves the object along a NURBS curve at an even pace of its parameter over time seconds,
	/// then places it on target (normally the curve's last point).
	/// </summary>
	public class NurbsPositionTransform : LinearPositionTransformParam
	{
		private NurbsInterpolation3D curve;

		public NurbsPositionTransform(Vector3 target, float time, NurbsInterpolation3D curve, bool local = false)
			: base(target, time, local, Linear)
		{
			this.curve = curve;
		}

		protected override void Apply(GameObject obj, float v)
		{
			SetPosition(obj, v >= 1f ? target : curve.GetValue(v));
		}
	}
}
