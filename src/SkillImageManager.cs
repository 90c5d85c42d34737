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

	// Area E (card album): the shared instance and the skill icons that the zoom views borrow.
	public static SkillImageManager Instance { get; private set; }

	void Awake()
	{
		Instance = this;
	}

	/// <summary>A new skill icon: an object with a renderer carrying a SkillImageObject.</summary>
	public ImageObject Pop()
	{
		GameObject icon = new GameObject("SkillImage", typeof(MeshRenderer));
		return icon.AddComponent<SkillImageObject>();
	}
}
