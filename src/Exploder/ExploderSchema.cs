/*
 * Option sets for when to deactivate and how to fade out.
 */
namespace Exploder
{
	public enum DeactivateOptions
	{
		Never,
		OutsideOfCamera,
		Timeout
	}

	public enum FadeoutOptions
	{
		None,
		FadeoutAlpha,
		ScaleDown
	}
}
