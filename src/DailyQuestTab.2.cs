/*
 * Runs a tavern submenu tab that shows the current daily quests in a carousel, a horizontally
 * scrolling table of point-based reward tiers, a cycle timer, a points counter and an info line.
 * OnLoad and OnReload rebuild the carousel and refill the rewards table from DailyQuestInterface,
 * then scroll the table toward the player's points; OnReload also keeps the centred quest across
 * the rebuild. FitToResolution lays out backgrounds, masks and timer relative to the camera and
 * parent menus, while SetTexts sizes the counter and info text. Menu events go to the carousel
 * first and are then handled here for tooltips, card picking, reward claims and the counter.
 * Claims, finished quests and daily cycle events all lead back to OnReload.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DailyQuestTab : TavernSubmenuTab
{
    /// <summary>
    /// Recreated from TaskScrollPrefab on every load and reload; the old instance is destroyed
    /// first.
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
    /// Created on the first UpdateTimer call under TimerRoot; later calls only change its end time.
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
    /// Created once by CreateRewardsTable in OnLoad; reloads refill this same instance, and
    /// OnUnload clears its table.
    /// </summary>
    private DailyQuestRewardsTable DailyTaskRewards;

    /// <summary>
    /// Created in OnLoad, so OnMenuEvent relies on OnLoad having run before any tooltip event.
    /// </summary>
    private Tooltip myTooltip;

    /// <summary>
    /// Interpolates between a layout tuned for 3:4 screens and one for 9:16; the rewards and info
    /// text positions below use the same pattern.
    /// </summary>
    private Vector3 CarouselPosition
    {
        get
        {
            return ConvertHelper.LerpBetween(new Vector3(0, 1.17f, -0.5f), new Vector3(0, 1.25f, -0.5f), ConvertHelper.AspectRatio.ar3_4, ConvertHelper.AspectRatio.ar9_16);
        }
    }

    private Vector3 RewardsPosition
    {
        get
        {
            return ConvertHelper.LerpBetween(new Vector3(0.5f, 0.39f, 0), new Vector3(0.5f, 0.41f, 0), ConvertHelper.AspectRatio.ar3_4, ConvertHelper.AspectRatio.ar9_16);
        }
    }

    private Vector3 InfoTextPosition
    {
        get
        {
            return ConvertHelper.LerpBetween(new Vector3(0, -0.23f, -0.3f), new Vector3(0, -0.15f, -0.3f), ConvertHelper.AspectRatio.ar3_4, ConvertHelper.AspectRatio.ar9_16);
        }
    }

    private float PaperWidth
    {
        get
        {
            // Assumes the parent menu is a QuestMenu.
            return (ParentMenu as QuestMenu).PaperWidth;
        }
    }

    private float TimerTextSize
    {
        get
        {
            // 3f * 25 / 24 evaluates to 3.125.
            return 3f * 25/24;
        }
    }

    /// <summary>
    /// Daily quest data is set up here before OnLoad reads it; render queue 3000 puts both mask
    /// materials in Unity's transparent queue.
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
    /// The rewards table must exist before ShowMyRewards reads its cells; with onEnter true it
    /// first offsets the table so it animates in. TargetToQuest(1) centres the middle column, the
    /// Normal quest.
    /// </summary>
    public override void OnLoad()
    {
        CreateTaskScroll();
        CreateRewardsTable();
        UpdateTimer();

        ShowMyRewards();
        TaskScroll.TargetToQuest(1);

        InitializeTooltip();
        SetTexts();
    }

    /// <summary>
    /// The centred index is read before CreateTaskScroll destroys the old carousel. Passing false
    /// reuses the table created by OnLoad, and ShowMyRewards(false) scrolls from wherever the table
    /// already is.
    /// </summary>
    public override void OnReload()
    {
        int CenterItemIndex = TaskScroll.GetCenterQuestIndex();

        CreateTaskScroll();
        CreateRewardsTable(false);
        UpdateTimer();

        ShowMyRewards(false);
        TaskScroll.TargetToQuestImmediately(CenterItemIndex);

        SetTexts();
    }

    public override void OnUnload()
    {
        // Only the cells are cleared; the table object itself is kept for the next load.
        DailyTaskRewards.Table.Clear();
    }

    public override void FitToResolution()
    {
        // Centre gradient width is the tavern scroll background width minus a 0.18–0.2 margin
        // chosen by aspect ratio, with height 2.
        BackgroundGradientCenter.transform.localScale = new Vector3((ParentMenu.Parent as TavernMenu).PaperScroll.ScrollBackgroundWidth - ConvertHelper.LerpBetween(0.18f, 0.2f, ConvertHelper.AspectRatio.ar3_4, ConvertHelper.AspectRatio.ar9_16), 2f, 1);
        BackgroundGradientLeft.transform.localScale = BackgroundGradientLeft.transform.localScale.getWithZ(2f);
        BackgroundGradientRight.transform.localScale = BackgroundGradientRight.transform.localScale.getWithZ(2f);

        BackgroundGradientCenter.transform.localPosition = new Vector3(0, 0, 2);
        // The centre gradient is pinned to the camera at RewardsPosition and the side gradients
        // then hang off its left and right edges, so it must be placed first.
        PositionHelper.AdjustElement(BackgroundGradientCenter, PositionHelper.Top, MainMenuManager.Instance.MenuCamera, RewardsPosition, Axis.X, Axis.Y);
        PositionHelper.AdjustElement(BackgroundGradientLeft, PositionHelper.Right, BackgroundGradientCenter, PositionHelper.Left, Axis.Y);
        PositionHelper.AdjustElement(BackgroundGradientRight, PositionHelper.Left, BackgroundGradientCenter, PositionHelper.Right, Axis.Y);

        Counter.SetActive(false);
        // Paper is scaled to PaperWidth on X while keeping its aspect; Counter is kept inactive
        // until this sizing and placing are done.
        PositionHelper.AdjustSizePerserveAspect(BackgroundPaper, PositionHelper.GetCompoundSize, MainMenuManager.Instance.MenuCamera.gameObject, PositionHelper.GetSizeFromCamera, Axis.X, PaperWidth, PositionHelper.Resize, Axis.X, Axis.Y);
        PositionHelper.AdjustElement(BackgroundPaper, PositionHelper.Center, BackgroundGradientCenter, PositionHelper.Top, Axis.X, Axis.Y);
        // After centring on the gradient's top edge the paper is raised by 46% of its own height
        // and pulled forward to z -0.25.
        BackgroundPaper.transform.localPosition = BackgroundPaper.transform.localPosition.addToY(PositionHelper.GetCompoundSize(BackgroundPaper).y * 0.46f).getWithZ(-0.25f);
        Counter.SetActive(true);

        // The point at 50%/70% of TimerRoot's bounds is pinned to the bottom of the quest menu's
        // top paper.
        PositionHelper.AdjustCompound(TimerRoot.gameObject, new Vector3(0.5f, 0.7f, 1), (ParentMenu as QuestMenu).TopPaper, PositionHelper.Bottom, Axis.X, Axis.Y);
        TimerRoot.transform.localPosition = TimerRoot.transform.localPosition.getWithZ(0);

        PositionHelper.AdjustElement(RewardsDepthMaskLeft, PositionHelper.Right, BackgroundGradientCenter, PositionHelper.Left, Axis.X, Axis.Y);
        PositionHelper.AdjustElement(RewardsDepthMaskRight, PositionHelper.Left, BackgroundGradientCenter, PositionHelper.Right, Axis.X, Axis.Y);
        // Both masks sit beside the centre gradient and half a unit in front of it in z.
        RewardsDepthMaskLeft.transform.localPosition = RewardsDepthMaskLeft.transform.localPosition.getWithZ(BackgroundGradientCenter.transform.localPosition.z - 0.5f);
        RewardsDepthMaskRight.transform.localPosition = RewardsDepthMaskRight.transform.localPosition.getWithZ(RewardsDepthMaskLeft.transform.localPosition.z);
    }

    public override void AfterTranslation()
    {
        SetTexts();
    }

    public override void OnMenuEvent(MenuElement element, MenuEvent evt)
    {
        // The carousel sees every event first, so it can track press duration and handle its own
        // buttons.
        TaskScroll.OnMenuEvent(element, evt);
        
        // SpecialValue 3 shows and 1 hides the tooltip on "Pick" elements; 2 is a click.
        if (element.name.Contains("Pick") && evt.Type == MenuEventType.Special && evt.SpecialValue == 3)
        {
            myTooltip.Show(element.gameObject, Vector3.zero, Tooltip.Orientation.N, LanguageManager.Instance.Text[Sheet.Interface, 842]);
        }
        if (element.name.Contains("Pick") && evt.Type == MenuEventType.Special && evt.SpecialValue == 1)
        {
            myTooltip.Hide();
        }
        // Contains is case-sensitive, so this lowercase "pick" test is separate from the "Pick"
        // tooltip tests above.
        if (element.name.Contains("pick") && evt.Type == MenuEventType.Special && evt.SpecialValue == 2)
        {
            ReplaceCardWithChosen(element);
        }
        // Only buttons inside an AwardTableElement claim here; the carousel's own button check
        // needs a DailyQuestElement parent instead.
        if(element is RectangleButton && !element.name.Contains("pick") && evt.Type == MenuEventType.Special && evt.SpecialValue == 2)
        {
            AwardTableElement tableElement =  element.transform.GetComponentInParent<AwardTableElement>();
            if (tableElement != null)
            {
                tableElement.ClaimReward();
            }
        }
        // Tapping the counter scrolls the rewards table back to the player's current points.
        if (element.gameObject == Counter && evt.Type == MenuEventType.Special && evt.SpecialValue == 2)
        {
            ShowMyRewards(false);
        }
    }

    public override string GetName()
    {
        return LanguageManager.Instance.Text[Sheet.Interface, 784];
    }

    public override void SwitchTo()
    {
        // The tab is rebuilt before the claim dialog, whose confirm reloads it again after
        // claiming.
        OnReload();
        if (DailyQuestInterface.IsClaimNeeded())
        {
            ShowRewardsToClaimDialog();
        }
    }

    /// <summary>
    /// Scans tier columns from 1 to find the first with more points than the player, then places
    /// the view between the last reached tier and that one. Example: tiers 10, 20, 30 and 15 points
    /// stop the scan at column 2, giving t = (15-10)/(20-10) = 0.5, midway between columns 1 and 2.
    /// At 30 or more the scan runs past the end and the view sits on the last tier.
    /// </summary>
    public void ShowMyRewards(bool onEnter = true)
    {
        int DailyPoints = DailyQuestInterface.PointsClaimed;
        
        Vector2 position = DailyTaskRewards.Table.MinPosition;
        AwardTableData lastTierPassed = null;
        AwardTableData nextTierPassed = null;

        int tier = 0;
        while (true)
        {
            lastTierPassed = DailyTaskRewards.Table.GetCellData(++tier, 0) as AwardTableData;
            // Stops at a missing cell or the first tier above the player's points, so tier ends
            // one column past the last reached tier.
            if (lastTierPassed == null || lastTierPassed.Points > DailyPoints) break;
        }
        
        lastTierPassed = DailyTaskRewards.Table.GetCellData(tier - 1, 0) as AwardTableData;
        nextTierPassed = DailyTaskRewards.Table.GetCellData(tier, 0) as AwardTableData;

        if (lastTierPassed != null)
        {
            // The scan guarantees nextTierPassed.Points > DailyPoints here, and with DailyPoints >
            // lastTierPassed.Points the divisor below is positive.
            if(nextTierPassed != null && DailyPoints > lastTierPassed.Points)
            {
                position = Vector3.Lerp(DailyTaskRewards.Table.GetCellPosition(tier - 1, 0), DailyTaskRewards.Table.GetCellPosition(tier, 0), (float)(DailyPoints - lastTierPassed.Points) / (nextTierPassed.Points - lastTierPassed.Points));
            }
            else
            {
                position = DailyTaskRewards.Table.GetCellPosition(tier - 1, 0);
            }
            // Shifted by half the visible width to match the Min/MaxPositionCorrect offsets set in
            // CreateRewardsTable.
            position -= new Vector2(DailyTaskRewards.Table.VisiblePartWidth * 0.5f, 0f);
        }

        if(onEnter)
        {
            // On entry the table first jumps to 1.2 times the target x so TargetToPosition visibly
            // scrolls into place.
            DailyTaskRewards.Table.Position = new Vector2(position.x * 1.2f, DailyTaskRewards.Table.Position.y);
        }
        DailyTaskRewards.Table.TargetToPosition(position);
    }

    public void ResetRewardsPosition()
    {
        // Jumps straight to MaxPosition with no animation.
        DailyTaskRewards.Table.Position = DailyTaskRewards.Table.MaxPosition;
    }

    /// <summary>
    /// A pending claim shows the dialog, whose confirm reloads; otherwise the tab reloads at once.
    /// </summary>
    public void OnDailyEvent(DailyQuestCycleEvent evt)
    {
        if(DailyQuestInterface.IsClaimNeeded())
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

    private void InitializeTooltip()
    {
        myTooltip = Tooltip.Create();
        myTooltip.tooltipRelativeWidth = ConvertHelper.LerpBetween(0.5f, 0.25f, ConvertHelper.AspectRatio.ar3_4, ConvertHelper.AspectRatio.ar9_16);
    }

    /// <summary>
    /// The award's parameters[1] holds the card list id and parameters[2], if present, the card
    /// picked before; an id missing from the list falls back to index 0. The list is sorted before
    /// the lookup and before its cards go to the window.
    /// </summary>
    private void ReplaceCardWithChosen(MenuElement element)
    {
        AwardHolder holder = element.transform.GetComponentInParent<AwardHolder>();
        int cardListId = holder.GetAward().parameters[1];
        CardsListData cardList = CardsListsInterface.GetCardListByID(cardListId);
        cardList.SortByRarityAndRisk();
        int pickedIndex = 0;
        if (holder.GetAward().parameters.Count > 2)
        {
            pickedIndex = cardList.cardsIds.IndexOf(holder.GetAward().parameters[2]);
            pickedIndex = pickedIndex == -1 ? 0 : pickedIndex;
        }

        // The AwardTableElement is expected to be the holder's direct parent.
        AwardTableElement tableElement = holder.transform.parent.GetComponent<AwardTableElement>();

        CardChooseWindow.ShowForDailyTask(new List<CardData>(cardList.GetCardsData(false)), CardChooseWindow.ButtonMode.Choose, pickedIndex, (tableElement.Data as AwardTableData).Points, (CardData choosenCard) =>
            {
                // A null card means the window closed without a choice; only the top menu refresh
                // below runs then.
                if (choosenCard != null)
                {
                    SwrveEventsDictionary.TAVERN_CARD_PICKER_CHOOSE_CARD.post();
                    
                    Award newAward = holder.GetAward();
                    // Inserting at 2 pushes any earlier pick to index 3, so the lookup above finds
                    // the newest pick next time.
                    newAward.parameters.Insert(2, choosenCard.Id);

                    Debug.LogError("Do nagrody: " + newAward.iD + " dodano karte: " + choosenCard.Id + " " + (tableElement.Data as AwardTableData).Points + " " + holder.slot);

                    // The rebuilt holder replaces the old one in the same slot; the button change
                    // and saved pick below use it.
                    holder = tableElement.ReplaceRewardAtSlot(holder.GetCreator().GetAward(newAward), holder.slot);
                    holder.ChangeMyButtonState("Change", ProcedurallyColoredButton.ColorSet.Red, ButtonState.Active, false);

                    AwardTableData tierData = tableElement.Data as AwardTableData;
                    if (tierData != null)
                    {
                        DailyQuestRewardsTier tier = tierData.RewardsTier;
                        if (tier != null)
                        {
                            // Saves the pick by tier and slot so it is used later.
                            DailyQuestInterface.SetPickedCardId(tier, holder.slot, choosenCard.Id);
                        }
                    }
                }
                    // Runs after both a choice and a cancel.
                    MainMenuManager.Instance.TopMenu.RetrieveElements();
            });
    }

    /// <summary>
    /// Destroying first avoids two carousels under this tab; a claim inside the new carousel
    /// reloads the whole tab.
    /// </summary>
    private void CreateTaskScroll()
    {
        if(TaskScroll != null)
        {
            Destroy(TaskScroll.gameObject);
        }
        TaskScroll = Instantiate(TaskScrollPrefab).GetComponent<DailyTaskScroll>();
        TaskScroll.transform.parent = transform;
        TaskScroll.CreateCarousel();
        TaskScroll.transform.localPosition = CarouselPosition;
        TaskScroll.SetOnClaimDelegate(OnReload);
    }

    /// <summary>
    /// Only the first call creates and initialises the table; later calls rebuild its data from the
    /// current reward cycle.
    /// </summary>
    private void CreateRewardsTable(bool first = true)
    {
        if(first)
        {
            DailyTaskRewards = new DailyQuestRewardsTable();
            DailyTaskRewards.Init();
        }

        DailyTaskRewards.CreateDataFromDaily(new List<DailyQuestRewardsTier>(DailyQuestInterface.GetCurrentRewardsCycle().RewardTiers.Values));
        DailyTaskRewards.FitToBox(BackgroundGradientCenter);

        // Scroll limits are widened by half the visible width on each side, matching the offset in
        // ShowMyRewards.
        DailyTaskRewards.Table.MinPositionCorrect = new Vector2(-DailyTaskRewards.Table.VisiblePartWidth * 0.5f, 0);
        DailyTaskRewards.Table.MaxPositionCorrect = new Vector2(DailyTaskRewards.Table.VisiblePartWidth * 0.5f, 0);
        DailyTaskRewards.Table.transform.localPosition = DailyTaskRewards.Table.transform.localPosition.getWithZ(-0.3f);
    }

    /// <summary>
    /// SecondTimeText is set to 0.55 × 3.125 ≈ 1.72, smaller than the timer text.
    /// </summary>
    private void UpdateTimer()
    {
        if(timer == null)
        {
            timer = TimerComponent.Create(TimerRoot.transform, TimerTextSize, DailyQuestInterface.GetQuestsCycleEndTime());
        }
        else
        {
            timer.ChangeTime(DailyQuestInterface.GetQuestsCycleEndTime());
        }
        timer.SetSize(TimerTextSize);
        timer.transform.localPosition = new Vector3(0, 0.058f, -0.1f);

        SecondTimeText.ScreenCharacterSize = 0.55f * TimerTextSize;
    }

    private void SetTexts()
    {
        CounterText.Text = DailyQuestInterface.PointsClaimed.ToString();
        CounterText.ScreenCharacterSize = 3;

        GridTexture grid = Counter.GetComponent<GridTexture>();
        grid.RowHeights[1] = PositionHelper.GetCompoundSize(CounterIcon).y;
        // Column width is icon width plus text width plus one icon height as padding, but never
        // less than three icon heights; e.g. height 0.2 with icon 0.2 and text 0.1 gives 0.5,
        // raised to 0.6.
        grid.ColumnWidths[1] = PositionHelper.GetSize(CounterIcon).x + PositionHelper.GetSize(CounterText.gameObject).x + grid.RowHeights[1];
        if (grid.RowHeights[1] * 3 > grid.ColumnWidths[1]) grid.ColumnWidths[1] = grid.RowHeights[1]*3;
        grid.Recreate();
        PositionHelper.AdjustElement(CounterIcon, PositionHelper.Center, Counter, PositionHelper.Center, Axis.X, Axis.Y);
        CounterIcon.transform.localPosition = new Vector3(0, 0, -0.05f);
        // The text's left edge goes to 150% across the icon's width, half an icon past its right
        // edge.
        PositionHelper.AdjustElement(CounterText.gameObject, PositionHelper.Left, CounterIcon, new Vector3(1.5f, 0.5f, 0f), Axis.X, Axis.Y);

        // The icon moves left by half the combined icon and text width so the pair is centred in
        // the counter.
        CounterIcon.transform.localPosition = new Vector3((PositionHelper.GetSize(CounterIcon).x + PositionHelper.GetSize(CounterText.gameObject).x) * -0.5f, 0, -0.01f);

        // Remaining time to the reward cycle end uses the synchronised server time; e.g. 2 days 5
        // hours gives Days 2 and the first text with [X] set to 2, while under one day gives the
        // other text.
        TimeSpan howLong = TimeSpan.FromSeconds(DailyQuestInterface.GetRewardCycleEndTime().Subtract(SmartfoxScheduler.Instance.GetSynchronizedTime()).TotalSeconds);
        InfoText.Text = howLong.Days > 0 ? LanguageManager.Instance.Text[Sheet.Interface, 786].Replace("[X]", howLong.Days.ToString()) : LanguageManager.Instance.Text[Sheet.Interface, 787];
        InfoText.DefinedColor = TextMeshWrapper.ColorTable.Brown;
        // Lines are wrapped to 60% of the menu camera's width.
        TextHelper.WrapLines(InfoText, 0.6f * PositionHelper.GetSize(MainMenuManager.Instance.MenuCamera).x);
        InfoText.transform.localPosition = InfoTextPosition;

        PositionHelper.AdjustElement(InfoTextLeftOrnament, new Vector3(1.1f, 0.5f, 0), InfoText.gameObject, PositionHelper.Left, Axis.X, Axis.Y);
        PositionHelper.AdjustElement(InfoTextRightOrnament, new Vector3(-0.1f, 0.5f, 0), InfoText.gameObject, PositionHelper.Right, Axis.X, Axis.Y);

        SecondTimeText.Text = LanguageManager.Instance.Text[Sheet.Interface, 785];
    }

    /// <summary>
    /// Only button 1 claims; it reloads once the dialog's hide finishes. Button 0's label is set
    /// after Show.
    /// </summary>
    private void ShowRewardsToClaimDialog()
    {
        (MainMenuManager.Instance.dialogs[1] as DialogBox).Show(LanguageManager.Instance.Text[Sheet.Interface, 824], LanguageManager.Instance.Text[Sheet.Interface, 825], (DialogWindow dg, int button) =>
        {
            if (button == 1)
            {
                DailyQuestInterface.ClaimCurrencyAndRewards();
                (dg as DialogBox).Hide(() =>
                {
                    OnReload();
                });
            }
        }, DialogBox.ab.One);
        (MainMenuManager.Instance.dialogs[1] as DialogBox).SetTextForButton(0, LanguageManager.Instance.Text[Sheet.Interface, 823]);
    }
    
}
