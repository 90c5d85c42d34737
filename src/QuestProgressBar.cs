using UnityEngine;

/// <summary>
/// A quest's progress: the fill grows along x to the share of the target reached, and the text reads "current/max".
/// </summary>
public class QuestProgressBar : MonoBehaviour
{
	public TextMeshWrapper ProgressText;
	/// <summary>The bar's fill, scaled along x from 0 (nothing done) to 1 (completed).</summary>
	public Transform Fill;

	private float progress;

	/// <summary>Shows the quest's progress; with fromZero the fill starts empty, for Animate to fill it.</summary>
	public void SetProgress(QuestData quest, bool fromZero)
	{
		progress = Mathf.Clamp01((float)quest.CurrentProgress / quest.MaxProgress);
		ProgressText.Text = quest.CurrentProgress + "/" + quest.MaxProgress;
		SetFill(fromZero ? 0f : progress);
	}

	/// <summary>Fills the bar to the progress over time seconds (from empty with fromZero), then calls onFinish.</summary>
	public void Animate(bool fromZero, float time, ActionDelegate onFinish)
	{
		StartCoroutine(Fill_(fromZero ? 0f : Fill.localScale.x, time, onFinish));
	}

	private System.Collections.IEnumerator Fill_(float from, float time, ActionDelegate onFinish)
	{
		for (float t = 0f; t < time; t += Time.deltaTime)
		{
			SetFill(Mathf.Lerp(from, progress, t / time));
			yield return null;
		}
		SetFill(progress);
		if (onFinish != null)
		{
			onFinish();
		}
	}

	/// <summary>Puts the text over the bar's middle.</summary>
	public void FitToResolution()
	{
		ProgressText.transform.localPosition = new Vector3(0f, 0f, -0.01f);
	}

	private void SetFill(float share)
	{
		Fill.localScale = new Vector3(share, Fill.localScale.y, Fill.localScale.z);
	}
}
