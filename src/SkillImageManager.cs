using UnityEngine;

/// <summary>
/// The skill images of the first scene, big and small.
/// </summary>
public class SkillImageManager : MonoBehaviour
{
	public ImageManager SkillManager = new ImageManager("skill_big");
	public ImageManager SmallSkillManager = new ImageManager("skill_small");

	public void UpdateImageList(ActionDelegate onFinish)
	{
		SkillManager.UpdateImageList(delegate
		{
			SmallSkillManager.UpdateImageList(onFinish);
		});
	}
}
