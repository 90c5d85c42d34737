using UnityEngine;

/// <summary>
/// Character voices, created at start by ApplicationInitializer; it shows its speakers with the card camera.
/// </summary>
public class Voice : MonoBehaviour
{
	public static Voice Instance { get; private set; }

	public Camera CardCamera;

	void Awake()
	{
		Instance = this;
	}

	/// <summary>What the character says now, shown beside the speaker; null while nobody speaks.</summary>
	public TextMesh Speech;

	/// <summary>
	/// The character says the text beside the target (seen through the camera, moved by offset) and its recording
	/// plays; a Permanent voice stays until Hide, the others go after time seconds.
	/// </summary>
	public void Talk(GameObject target, VoiceType type, string text, string soundName, float time, Camera camera, Vector3 offset, CharacterVoice voice)
	{
		Hide();
		Speech = new GameObject("Speech", typeof(TextMesh)).GetComponent<TextMesh>();
		Speech.transform.parent = transform;
		Speech.transform.position = target.transform.position + offset;
		Speech.text = text;
		SoundManager.Instance.PlaySound(soundName);
		if (type != VoiceType.Permanent)
		{
			TextMesh shown = Speech;
			Scheduler.Instance.AddTask(time, delegate()
			{
				if (Speech == shown)
				{
					Hide();
				}
			});
		}
	}

	public void Hide()
	{
		if (Speech != null)
		{
			Destroy(Speech.gameObject);
			Speech = null;
		}
	}
}
