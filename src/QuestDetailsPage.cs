using System;
using UnityEngine;

/// <summary>
/// The page of one quest: its name, description, progress and reward, with the claim and "go" buttons at the bottom
/// and a close button. The tab that shows it (QuestTab, ZoomedQuestTableElement) handles the buttons' events.
/// </summary>
public class QuestDetailsPage : MonoBehaviour
{
	public TextMeshWrapper TitleText;
	public TextMeshWrapper DescriptionText;
	public TextMeshWrapper RewardText;
	public QuestProgressBar ProgressBar;
	public MenuElement ClaimButton;
	public MenuElement GoToButton;
	public MenuElement CloseQuestDetailsButton;

	private QuestData quest;
	private bool bottomButtonsVisible = true;

	public QuestData GetQuest()
	{
		return quest;
	}

	/// <summary>Fills the page; of the bottom buttons, claim shows for a completed quest and "go" for one in progress.</summary>
	public void SetQuest(QuestData questData)
	{
		quest = questData;
		TitleText.Text = LanguageManager.Instance.Text[Sheet.Quests, quest.TextIdQuestName];
		DescriptionText.Text = QuestInterface.FillQuestText(quest, LanguageManager.Instance.Text[Sheet.Quests, quest.TextIdQuestLongDescription]);
		// Within the tab's content box, 1.96 wide at its narrowest.
		TextHelper.WrapLines(DescriptionText, 1.8f);
		RewardText.Text = RewardDescription();
		ProgressBar.SetProgress(quest, false);
		SetBottomButtonsVisible(bottomButtonsVisible);
	}

	public void SetBottomButtonsVisible(bool visible)
	{
		bottomButtonsVisible = visible;
		ClaimButton.gameObject.SetActive(visible && quest != null && quest.IsCompleted() && !quest.IsClaimed);
		GoToButton.gameObject.SetActive(visible && quest != null && !quest.IsCompleted());
	}

	public void SetCloseButtonVisibility(bool visible)
	{
		CloseQuestDetailsButton.gameObject.SetActive(visible);
	}

	/// <summary>Claims the quest (QuestInterface.ClaimPrize); onFinish gets whether it was claimed, so the page may close.</summary>
	public void ClaimQuest(Action<bool> onFinish)
	{
		QuestInterface.ClaimPrize(quest, delegate(bool claimed)
		{
			if (claimed)
			{
				SetQuest(quest);
			}
			onFinish(claimed);
		});
	}

	/// <summary>Stops the progress bar's filling.</summary>
	public void CancelRewardAnimations()
	{
		ProgressBar.StopAllCoroutines();
	}

	/// <summary>Places the progress bar's text.</summary>
	public void FitToResolution()
	{
		ProgressBar.FitToResolution();
	}

	/// <summary>The page's buttons are the tab's to handle; the page itself takes no events.</summary>
	public void ProcessEvent(MenuElement element, MenuEvent evt)
	{
	}

	/// <summary>Shows the page (with the progress filling unless immediately), then calls onFinish.</summary>
	public void Show(ActionDelegate onFinish, bool immediately = false, float time = 0.25f)
	{
		gameObject.SetActive(true);
		if (!immediately && quest != null)
		{
			ProgressBar.SetProgress(quest, true);
			ProgressBar.Animate(true, time, null);
		}
		if (onFinish != null)
		{
			onFinish();
		}
	}

	public void Hide(ActionDelegate onFinish, bool immediately = false, float time = 0.25f)
	{
		gameObject.SetActive(false);
		if (onFinish != null)
		{
			onFinish();
		}
	}

	/// <summary>The reward's amounts: the award's gold and diamonds (shards), or its type.</summary>
	private string RewardDescription()
	{
		Award award = AwardsInterface.GetAwardById(quest.RewardId);
		switch (award.Type)
		{
			case AwardType.Gold:
			case AwardType.Shard:
				return "+" + award.parameters[0];
			default:
				return award.Type.ToString();
		}
	}
}
