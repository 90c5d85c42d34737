using UnityEngine;

namespace ST
{
	/// <summary>Changes nothing for time seconds; a pause between the steps of a list.</summary>
	public class Wait : ITransform
	{
		private float time;
		private float left;

		public Wait(float time)
		{
			this.time = time;
		}

		protected override void DoActivate(GameObject obj)
		{
			left = time;
		}

		protected override bool DoTransform(GameObject obj, float dt)
		{
			left -= dt;
			return left <= 1e-4f;
		}
	}
}
