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

	/// <summary>The shared instance, which lends the skill icons that the views show.</summary>
	public static SkillImageManager Instance { get; private set; }

	void Awake()
	{
		Instance = this;
	}

	/// <summary>A new skill icon: a unit quad carrying a SkillImageObject.</summary>
	public SkillImageObject Pop()
	{
		GameObject icon = GameObject.CreatePrimitive(PrimitiveType.Quad);
		icon.name = "SkillImage";
		return icon.AddComponent<SkillImageObject>();
	}
}
