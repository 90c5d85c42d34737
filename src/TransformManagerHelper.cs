/*
 * One-call animations on TransformManager. Each starts at once and returns a delegate that
 * cancels it; onFinish (may be null) runs when the animation has finished, not when it is
 * cancelled.
 */
using System.Collections.Generic;
using ST;
using UnityEngine;

public static class TransformManagerHelper
{
	/// <summary>Moves obj to target (local or world position) over time seconds.</summary>
	public static ActionDelegate MoveTo(GameObject obj, Vector3 target, float time, bool local, UnitFunction function, ActionDelegate onFinish)
	{
		return Run(obj, onFinish, new LinearPositionTransformParam(target, time, local, function));
	}

	/// <summary>Turns obj to target (local or world rotation) over time seconds.</summary>
	public static ActionDelegate RotateTo(GameObject obj, Quaternion target, float time, bool local, UnitFunction function, ActionDelegate onFinish)
	{
		return Run(obj, onFinish, new LinearRotationTransformParam(target, time, local, function));
	}

	/// <summary>Changes obj's colour (see ColorHelper) to target at an even pace over time seconds.</summary>
	public static ActionDelegate ColorTo(GameObject obj, Color target, float time, ActionDelegate onFinish = null)
	{
		return Run(obj, onFinish, new LinearColorTransformParam(target, time, true, t => t));
	}

	/// <summary>Changes a colour read by getter and written by setter to target over time seconds.</summary>
	public static ActionDelegate ColorTo(GameObject obj, Color target, float time, UnitFunction function,
		ColorHelper.GetColorDelegate getter, ColorHelper.SetColorDelegate setter, ActionDelegate onFinish)
	{
		return Run(obj, onFinish, new LinearColorTransformParam(target, time, true, function, getter, setter));
	}

	/// <summary>Fades obj's own colour to alpha over time seconds; red, green and blue are those it has now.</summary>
	public static ActionDelegate AlphaTo(GameObject obj, float alpha, float time, ActionDelegate onFinish = null)
	{
		Color target = ColorHelper.GetColor(obj);
		target.a = alpha;
		return ColorTo(obj, target, time, onFinish);
	}

	/// <summary>Calls setter with values going evenly from from to to over time seconds.</summary>
	public static ActionDelegate AnimateFloat(float from, float to, float time, ActionDelegate<float> setter, ActionDelegate onFinish = null)
	{
		return AnimateFloat(from, to, time, null, setter, onFinish);
	}

	/// <summary>
	/// Calls setter every frame with values going from from to to over time seconds, shaped by
	/// function (linear when null). The last value is to.
	/// </summary>
	public static ActionDelegate AnimateFloat(float from, float to, float time, UnitFunction function, ActionDelegate<float> setter, ActionDelegate onFinish)
	{
		TransformManager manager = TransformManager.Instance;
		var transform = new LinearFloatTransformParam<TransformManager>(to, time, true, function ?? (t => t),
			m => from, (m, v) => setter(v));
		return Run(manager.gameObject, onFinish, transform);
	}

	/// <summary>
	/// Moves, turns and scales obj at once, each only when its flag is set: position and rotation
	/// in its parent's space when local is set (world otherwise), scale always local. onFinish runs
	/// when the last of them has finished.
	/// </summary>
	public static ActionDelegate AnimateTransformTo(GameObject obj, Vector3 position, Quaternion rotation, Vector3 scale, float time,
		bool animatePosition, bool animateRotation, bool animateScale, bool local, UnitFunction function, ActionDelegate onFinish = null)
	{
		List<ITransform> transforms = new List<ITransform>();
		if (animatePosition)
		{
			transforms.Add(new LinearPositionTransformParam(position, time, local, function));
		}
		if (animateRotation)
		{
			transforms.Add(new LinearRotationTransformParam(rotation, time, local, function));
		}
		if (animateScale)
		{
			transforms.Add(new LinearScaleTransformParam(scale, time, function));
		}

		int running = transforms.Count;
		List<int> ids = new List<int>();
		foreach (ITransform transform in transforms)
		{
			ids.Add(TransformManager.Instance.AddTransform(obj, (id, o, t, type) =>
			{
				if (type == TransformEventType.OnListFinished && --running == 0 && onFinish != null)
				{
					onFinish();
				}
			}, transform));
		}
		return () => ids.ForEach(TransformManager.Instance.Cancel);
	}

	private static ActionDelegate Run(GameObject obj, ActionDelegate onFinish, ITransform transform)
	{
		int id = TransformManager.Instance.AddTransform(obj, (i, o, t, type) =>
		{
			if (type == TransformEventType.OnListFinished && onFinish != null)
			{
				onFinish();
			}
		}, transform);
		return () => TransformManager.Instance.Cancel(id);
	}
}
