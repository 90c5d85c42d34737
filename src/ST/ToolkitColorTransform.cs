using UnityEngine;

namespace ST
{
	/// <summary>
	/// Changes the colour of the object, or of its parent when useParent is set, to target at an
	/// even pace over time seconds.
	/// </summary>
	public class ToolkitColorTransform : LinearColorTransformParam
	{
		private bool useParent;

		public ToolkitColorTransform(Color target, float time, bool useParent)
			: base(target, time, true, Linear)
		{
			this.useParent = useParent;
		}

		protected override void DoInit(GameObject obj)
		{
			base.DoInit(useParent ? obj.transform.parent.gameObject : obj);
		}
	}
}
