/*
 * Builds the daily-quest tab: a carousel of the current quests (a DailyTaskScroll) and a reward
 * track (a DailyQuestRewardsTable) that scrolls to the player's claimed points, laid out to suit
 * the screen's aspect ratio. OnLoad creates both once. Later claims, finished quests, cycle events
 * and tab switches all go through Reload, which rebuilds the carousel, refills the same reward
 * table and restores the carousel focus and track position. Menu events go to the carousel first
 * and are then matched here by element name and special value, to show tooltips, zoom cards, open
 * the card picker or claim a tier. When a claim is pending, a dialog claims everything and reloads
 * once it closes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class DailyQuestTab : TavernSubmenuTab
{
	/// <summary>
	/// Recreated on every Reload by CreateTaskScroll. The previous instance is destroyed, so
	/// references to it must not be kept.
	/// </summary>
	private DailyTaskScroll TaskScroll;

	[SerializeField]
	private GameObject TaskScrollPrefab;

	[SerializeField]
	private TextMeshWrapper InfoText;

	[SerializeField]
	private GameObject InfoTextLeftOrnament;

	[SerializeField]
	private GameObject InfoTextRightOrnament;

	[SerializeField]
	private TextMeshWrapper CounterText;

	[SerializeField]
	private GameObject BackgroundGradientCenter;

	[SerializeField]
	private GameObject BackgroundGradientLeft;

	[SerializeField]
	private GameObject BackgroundGradientRight;

	[SerializeField]
	private GameObject BackgroundPaper;

	[SerializeField]
	private GameObject BackgroundPaperLine;

	[SerializeField]
	private GameObject Counter;

	[SerializeField]
	private GameObject CounterIcon;

	[SerializeField]
	private GameObject CounterArrow;

	/// <summary>
	/// Created on the first UpdateTimer call and reused afterwards, with only its end time changed.
	/// </summary>
	private TimerComponent timer;

	[SerializeField]
	private GameObject TimerRoot;

	[SerializeField]
	private TextMeshWrapper SecondTimeText;

	[SerializeField]
	private GameObject RewardsDepthMaskLeft;

	[SerializeField]
	private GameObject RewardsDepthMaskRight;

	/// <summary>
	/// Created once in OnLoad. Reload refills this same instance instead of replacing it, and
	/// OnUnload clears its table.
	/// </summary>
	private DailyQuestRewardsTable DailyTaskRewards;

	private Tooltip myTooltip;

	/// <summary>
	/// This and the two position properties below give one value for 3:4 screens and one for 9:16
	/// screens. ConvertHelper.LerpBetween picks between them for the current aspect ratio.
	/// </summary>
	private Vector3 CarouselPosition
	{
		get
		{
			return ConvertHelper.LerpBetween(new Vector3(0f, 1.17f, -0.5f), new Vector3(0f, 1.16f, -0.5f), ConvertHelper.AspectRatio.ar3_4, ConvertHelper.AspectRatio.ar9_16);
		}
	}

	/// <summary>
	/// Scale of the carousel, set once its cells are made (each cell keeps its world size when the pool parents it):
	/// its cells, with their badges and buttons, fill the space between the timer and the counter.
	/// </summary>
	private float CarouselScale
	{
		get
		{
			return 1.3f;
		}
	}

	private Vector3 RewardsPosition
	{
		get
		{
			return ConvertHelper.LerpBetween(new Vector3(0.5f, 0.39f, 0f), new Vector3(0.5f, 0.41f, 0f), ConvertHelper.AspectRatio.ar3_4, ConvertHelper.AspectRatio.ar9_16);
		}
	}

	private Vector3 InfoTextPosition
	{
		get
		{
			return ConvertHelper.LerpBetween(new Vector3(0f, -0.23f, -0.3f), new Vector3(0f, -0.15f, -0.3f), ConvertHelper.AspectRatio.ar3_4, ConvertHelper.AspectRatio.ar9_16);
		}
	}

	private float PaperWidth
	{
		get
		{
			// Assumes the parent menu is a QuestMenu. Otherwise the cast yields null and the
			// property access throws.
			return (ParentMenu as QuestMenu).PaperWidth;
		}
	}

	private float TimerTextSize
	{
		get
		{
			return 3.125f;
		}
	}

	/// <summary>
	/// Gives both depth masks the same material render queue, so they draw in a fixed order
	/// relative to the reward table.
	/// </summary>
	public override void Initialize()
	{
		DailyQuestInterface.InitDailyQuestsFirstTime();
		InfoTextLeftOrnament.GetComponent<tk2dSprite>().color = Color.gray;
		InfoTextRightOrnament.GetComponent<tk2dSprite>().color = Color.gray;
		RewardsDepthMaskLeft.GetComponent<Renderer>().material.renderQueue = 3000;
		RewardsDepthMaskRight.GetComponent<Renderer>().material.renderQueue = 3000;
	}

	/// <summary>
	/// The order matters. ShowMyRewards and TargetToQuest need the scroll and table built just
	/// above, and OnMenuEvent needs the tooltip created here. TargetToQuest(1) centres the middle
	/// column, the Normal quest in the three-column carousel.
	/// </summary>
	public override void OnLoad()
	{
		CreateTaskScroll();
		CreateRewardsTable(DailyTaskRewards == null);
		UpdateTimer();
		ShowMyRewards();
		TaskScroll.TargetToQuest(1);
		InitializeTooltip();
		SetTexts();
		DailyQuestInterface.OnDailyQuestEvent += OnDailyEvent;
	}

	void OnDestroy()
	{
		DailyQuestInterface.OnDailyQuestEvent -= OnDailyEvent;
	}

	public override void OnReload()
	{
		Reload(true);
	}

	/// <summary>
	/// Empties the reward table but keeps the object, so a later Reload can call
	/// CreateRewardsTable(false) on it.
	/// </summary>
	public override void OnUnload()
	{
		DailyQuestInterface.OnDailyQuestEvent -= OnDailyEvent;
		DailyTaskRewards.Table.Clear();
	}

	/// <summary>
	/// Lays out the tab relative to the tavern paper scroll. The centre gradient is sized to the
	/// scroll width minus a small margin and placed first, because the side gradients, the paper
	/// and both depth masks are all positioned against its edges.
	/// </summary>
	public override void FitToResolution()
	{
		BackgroundGradientCenter.transform.localScale = new Vector3((ParentMenu.Parent as TavernMenu).PaperScroll.ScrollBackgroundWidth - ConvertHelper.LerpBetween(0.18f, 0.2f, ConvertHelper.AspectRatio.ar3_4, ConvertHelper.AspectRatio.ar9_16), 2f, 1f);
		BackgroundGradientLeft.transform.localScale = BackgroundGradientLeft.transform.localScale.getWithZ(2f);
		BackgroundGradientRight.transform.localScale = BackgroundGradientRight.transform.localScale.getWithZ(2f);
		BackgroundGradientCenter.transform.localPosition = new Vector3(0f, 0f, 2f);
		PositionHelper.AdjustElement(BackgroundGradientCenter, PositionHelper.Top, MainMenuManager.Instance.MenuCamera, RewardsPosition, Axis.X, Axis.Y);
		PositionHelper.AdjustElement(BackgroundGradientLeft, PositionHelper.Right, BackgroundGradientCenter, PositionHelper.Left, Axis.Y);
		PositionHelper.AdjustElement(BackgroundGradientRight, PositionHelper.Left, BackgroundGradientCenter, PositionHelper.Right, Axis.Y);
		// Counter is kept inactive while the paper is sized and placed, then switched back on.
		Counter.SetActive(false);
		PositionHelper.AdjustSizePerserveAspect(BackgroundPaper, PositionHelper.GetCompoundSize, MainMenuManager.Instance.MenuCamera.gameObject, PositionHelper.GetSizeFromCamera, Axis.X, PaperWidth, PositionHelper.Resize, Axis.X, Axis.Y);
		PositionHelper.AdjustElement(BackgroundPaper, PositionHelper.Center, BackgroundGradientCenter, PositionHelper.Top, Axis.X, Axis.Y);
		// Raises the paper by 46% of its own compound height; for example, a height of 2 moves it
		// up 0.92.
		BackgroundPaper.transform.localPosition = BackgroundPaper.transform.localPosition.addToY(PositionHelper.GetCompoundSize(BackgroundPaper).y * 0.46f).getWithZ(-0.25f);
		Counter.SetActive(true);
		PositionHelper.AdjustElement(RewardsDepthMaskLeft, PositionHelper.Right, BackgroundGradientCenter, PositionHelper.Left, Axis.X, Axis.Y);
		PositionHelper.AdjustElement(RewardsDepthMaskRight, PositionHelper.Left, BackgroundGradientCenter, PositionHelper.Right, Axis.X, Axis.Y);
		// Both masks sit 0.5 lower in z than the centre gradient, the right one copying the left
		// one's z.
		RewardsDepthMaskLeft.transform.localPosition = RewardsDepthMaskLeft.transform.localPosition.getWithZ(BackgroundGradientCenter.transform.localPosition.z - 0.5f);
		RewardsDepthMaskRight.transform.localPosition = RewardsDepthMaskRight.transform.localPosition.getWithZ(RewardsDepthMaskLeft.transform.localPosition.z);
	}

	/// <summary>
	/// Runs after a language change. Carousel cells and reward cells are rebuilt so their texts
	/// re-measure, then the counter and info texts are laid out again.
	/// </summary>
	public override void AfterTranslation()
	{
		TaskScroll.Reinitialize();
		DailyTaskRewards.Table.ReinitializeElements();
		SetTexts();
	}

	/// <summary>
	/// Opens the card zoom for a card inside a reward tier. It does nothing unless the element has
	/// a Card child and its parent carries an AwardTableElement.
	/// </summary>
	private void ShouldIOpenZoom(MenuElement element)
	{
		AwardTableElement awardTableElement = element.transform.parent.GetComponent<AwardTableElement>();
		Card componentInChildren = element.GetComponentInChildren<Card>();
		if (componentInChildren != null && awardTableElement != null)
		{
			bool canBeClaimed = (awardTableElement.Data as AwardTableData).RewardsTier.CanBeClaimed;
			bool isClaimed = (awardTableElement.Data as AwardTableData).RewardsTier.IsClaimed;
			// Zoom opens only when the tier can't be claimed yet or is already claimed. A
			// claimable, unclaimed tier never opens it.
			if (!canBeClaimed || isClaimed || (!canBeClaimed && !isClaimed))
			{
				ZoomMenu.Instance.StartZoom(LanguageManager.Instance.Text[Sheet.Interface, 125], new Card[1] { componentInChildren }, componentInChildren, CardSpecialAction.None, null, null, null, null);
			}
		}
	}

	/// <summary>
	/// The carousel sees every event first. The checks below use case-sensitive name matches, so
	/// "Pick", "_Pick" and "pick" pick out different elements. Several branches can fire for one
	/// event.
	/// </summary>
	public override void OnMenuEvent(MenuElement element, MenuEvent evt)
	{
		TaskScroll.OnMenuEvent(element, evt);
		// The tooltip appears only over a "Pick" element whose button is Nonactive; special value
		// 1 on such an element hides it again.
		if (element.name.Contains("Pick") && evt.Type == MenuEventType.Special && evt.SpecialValue == 3 && element.GetComponentInChildren<RectangleButton>().state == ButtonState.Nonactive)
		{
			myTooltip.Show(element.gameObject, Vector3.zero, Tooltip.Orientation.N, LanguageManager.Instance.Text[Sheet.Interface, 842]);
		}
		if (element.name.Contains("Pick") && evt.Type == MenuEventType.Special && evt.SpecialValue == 1 && myTooltip.IsShown)
		{
			myTooltip.Hide();
		}
		if (element.name.Contains("_Pick") && evt.Type == MenuEventType.Special && evt.SpecialValue == 2)
		{
			ShouldIOpenZoom(element);
		}
		if (element.name.Contains("pick") && evt.Type == MenuEventType.Special && evt.SpecialValue == 2)
		{
			ReplaceCardWithChosen(element);
		}
		if (element.name.Contains("_Card") && evt.Type == MenuEventType.Special && evt.SpecialValue == 2)
		{
			ShouldIOpenZoom(element);
		}
		// Covers any RectangleButton except lowercase "pick" ones, so card-picker buttons don't
		// also claim the tier they sit in.
		if (element is RectangleButton && !element.name.Contains("pick") && evt.Type == MenuEventType.Special)
		{
			if (evt.SpecialValue == 2)
			{
				AwardTableElement componentInParent = element.transform.GetComponentInParent<AwardTableElement>();
				if (componentInParent != null)
				{
					componentInParent.ClaimReward();
				}
			}
		}
		// Pressing the counter scrolls the reward track back to the player's points without the
		// initial overshoot.
		if (element.gameObject == Counter && evt.Type == MenuEventType.Special && evt.SpecialValue == 2)
		{
			ShowMyRewards(false);
		}
	}

	public override string GetName()
	{
		return LanguageManager.Instance.Text[Sheet.Interface, 784];
	}

	/// <summary>
	/// Reloads first, so the tab is current even when the claim dialog then opens over it.
	/// </summary>
	public override void SwitchTo()
	{
		OnReload();
		if (DailyQuestInterface.IsClaimNeeded())
		{
			ShowRewardsToClaimDialog();
		}
	}

	/// <summary>
	/// Finds where the claimed points fall on the reward track and scrolls there. Column 0 is never
	/// tested in the loop. The loop stops at the first tier above the points, or at the end of the
	/// table. Example with tiers in columns 1–3 at 10, 20 and 40 points and 25 claimed: 10 and 20
	/// pass, 40 stops the loop at num 3. The target then lies a quarter of the way from column 2's
	/// cell (25-20 over 40-20).
	/// </summary>
	public void ShowMyRewards(bool onEnter = true)
	{
		int pointsClaimed = DailyQuestInterface.PointsClaimed;
		Vector2 vector = DailyTaskRewards.Table.MinPosition;
		AwardTableData awardTableData = null;
		AwardTableData awardTableData2 = null;
		int num = 0;
		do
		{
			awardTableData = DailyTaskRewards.Table.GetCellData(++num, 0) as AwardTableData;
		}
		while (awardTableData != null && awardTableData.Points <= pointsClaimed);
		awardTableData = DailyTaskRewards.Table.GetCellData(num - 1, 0) as AwardTableData;
		awardTableData2 = DailyTaskRewards.Table.GetCellData(num, 0) as AwardTableData;
		// If column num-1 holds no AwardTableData, the target stays at the table's MinPosition.
		if (awardTableData != null)
		{
			if (awardTableData2 != null && pointsClaimed > awardTableData.Points)
			{
				vector = Vector3.Lerp(DailyTaskRewards.Table.GetCellPosition(num - 1, 0), DailyTaskRewards.Table.GetCellPosition(num, 0), (float)(pointsClaimed - awardTableData.Points) / (float)(awardTableData2.Points - awardTableData.Points));
			}
			else
			{
				vector = DailyTaskRewards.Table.GetCellPosition(num - 1, 0);
			}
			// Offset by half the visible width, the same margin CreateRewardsTable adds to the
			// scroll limits.
			vector -= new Vector2(DailyTaskRewards.Table.VisiblePartWidth * 0.5f, 0f);
		}
		// On entry the track first jumps to 1.2 times the target x, then TargetToPosition moves it
		// back to the target.
		if (onEnter)
		{
			DailyTaskRewards.Table.Position = new Vector2(vector.x * 1.2f, DailyTaskRewards.Table.Position.y);
		}
		DailyTaskRewards.Table.TargetToPosition(new Vector2(vector.x, DailyTaskRewards.Table.Position.y));
	}

	public void ResetRewardsPosition()
	{
		DailyTaskRewards.Table.Position = DailyTaskRewards.Table.MaxPosition;
	}

	/// <summary>
	/// A pending claim opens the dialog instead of reloading; the dialog itself reloads after
	/// claiming.
	/// </summary>
	public void OnDailyEvent(DailyQuestCycleEvent evt)
	{
		if (DailyQuestInterface.IsClaimNeeded())
		{
			ShowRewardsToClaimDialog();
		}
		else
		{
			OnReload();
		}
	}

	public void OnQuestFinished(QuestData quest)
	{
		OnReload();
	}

	/// <summary>
	/// Keeps the carousel centred on the same column across the rebuild unless
	/// focusOnHardestUnclaimedQuest is set.
	/// </summary>
	public void Reload(bool focusOnHardestUnclaimedQuest = false)
	{
		int indexToTargetTo = TaskScroll.GetCenterQuestIndex();
		// The call matters for its out argument alone, which overwrites indexToTargetTo. When no
		// quest qualifies, that argument is set back to the centre index, so the result is the
		// same either way.
		if (focusOnHardestUnclaimedQuest && GetTaskScrollHardestUnclaimedQuestIndex(out indexToTargetTo))
		{
		}
		CreateTaskScroll();
		CreateRewardsTable(false);
		UpdateTimer();
		ShowMyRewards(false);
		// Snaps rather than animates, because the carousel was just recreated.
		TaskScroll.TargetToQuestImmediately(indexToTargetTo);
		SetTexts();
		// The top menu refresh goes through Scheduler at frame 1 instead of running straight away.
		Scheduler.Instance.AddTaskAtFrame(1, delegate
		{
			MainMenuManager.Instance.TopMenu.RetrieveElements();
		});
	}

	private void SetTaskScrollAtHardestUnclaimedQuest()
	{
		int indexToTargetTo;
		if (GetTaskScrollHardestUnclaimedQuestIndex(out indexToTargetTo))
		{
			TaskScroll.TargetToQuest(indexToTargetTo);
		}
	}

	/// <summary>
	/// Returns the carousel index of the completed, unclaimed quest with the highest DailyQuestType
	/// value. On a tie the earlier index wins. The index is a position in GetCurrentQuests' list.
	/// With no such quest it returns false and leaves the centre index in the out argument.
	/// </summary>
	private bool GetTaskScrollHardestUnclaimedQuestIndex(out int hardestUnclaimedQuestIndex)
	{
		hardestUnclaimedQuestIndex = TaskScroll.GetCenterQuestIndex();
		DailyQuestData dailyQuestData = null;
		List<DailyQuestData> currentQuests = TaskScroll.GetCurrentQuests();
		for (int i = 0; i < currentQuests.Count; i++)
		{
			DailyQuestData dailyQuestData2 = currentQuests[i];
			if (dailyQuestData2.IsCompleted() && !dailyQuestData2.IsClaimed())
			{
				if (dailyQuestData == null)
				{
					dailyQuestData = dailyQuestData2;
					hardestUnclaimedQuestIndex = i;
					continue;
				}
				DailyQuestType dailyQuestTypeForQuestGroup = DailyQuestInterface.GetDailyQuestTypeForQuestGroup(dailyQuestData2.GetQuestData().Group);
				DailyQuestType dailyQuestTypeForQuestGroup2 = DailyQuestInterface.GetDailyQuestTypeForQuestGroup(dailyQuestData.GetQuestData().Group);
				if (dailyQuestTypeForQuestGroup > dailyQuestTypeForQuestGroup2)
				{
					dailyQuestData = dailyQuestData2;
					hardestUnclaimedQuestIndex = i;
				}
			}
		}
		return dailyQuestData != null;
	}

	private void InitializeTooltip()
	{
		myTooltip = Tooltip.Create();
		myTooltip.tooltipRelativeWidth = ConvertHelper.LerpBetween(0.5f, 0.25f, ConvertHelper.AspectRatio.ar3_4, ConvertHelper.AspectRatio.ar9_16);
	}

	/// <summary>
	/// Opens the card picker for the reward holding this button. The award's parameters[1] is a
	/// card list ID. A parameters[2], if present, is a previous pick used as the preselected index.
	/// The list is sorted first so that index matches the order the picker shows, and an ID not in
	/// the list falls back to index 0.
	/// </summary>
	private void ReplaceCardWithChosen(MenuElement element)
	{
		AwardHolder awardHolder = element.transform.GetComponentInParent<AwardHolder>();
		int id = awardHolder.GetAward().parameters[1];
		CardsListData cardListByID = CardsListsInterface.GetCardListByID(id);
		cardListByID.SortByRarityAndRisk();
		int buttonCardIndex = 0;
		if (awardHolder.GetAward().parameters.Count > 2)
		{
			buttonCardIndex = cardListByID.cardsIds.IndexOf(awardHolder.GetAward().parameters[2]);
			buttonCardIndex = ((buttonCardIndex != -1) ? buttonCardIndex : 0);
		}
		AwardTableElement tableElement = awardHolder.transform.parent.GetComponent<AwardTableElement>();
		CardChooseWindow.ShowForDailyTask(new List<CardData>(cardListByID.GetCardsData(false)), CardChooseWindow.ButtonMode.Choose, buttonCardIndex, (tableElement.Data as AwardTableData).Points, delegate(CardData choosenCard)
		{
			if (choosenCard != null)
			{
				SwrveEventsDictionary.TAVERN_CARD_PICKER_CHOOSE_CARD.post();
				Award award = awardHolder.GetAward();
				// The new pick is inserted at index 2, ahead of any earlier pick, so the next
				// opening preselects this one.
				award.parameters.Insert(2, choosenCard.Id);
				Debug.LogError("Do nagrody: " + award.iD + " dodano karte: " + choosenCard.Id + " " + (tableElement.Data as AwardTableData).Points + " " + awardHolder.slot);
				// Reassigned to the holder that replaces the old one, so the button change and the
				// stored slot below act on the new holder.
				awardHolder = tableElement.ReplaceRewardAtSlot(awardHolder.GetCreator().GetAward(award), awardHolder.slot);
				awardHolder.ChangeMyButtonState("Change", ProcedurallyColoredButton.ColorSet.Red);
				AwardTableData awardTableData = tableElement.Data as AwardTableData;
				if (awardTableData != null)
				{
					DailyQuestRewardsTier rewardsTier = awardTableData.RewardsTier;
					if (rewardsTier != null)
					{
						DailyQuestInterface.SetPickedCardId(rewardsTier, awardHolder.slot, choosenCard.Id);
					}
				}
			}
			// Runs even when choosenCard is null.
			MainMenuManager.Instance.TopMenu.RetrieveElements();
		});
	}

	/// <summary>
	/// Destroy takes effect at the end of the frame, so the old and new carousels both exist until
	/// then. The claim callback reloads without focusing the hardest unclaimed quest.
	/// </summary>
	private void CreateTaskScroll()
	{
		if (TaskScroll != null)
		{
			UnityEngine.Object.Destroy(TaskScroll.gameObject);
		}
		TaskScroll = UnityEngine.Object.Instantiate(TaskScrollPrefab).GetComponent<DailyTaskScroll>();
		TaskScroll.transform.parent = base.transform;
		TaskScroll.CreateCarousel();
		TaskScroll.transform.localPosition = CarouselPosition;
		TaskScroll.transform.localScale = new Vector3(CarouselScale, CarouselScale, 1f);
		TaskScroll.SetOnClaimDelegate(delegate
		{
			Reload();
		});
	}

	/// <summary>
	/// With first false the table object is reused and only its data is refilled from the current
	/// reward cycle's tiers. The limits let scrolling go half the visible width past each end.
	/// </summary>
	private void CreateRewardsTable(bool first = true)
	{
		if (first)
		{
			DailyTaskRewards = new DailyQuestRewardsTable();
			DailyTaskRewards.Init();
		}
		DailyTaskRewards.CreateDataFromDaily(new List<DailyQuestRewardsTier>(DailyQuestInterface.GetCurrentRewardsCycle().RewardTiers.Values));
		DailyTaskRewards.FitToBox(BackgroundGradientCenter);
		DailyTaskRewards.Table.MinPositionCorrect = new Vector2((0f - DailyTaskRewards.Table.VisiblePartWidth) * 0.5f, 0f);
		DailyTaskRewards.Table.MaxPositionCorrect = new Vector2(DailyTaskRewards.Table.VisiblePartWidth * 0.5f, 0f);
		DailyTaskRewards.Table.transform.localPosition = DailyTaskRewards.Table.transform.localPosition.getWithZ(-0.3f);
	}

	private void UpdateTimer()
	{
		if (timer == null)
		{
			timer = TimerComponent.Create(TimerRoot.transform, TimerTextSize, DailyQuestInterface.GetQuestsCycleEndTime());
		}
		else
		{
			timer.ChangeTime(DailyQuestInterface.GetQuestsCycleEndTime());
		}
		timer.SetSize(TimerTextSize);
		timer.transform.localPosition = new Vector3(0f, 0.058f, -0.1f);
		// The second line of timer text is 55% of the timer size: 0.55 × 3.125 = 1.71875.
		SecondTimeText.ScreenCharacterSize = 0.55f * TimerTextSize;
	}

	private void SetTexts()
	{
		CounterText.Text = DailyQuestInterface.PointsClaimed.ToString();
		CounterText.ScreenCharacterSize = 3f;
		// The counter's middle cell is made as tall as the icon. Its width is icon plus text plus
		// one icon height, but at least three heights. For example, height 0.2 with widths 0.2 and
		// 0.1 gives 0.5, which is raised to 0.6.
		GridTexture component = Counter.GetComponent<GridTexture>();
		component.RowHeights[1] = PositionHelper.GetCompoundSize(CounterIcon, false).y;
		component.ColumnWidths[1] = PositionHelper.GetSize(CounterIcon).x + PositionHelper.GetSize(CounterText.gameObject).x + component.RowHeights[1];
		if (component.RowHeights[1] * 3f > component.ColumnWidths[1])
		{
			component.ColumnWidths[1] = component.RowHeights[1] * 3f;
		}
		component.Recreate();
		PositionHelper.AdjustElement(CounterIcon, PositionHelper.Center, Counter, PositionHelper.Center, Axis.X, Axis.Y);
		CounterIcon.transform.localPosition = new Vector3(0f, 0f, -0.05f);
		PositionHelper.AdjustElement(CounterText.gameObject, PositionHelper.Left, CounterIcon, new Vector3(1.5f, 0.5f, 0f), Axis.X, Axis.Y);
		// Shifts the icon left by half the icon-plus-text width, so the pair is centred in the
		// counter.
		CounterIcon.transform.localPosition = new Vector3((PositionHelper.GetSize(CounterIcon).x + PositionHelper.GetSize(CounterText.gameObject).x) * -0.5f, 0f, -0.01f);
		// Whole days left in the reward cycle, measured against the SmartFox synchronized time.
		// The count is truncated, so 2.7 days shows 2, and anything under one day uses the other
		// text.
		TimeSpan timeSpan = TimeSpan.FromSeconds(DailyQuestInterface.GetRewardCycleEndTime().Subtract(SmartfoxScheduler.Instance.GetSynchronizedTime()).TotalSeconds);
		InfoText.Text = (((int)timeSpan.TotalDays > 0) ? LanguageManager.Instance.Text[Sheet.Interface, 786].Replace("[X]", ((int)timeSpan.TotalDays).ToString()) : LanguageManager.Instance.Text[Sheet.Interface, 787]);
		InfoText.DefinedColor = TextMeshWrapper.ColorTable.Brown;
		TextHelper.WrapLines(InfoText, 0.6f * PositionHelper.GetSize(MainMenuManager.Instance.MenuCamera).x);
		InfoText.transform.localPosition = InfoTextPosition;
		PositionHelper.AdjustElement(InfoTextLeftOrnament, new Vector3(1.1f, 0.5f, 0f), InfoText.gameObject, PositionHelper.Left, Axis.X, Axis.Y);
		PositionHelper.AdjustElement(InfoTextRightOrnament, new Vector3(-0.1f, 0.5f, 0f), InfoText.gameObject, PositionHelper.Right, Axis.X, Axis.Y);
		SecondTimeText.Text = LanguageManager.Instance.Text[Sheet.Interface, 785];
		// The timer and its second line hang under the top paper, on which the tavern's tabs stand; placed once
		// both have their texts (FitToResolution runs before OnLoad makes the timer).
		PositionHelper.AdjustCompound(TimerRoot.gameObject, new Vector3(0.5f, 1f, 1f), (ParentMenu as QuestMenu).TopPaper, PositionHelper.Bottom, Axis.X, Axis.Y);
		TimerRoot.transform.localPosition = TimerRoot.transform.localPosition.getWithZ(0f);
	}

	/// <summary>
	/// Button 1 claims currency and rewards, then reloads only after the dialog has finished
	/// hiding. Any other button just closes it.
	/// </summary>
	private void ShowRewardsToClaimDialog()
	{
		(MainMenuManager.Instance.dialogs[1] as DialogBox).Show(LanguageManager.Instance.Text[Sheet.Interface, 824], LanguageManager.Instance.Text[Sheet.Interface, 825], delegate(DialogWindow dg, int button)
		{
			if (button == 1)
			{
				DailyQuestInterface.ClaimCurrencyAndRewards();
				(dg as DialogBox).Hide(delegate
				{
					OnReload();
				});
			}
		}, DialogBox.ahh.One);
		(MainMenuManager.Instance.dialogs[1] as DialogBox).SetTextForButton(0, LanguageManager.Instance.Text[Sheet.Interface, 823]);
	}
}
