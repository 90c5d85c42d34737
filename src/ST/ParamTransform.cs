using UnityEngine;

namespace ST
{
	/// <summary>
	/// A transform that runs for a fixed time and moves a value from where it is when the transform
	/// starts to its target, the way shaped by a UnitFunction. The last step always lands on the
	/// target itself.
	/// </summary>
	public abstract class ParamTransform : ITransform
	{
		/// <summary>Seconds the transform runs; 0 or less finishes on the first step.</summary>
		protected float time;
		protected UnitFunction function;
		private float elapsed;

		protected ParamTransform(float time, UnitFunction function)
		{
			this.time = time;
			this.function = function;
		}

		protected static float Linear(float t)
		{
			return t;
		}

		/// <summary>a at 0, b at 1 (exactly), and beyond them for v outside 0..1.</summary>
		protected static float Mix(float a, float b, float v)
		{
			return a * (1f - v) + b * v;
		}

		protected static Vector3 Mix(Vector3 a, Vector3 b, float v)
		{
			return a * (1f - v) + b * v;
		}

		protected static Color Mix(Color a, Color b, float v)
		{
			return a * (1f - v) + b * v;
		}

		protected override void DoActivate(GameObject obj)
		{
			elapsed = 0f;
			DoInit(obj);
		}

		protected override bool DoTransform(GameObject obj, float dt)
		{
			elapsed += dt;
			// A frame's worth of float rounding does not cost an extra frame.
			float p = elapsed >= time - 1e-4f ? 1f : elapsed / time;
			if (p >= 1f)
			{
				Apply(obj, 1f);
				return true;
			}
			Apply(obj, function(p));
			return false;
		}

		/// <summary>Reads the start values from obj.</summary>
		protected abstract void DoInit(GameObject obj);

		/// <summary>Sets the value v of the way from the start to the target (0: start, 1: target).</summary>
		protected abstract void Apply(GameObject obj, float v);
	}
}
