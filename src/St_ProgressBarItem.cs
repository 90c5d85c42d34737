/*
 * Rebuilds a statistics tab as a stack of comparison bars each time it receives new data.
 * SetElement destroys the bars from the previous call, creates one bar from the prefab for each
 * requested statistic, and fills it from the current user's ranked statistics. It then parents
 * each bar to this item and stacks the bars under the title. Awake must run before SetElement,
 * because SetElement relies on the rows list existing.
 */
using UnityEngine;

public class St_ProgressBarItem : StatisticTabItem
{
	public St_SingleProgressBar St_TextRowItemPrefab;

	/// <summary>
	/// Holds the bars created by the latest SetElement call; this item owns them and destroys them
	/// on the next call.
	/// </summary>
	private System.Collections.Generic.List<St_SingleProgressBar> rows;

	private int numberOfRows;

	/// <summary>
	/// Spacing between bars, as a fraction of the background width, interpolated between the 3:4
	/// and 9:16 aspect-ratio values.
	/// </summary>
	private float offsetFromTitleProc => ConvertHelper.LerpBetween(0.142f, 0.105f, ConvertHelper.AspectRatio.ar3_4, ConvertHelper.AspectRatio.ar9_16);

	private float firstOffsetFromTitleProc => ConvertHelper.LerpBetween(0.135f, 0.12f, ConvertHelper.AspectRatio.ar3_4, ConvertHelper.AspectRatio.ar9_16);

	public void Awake()
	{
		rows = new System.Collections.Generic.List<St_SingleProgressBar>();
	}

	protected override void SetElement(DynamicTableElementData data)
	{
		StatisticTabItemData statisticTabItemData = (StatisticTabItemData)data;
		numberOfRows = statisticTabItemData.representedValues.Count;
		// Walks backwards so that RemoveAt does not shift indices that are still to be visited.
		for (int num = rows.Count - 1; num >= 0; num--)
		{
			Object.Destroy(rows[num].gameObject);
			rows.RemoveAt(num);
		}
		rows.Clear();
		for (int i = 0; i < numberOfRows; i++)
		{
			rows.Add(Object.Instantiate(St_TextRowItemPrefab.gameObject).GetComponent<St_SingleProgressBar>());
			// Any statistic other than WIN_LOSE_RATIO gets the damage bar.
			if (statisticTabItemData.representedValues[i] == StatisticIndex.WIN_LOSE_RATIO)
			{
				// Wins and losses are each measured against total ranked games. The ratio is
				// floored before "%" is added, so 66.7 shows as "66%". The game count replaces [X]
				// in the label.
				rows[rows.Count - 1].SetUpComparisonObject(UserInterface.CurrentUser.statistics.WinsInRankingGame, UserInterface.CurrentUser.statistics.NumberOfRankingGame, UserInterface.CurrentUser.statistics.LoosesInRankingGame, UserInterface.CurrentUser.statistics.NumberOfRankingGame, UserInterface.CurrentUser.statistics.LoosesInRankingGame.ToString(), UserInterface.CurrentUser.statistics.WinsInRankingGame.ToString(), LanguageManager.Instance.Text[Sheet.Interface, 565], LanguageManager.Instance.Text[Sheet.Interface, 564], Mathf.Floor((float)UserInterface.CurrentUser.statistics.WinLoseRatio) + "%", backGround, LanguageManager.Instance.Text[Sheet.Interface, 562] + "<size=[R]> " + LanguageManager.Instance.Text[Sheet.Interface, 563].Replace("[X]", UserInterface.CurrentUser.statistics.NumberOfRankingGame.ToString()) + "</size>", isProgressive: true, roundValues: false, numberAsPercentage: false, isTime: false);
			}
			else
			{
				// Both damage values are measured against their sum, so 300 dealt and 100 taken
				// each fill part of a total of 400.
				rows[rows.Count - 1].SetUpComparisonObject(UserInterface.CurrentUser.statistics.BiggestDamageInflictedInRanking, UserInterface.CurrentUser.statistics.BiggestDamageInflictedInRanking + UserInterface.CurrentUser.statistics.BiggestDamageRecivedInRanking, UserInterface.CurrentUser.statistics.BiggestDamageRecivedInRanking, UserInterface.CurrentUser.statistics.BiggestDamageInflictedInRanking + UserInterface.CurrentUser.statistics.BiggestDamageRecivedInRanking, UserInterface.CurrentUser.statistics.BiggestDamageRecivedInRanking.ToString(), UserInterface.CurrentUser.statistics.BiggestDamageInflictedInRanking.ToString(), LanguageManager.Instance.Text[Sheet.Interface, 567], LanguageManager.Instance.Text[Sheet.Interface, 566], LanguageManager.Instance.Text[Sheet.Interface, 568], backGround, string.Empty, isProgressive: false, roundValues: false, numberAsPercentage: false, isTime: false);
			}
			rows[rows.Count - 1].gameObject.transform.parent = base.transform;
			// Zeroes the local position after parenting, so the later moves start from the
			// parent's origin.
			rows[rows.Count - 1].gameObject.transform.localPosition = Vector3.zero;
		}
		SetUpTitle(LanguageManager.Instance.Text[Sheet.Interface, statisticTabItemData.mainItemNameId]);
		// Offsets are negated so that bars move downward, and they scale with the background
		// width.
		Vector3 inOffset = new Vector3(0f, (0f - PositionHelper.GetSize(backGround).x) * offsetFromTitleProc, 0f);
		Vector3 inOffset2 = new Vector3(0f, (0f - PositionHelper.GetSize(backGround).x) * firstOffsetFromTitleProc, 0f);
		// Needs at least one represented value, since rows[0] is read here.
		PositionHelper.AdjustElement(rows[0].gameObject, PositionHelper.Top, mainNameText.gameObject, new Vector3(0.5f, 0f, 0f), Axis.X);
		PositionHelper.Move(rows[0].gameObject, inOffset2, Axis.Y);
		for (int j = 1; j < numberOfRows; j++)
		{
			PositionHelper.AdjustElement(rows[j].gameObject, PositionHelper.Top, mainNameText.gameObject, new Vector3(0.5f, 0f, 0f), Axis.X);
			// Bar j moves by inOffset times (j+1). With a width of 1000 and a fraction of 0.105,
			// bar 1 drops 210 and bar 2 drops 315.
			PositionHelper.Move(rows[j].gameObject, inOffset * (j + 1), Axis.Y);
		}
	}
}
