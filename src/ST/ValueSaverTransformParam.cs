using System;
using System.Collections.Generic;
using UnityEngine;

namespace ST
{
	/// <summary>
	/// Moves every object kept by a ValueSaver from its value in one state to its value in another
	/// over time seconds, mixing the two with lerp. The object the list runs on is not used.
	/// </summary>
	public class ValueSaverTransformParam<T> : ParamTransform
	{
		private ValueSaver<T> saver;
		private string fromState;
		private string toState;
		private Func<T, T, float, T> lerp;

		public ValueSaverTransformParam(ValueSaver<T> saver, string fromState, string toState, float time, Func<T, T, float, T> lerp, UnitFunction function)
			: base(time, function)
		{
			this.saver = saver;
			this.fromState = fromState;
			this.toState = toState;
			this.lerp = lerp;
		}

		protected override void DoInit(GameObject obj)
		{
		}

		protected override void Apply(GameObject obj, float v)
		{
			Dictionary<GameObject, T> to = saver.GetState(toState);
			foreach (KeyValuePair<GameObject, T> pair in saver.GetState(fromState))
			{
				saver.SetValue(pair.Key, lerp(pair.Value, to[pair.Key], v));
			}
		}
	}
}
