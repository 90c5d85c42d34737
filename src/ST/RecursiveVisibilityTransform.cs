using System.Collections.Generic;
using UnityEngine;

namespace ST
{
	/// <summary>
	/// Fades the object and everything under it that holds a colour (see ColorHelper) to one alpha
	/// at an even pace over time seconds, leaving red, green and blue alone. Each object starts
	/// from its own alpha, or from fromAlpha when one is given. With switchRenderers the renderers
	/// are switched on as a fade towards a visible alpha starts and off when a fade to 0 ends.
	/// Inactive objects are faded only with includeInactive.
	/// </summary>
	public class RecursiveVisibilityTransform : ParamTransform
	{
		private class Target
		{
			public GameObject Obj;
			public ColorHelper.GetColorDelegate Get;
			public ColorHelper.SetColorDelegate Set;
			public float Start;
		}

		private bool hasFrom;
		private float fromAlpha;
		private float alpha;
		private bool switchRenderers;
		private bool includeInactive;
		private List<Target> targets;

		public RecursiveVisibilityTransform(float alpha, float time, bool switchRenderers = false, bool includeInactive = false)
			: base(time, Linear)
		{
			this.alpha = alpha;
			this.switchRenderers = switchRenderers;
			this.includeInactive = includeInactive;
		}

		public RecursiveVisibilityTransform(float fromAlpha, float alpha, float time, bool switchRenderers = false, bool includeInactive = false)
			: this(alpha, time, switchRenderers, includeInactive)
		{
			hasFrom = true;
			this.fromAlpha = fromAlpha;
		}

		protected override void DoInit(GameObject obj)
		{
			targets = new List<Target>();
			foreach (GameObject child in GameObjectHelper.GetAllChildren(obj, includeInactive, true, null))
			{
				Target target = new Target { Obj = child };
				ColorHelper.RetrieveGetAndSetDelegates(child, out target.Get, out target.Set);
				if (target.Set == null)
				{
					continue;
				}
				target.Start = hasFrom ? fromAlpha : target.Get().a;
				targets.Add(target);
			}
			if (switchRenderers && alpha > 0f)
			{
				SetRenderers(true);
			}
		}

		protected override void Apply(GameObject obj, float v)
		{
			foreach (Target target in targets)
			{
				Color color = target.Get();
				color.a = Mix(target.Start, alpha, v);
				target.Set(color);
			}
		}

		protected override bool DoTransform(GameObject obj, float dt)
		{
			bool finished = base.DoTransform(obj, dt);
			if (finished && switchRenderers && alpha <= 0f)
			{
				SetRenderers(false);
			}
			return finished;
		}

		private void SetRenderers(bool enabled)
		{
			foreach (Target target in targets)
			{
				Renderer renderer = target.Obj.GetComponent<Renderer>();
				if (renderer != null)
				{
					renderer.enabled = enabled;
				}
			}
		}
	}
}
