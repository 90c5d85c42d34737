using UnityEngine;

namespace ST
{
	/// <summary>
	/// Changes the object's colour (through ColorHelper: sprite, text or material) from what it is
	/// to target over time seconds. With withAlpha false only red, green and blue change and the
	/// object keeps its alpha. A getter and setter, when given, are used instead of ColorHelper.
	/// </summary>
	public class LinearColorTransformParam : ParamTransform
	{
		private Color target;
		private Color start;
		private bool withAlpha;
		private ColorHelper.GetColorDelegate getter;
		private ColorHelper.SetColorDelegate setter;

		public LinearColorTransformParam(Color target, float time, bool withAlpha, UnitFunction function,
			ColorHelper.GetColorDelegate getter = null, ColorHelper.SetColorDelegate setter = null)
			: base(time, function)
		{
			this.target = target;
			this.withAlpha = withAlpha;
			this.getter = getter;
			this.setter = setter;
		}

		protected override void DoInit(GameObject obj)
		{
			if (getter == null)
			{
				ColorHelper.RetrieveGetAndSetDelegates(obj, out getter, out setter);
			}
			start = getter();
		}

		protected override void Apply(GameObject obj, float v)
		{
			Color color = Mix(start, target, v);
			if (!withAlpha)
			{
				color.a = getter().a;
			}
			setter(color);
		}
	}
}
