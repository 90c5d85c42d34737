using UnityEngine;

/// <summary>
/// One look of the loading screen. Loading initializes it once, tells it when it is shown and hidden, and hands
/// it each change of content (a message, or a message with progress).
/// </summary>
public class LoadingExecutor : MonoBehaviour
{
	public virtual void Initialize()
	{
	}

	public virtual void OnThisLoadingShown()
	{
	}

	public virtual void OnThisLoadingHidden()
	{
	}

	public virtual void OnContentChanged(object content)
	{
	}

	public virtual void AfterTranslation(Language language)
	{
	}
}
