using UnityEngine;

/// <summary>
/// A short message over the menus that goes away by itself (the "Alerts" object that ApplicationInitializer
/// creates from its Alert prefab).
/// </summary>
public class AlertMessage : MonoBehaviour
{
	/// <summary>Seconds that a message stays.</summary>
	private const float ShowTime = 3f;

	public static AlertMessage Instance { get; private set; }

	/// <summary>The message shown now; empty while none is.</summary>
	public string Text = string.Empty;

	/// <summary>Where the message shows.</summary>
	public TextMesh Label;

	void Awake()
	{
		Instance = this;
	}

	public void Show(string text)
	{
		Text = Label.text = text;
		Scheduler.Instance.CancelTasksFromOwner(gameObject);
		Scheduler.Instance.AddTask(ShowTime, gameObject, delegate
		{
			Text = Label.text = string.Empty;
		});
	}
}
