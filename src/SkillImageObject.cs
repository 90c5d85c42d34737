using UnityEngine;

/// <summary>
/// A skill's icon, borrowed from SkillImageManager.Pop: the skill image of that name, big or small.
/// </summary>
public class SkillImageObject : ImageObject
{
	/// <summary>Shows the big image (SkillImageManager.SkillManager) instead of the small one.</summary>
	public bool UseBigTexture;

	public override void Initialize(string name)
	{
		ImageManager images = UseBigTexture ? SkillImageManager.Instance.SkillManager : SkillImageManager.Instance.SmallSkillManager;
		base.Initialize(images.Kind + "/" + name);
	}
}
