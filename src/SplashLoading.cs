/*
 * Drives a loading screen. Initialize fits the background to the loading camera, sets the depth
 * mask's render queue to 3000, then zeroes progress and hides every renderer in VisibleObjects.
 * The shown and hidden callbacks toggle those renderers. OnContentChanged turns each message or
 * progress value into text, a percentage label and bar state.
 */
using UnityEngine;

public class SplashLoading : LoadingExecutor
{
	public tk2dSprite Background;
	public TextMeshWrapper Text;
	public TextMeshWrapper ValueText;
	
	[SerializeField]
	private tk2dSprite ProgressBar;
	[SerializeField]
	private GameObject DepthMask;
	
	public Color emptyColor;
	public Color fullColor;

	public GameObject[] VisibleObjects;
	
	public override void Initialize()
	{
		Background.GetComponent<MeshFilter>().mesh.RecalculateBounds();
		PositionHelper.AdjustSizePerserveAspect(Background.gameObject, Loading.Instance.LoadingCamera, Axis.Y, 1.0f, Axis.X, Axis.Y);
		PositionHelper.AdjustElement(Background.gameObject, PositionHelper.Center, Loading.Instance.LoadingCamera, PositionHelper.Center, Axis.X, Axis.Y);
		
		DepthMask.GetComponent<Renderer>().material.renderQueue = 3000;
		
		SetProgress(0);
		SetVisible(false, false);
	}

	public override void OnThisLoadingShown()
	{
		SetVisible(true, true);
	}
	
	public override void OnThisLoadingHidden()
	{
		SetVisible(false, true);
	}
	
	public delegate int GetIntDelegate();
	
	/// <summary>
	/// Takes a string, a tuple whose delegate returns 0–100 (45 gives "45%" and progress 0.45), or
	/// a tuple with a 0–1 float (0.456 gives "46%"). A plain string or unknown content leaves
	/// ValueText as it was.
	/// </summary>
	public override void OnContentChanged(object content)
	{
		if (content is string)
		{
			Text.Text = content as string;
		}
		else if (content is Tuple<string, GetIntDelegate>)
		{
			var content_tuple = content as Tuple<string, GetIntDelegate>;
			int value = content_tuple.Item2();
			
			Text.Text = content_tuple.Item1;
			ValueText.Text = value.ToString() + "%";
			SetProgress(0.01f * value);
		}
		else if (content is Tuple<string, float>)
		{
			var content_tuple = content as Tuple<string, float>;
			Text.Text = content_tuple.Item1;
			ValueText.Text = Mathf.RoundToInt(100.0f * content_tuple.Item2).ToString() + "%";
			SetProgress(content_tuple.Item2);
		}
		else
		{
			Text.Text = string.Empty;
			SetProgress(0);
		}
		
		// Any "[X]%" placeholder is removed from the message, whichever branch set it.
		Text.Text = Text.Text.Replace("[X]%", string.Empty);
	}
	
	private void SetVisible(bool visible, bool anim)
	{
		for (int i = 0; i < VisibleObjects.Length; i++)
		{
			VisibleObjects[i].GetComponent<Renderer>().enabled = visible;
	    }
	}	
	
	private void SetProgress(float progress)
	{
		ProgressBar.color = Color.Lerp(emptyColor, fullColor, progress);
		// Progress 0 to 1 slides the depth mask along local X from 0 to 8.42, with z fixed at
		// 0.01. Both Lerps clamp, so values outside 0–1 stop at the ends.
		DepthMask.transform.localPosition = Vector3.Lerp(new Vector3(0, 0, 0.01f), new Vector3(8.42f, 0, 0.01f), Mathf.Lerp(0.0f, 1.0f, progress));
	}
	
}
