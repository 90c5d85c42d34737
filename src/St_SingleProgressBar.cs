using System.Collections;
using UnityEngine;

/// <summary>
/// One comparison row of a statistics tab: two bars, each filled to its value against its maximum, with each value's
/// text and label, a text between the bars and the row's title. With isProgressive the bars fill over FillTime
/// instead of at once. The values come as finished texts, so roundValues, numberAsPercentage and isTime change
/// nothing that the row shows.
/// </summary>
public class St_SingleProgressBar : MonoBehaviour
{
	public tk2dSprite FirstBar;
	public tk2dSprite SecondBar;
	public TextMeshWrapper FirstValueText;
	public TextMeshWrapper SecondValueText;
	public TextMeshWrapper FirstLabel;
	public TextMeshWrapper SecondLabel;
	public TextMeshWrapper CenterText;
	public TextMeshWrapper TitleText;
	public float FillTime = 0.5f;

	public void SetUpComparisonObject(float firstValue, float firstMax, float secondValue, float secondMax, string secondValueText, string firstValueText,
		string secondLabel, string firstLabel, string centerText, GameObject background, string title, bool isProgressive, bool roundValues, bool numberAsPercentage, bool isTime)
	{
		FirstValueText.Text = firstValueText;
		SecondValueText.Text = secondValueText;
		FirstLabel.Text = firstLabel;
		SecondLabel.Text = secondLabel;
		CenterText.Text = centerText;
		TitleText.Text = title;
		float first = firstMax > 0 ? firstValue / firstMax : 0;
		float second = secondMax > 0 ? secondValue / secondMax : 0;
		if (isProgressive)
		{
			StartCoroutine(Fill(first, second));
		}
		else
		{
			SetFill(first, second);
		}
	}

	private IEnumerator Fill(float first, float second)
	{
		for (float time = 0; time < FillTime; time += Time.deltaTime)
		{
			SetFill(first * time / FillTime, second * time / FillTime);
			yield return null;
		}
		SetFill(first, second);
	}

	private void SetFill(float first, float second)
	{
		FirstBar.scale = new Vector3(first, 1, 1);
		SecondBar.scale = new Vector3(second, 1, 1);
	}
}
