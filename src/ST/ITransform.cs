/*
 * One step of an animation that TransformManager runs on a GameObject. A transform is activated
 * when its turn in a list comes (so it reads its start values then, after the previous step has
 * ended), and is then advanced every frame until DoTransform reports that it has finished.
 */
using UnityEngine;

namespace ST
{
	/// <summary>
	/// Easing of a transform: maps the elapsed fraction of its time (0..1) to the fraction of the
	/// way covered. t => t is linear; t => t * t starts slowly.
	/// </summary>
	public delegate float UnitFunction(float t);

	public abstract class ITransform
	{
		internal void Activate(GameObject obj)
		{
			DoActivate(obj);
		}

		internal bool Transform(GameObject obj, float dt)
		{
			return DoTransform(obj, dt);
		}

		/// <summary>Called once, when the transform becomes the running step of its list.</summary>
		protected virtual void DoActivate(GameObject obj)
		{
		}

		/// <summary>Advances the transform by dt seconds; returns true once it has finished.</summary>
		protected abstract bool DoTransform(GameObject obj, float dt);
	}
}
