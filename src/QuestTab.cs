/*
 * Drives the quest tab in two modes, chosen by QuestInterface.IsFirstUserFlowCompleted. Once the
 * flow is complete, QuestDynamicTable lists the current quests, and tapping one opens
 * questDetailsPage inside questContentBox. Opening runs ShowQuestDetails, then the box's open
 * animation, then OnContentBoxOpen, which fills the page. Closing runs CloseQuestDetails, then the
 * page's Hide, then the box's Hide, then OnContentBoxClose, which calls the callback kept in
 * onCloseDetailsFinished. During the flow, ZoomedQuestDynamicTable shows only the first flow
 * quest, and BottomQuestBar switches between claim and go-to. Initialize must run before any other
 * override, because it creates the box and page they all use.
 */
using System;
using ST;
using UnityEngine;

/// <summary>
/// Quest tab in tavern menu.
/// </summary>
public class QuestTab : TavernSubmenuTab
{
	public GameObject QuestDetailsPrefab;
	public QuestTable QuestDynamicTable;
	public ZoomedQuestTable ZoomedQuestDynamicTable;
	public QuestBottomBar BottomQuestBar;

	/// <summary>
	/// Passed to FitForeground, which puts the content box at local z -2.0 * 2.2 = -4.4 and the
	/// fader 0.001 past it.
	/// </summary>
	private float foregroundOffsetZ = -2.0f;

	private ContentBox questContentBox;
	private QuestDetailsPage questDetailsPage;
	private QuestData questDataShown;
	private ActionDelegate onCloseDetailsFinished;
	private QuestDetailsPage fufQuestDetailsPage;

	/// <summary>
	/// Both endpoints are equal, so the table anchor is (0.5, 0) on every aspect ratio between 3:4
	/// and 9:16.
	/// </summary>
	private Vector3 questTablePosition
	{
		get
		{
			return ConvertHelper.LerpBetween
			(
				new Vector3(0.5f, 0.000f),
				new Vector3(0.5f, 0.000f),
				ConvertHelper.AspectRatio.ar3_4,
				ConvertHelper.AspectRatio.ar9_16
			);
		}
	}
	/// <summary>
	/// Relative screen position of the details box, blended between a 3:4 and a 9:16 screen. It is
	/// applied both when fitting and every time details open.
	/// </summary>
	private Vector3 contentBoxPosition
	{
		get
		{
			return ConvertHelper.LerpBetween
			(
				new Vector3(0.5f, 0.428f),
				new Vector3(0.5f, 0.442f),
				ConvertHelper.AspectRatio.ar3_4,
				ConvertHelper.AspectRatio.ar9_16
			);
		}
	}
	/// <summary>
	/// Only x and y are used, as the box's width and height in FitForeground.
	/// </summary>
	private Vector3 contentBoxSize
	{
		get
		{
			return ConvertHelper.LerpBetween
			(
				new Vector3(1.96f, 3.12f),
				new Vector3(2.50f, 2.99f),
				ConvertHelper.AspectRatio.ar3_4,
				ConvertHelper.AspectRatio.ar9_16
			);
		}
	}
	/// <summary>
	/// On-screen anchor of the bottom bar relative to the bottom scroll; its y is the same for both
	/// aspect ratios.
	/// </summary>
	private Vector3 QuestBottomPaperPosition
	{
		get
		{
			return new Vector3(0.5f, ConvertHelper.LerpBetween(0.89f, 0.89f, ConvertHelper.AspectRatio.ar3_4, ConvertHelper.AspectRatio.ar9_16), 0);
		}
	}

	/// <summary>
	/// These shortcuts assume the parent menu is a QuestMenu whose parent is a TavernMenu;
	/// otherwise the `as` casts give null and the property access throws.
	/// </summary>
	private TouchMenuManager MenuManager { get { return ParentMenu.Parent.MenuManager; } }
	private AvatarPart Avatar { get { return ParentMenu.Parent.Avatar; } }
	private MenuHeader Header { get { return ParentMenu.Parent.Header; } }
	private PaperScrollBackground PaperBackground { get { return (ParentMenu.Parent as TavernMenu).PaperScroll; } }
	private GameObject Fader { get { return (ParentMenu as QuestMenu).Fader; } }

	/// <summary>
	/// Must precede FitToResolution, OnLoad and event handling, since they all dereference
	/// questContentBox and questDetailsPage.
	/// </summary>
	public override void Initialize()
	{
		PrepareQuestDetails();
	}

	public override void FitToResolution()
	{
		FitForeground(foregroundOffsetZ);

		// Fit dynamic main quest table.
		QuestDynamicTable.Position = Vector2.zero;
		// The table is anchored to the top scroll, then shifted left by half its visible width.
		PositionHelper.AdjustElement(QuestDynamicTable.gameObject, PositionHelper.Top, (ParentMenu as QuestMenu).ParentMenu.PaperScroll.TopScroll, questTablePosition, Axis.X, Axis.Y);
		QuestDynamicTable.transform.localPosition = QuestDynamicTable.transform.localPosition.getWithX(QuestDynamicTable.GetVisibleArea().x * (-0.5f));

		// Fit dynamic zoomed quest table.
		ZoomedQuestDynamicTable.Position = Vector2.zero;
		PositionHelper.AdjustElement(ZoomedQuestDynamicTable.gameObject, PositionHelper.Top, (ParentMenu as QuestMenu).ParentMenu.PaperScroll.TopScroll, Vector3.zero, Axis.X, Axis.Y);
		ZoomedQuestDynamicTable.transform.localPosition = ZoomedQuestDynamicTable.transform.localPosition.getWithX(ZoomedQuestDynamicTable.VisiblePartWidth * (-0.5f));

		// Fit bottom bar.
		BottomQuestBar.FitToResolution((ParentMenu as QuestMenu).PaperWidth);
		// Places the bar 0.1 further along z than the bottom scroll before positioning it in x and
		// y.
		BottomQuestBar.transform.position = BottomQuestBar.transform.position.getWithZ(((ParentMenu.Parent as TavernMenu).PaperScroll.BottomScroll.transform.position.z + 0.1f));
		PositionHelper.AdjustElement(BottomQuestBar.gameObject, PositionHelper.Bottom, (ParentMenu.Parent as TavernMenu).PaperScroll.BottomScroll, QuestBottomPaperPosition, Axis.X, Axis.Y);

		// Save positions.
		Vector3 onscreenPosition = BottomQuestBar.transform.localPosition;
		PositionHelper.AdjustElement(BottomQuestBar.gameObject, PositionHelper.Bottom, (ParentMenu.Parent as TavernMenu).PaperScroll.BottomScroll, new Vector3(0.5f, 0.0f, 1f), Axis.X, Axis.Y);
		Vector3 offscreenPosition = BottomQuestBar.transform.localPosition;
		BottomQuestBar.SetPositions(onscreenPosition, offscreenPosition);
		// The bar starts hidden; SwitchTo or ReloadQuestTable slides it in during the flow.
		BottomQuestBar.HideImmediately();
	}

	public override void OnLoad()
	{
		// Closes without animation first, so a box left open on the last unload never stays
		// visible. Then the table reloads with the fade-in and progress-bar animation.
		CloseQuestDetails(true);
		ReloadQuestTable(true);
	}

	public override void OnUnload()
	{
		// Stops reward animations still running on the details page, then marks the listed quests
		// as seen.
		questDetailsPage.CancelRewardAnimations();
		SetCurrentQuestsAsSeen();
	}

	/// <summary>
	/// Every trigger below reacts to Special events whose SpecialValue is 2. Input goes to the
	/// avatar only while the details box is closed, and to the details page only while it is open.
	/// </summary>
	public override void OnMenuEvent(MenuElement element, MenuEvent evt)
	{
		if (!questContentBox.IsShown)
		{
			Avatar.ProcessEvent(element, evt);
		}
		else
		{
			questDetailsPage.ProcessEvent(element, evt);
		}

		if (!QuestInterface.IsFirstUserFlowCompleted && fufQuestDetailsPage != null)
		{
			fufQuestDetailsPage.ProcessEvent(element, evt);
		}

		// During the flow, the bottom bar's state decides whether its single button claims the
		// zoomed quest or goes to its screen.
		if (element.gameObject == BottomQuestBar.QuestButton.gameObject && evt.Type == MenuEventType.Special && evt.SpecialValue == 2)
		{
			if (BottomQuestBar.CurrentState == QuestBottomBar.State.ClaimButton)
			{
				HandleClaim();
			}
			else if (BottomQuestBar.CurrentState == QuestBottomBar.State.GoToButton)
			{
				if (fufQuestDetailsPage != null)
				{
					GoToQuest(fufQuestDetailsPage.GetQuest());
                }
            }
		}

		if (element.gameObject == questDetailsPage.ClaimButton.gameObject && evt.Type == MenuEventType.Special && evt.SpecialValue == 2)
		{
			HandleClaim();
		}
		if (element.gameObject == questDetailsPage.GoToButton.gameObject && evt.Type == MenuEventType.Special && evt.SpecialValue == 2)
		{
			GoToQuest(questDetailsPage.GetQuest());
		}
		// The `!IsShown` check stops a second details box opening over the current one.
		if (!questContentBox.IsShown && element.name.Contains("QuestTableElement") && evt.Type == MenuEventType.Special && evt.SpecialValue == 2)
		{
			QuestTableElement questTableElement = element.gameObject.GetComponent<QuestTableElement>();
			ShowQuestDetails(questTableElement.GetQuestData());
		}
		if (element.gameObject == questDetailsPage.CloseQuestDetailsButton.gameObject && evt.Type == MenuEventType.Special && evt.SpecialValue == 2)
		{
			ReloadQuestTable();
			CloseQuestDetails();

			// Synchronizes only when the page now holds a quest that is not equal to the one that
			// was opened.
			if (questDetailsPage.GetQuest() != null && !questDetailsPage.GetQuest().Equals(questDataShown))
			{
				QuestInterface.Synchronize();
			}
		}
	}

	public override void AfterTranslation()
	{
		QuestDynamicTable.ReinitializeElements();
	}

	public override string GetName()
	{
		return LanguageManager.Instance.Text[Sheet.Interface, 805];
	}

	public void ShowBottom()
	{
		BottomQuestBar.Show(0.1f);
	}

	public void HideBottom()
	{
		BottomQuestBar.Hide(0.05f);
	}

	/// <summary>
	/// Claims on the details page during normal play, or on the zoomed page during the flow.
	/// Nothing happens if the zoomed page was never created.
	/// </summary>
	void HandleClaim()
	{
		QuestDetailsPage questDetailsPage = QuestInterface.IsFirstUserFlowCompleted ? this.questDetailsPage : fufQuestDetailsPage;

		if (questDetailsPage != null)
		{
			// Captured before claiming, so the callback can tell whether this claim finished the
			// flow. If it was false before and true after, the table reloads with animation; if it
			// was already true, it reloads without.
			bool fufQuestsCompletedBeforeClaim = QuestInterface.IsFirstUserFlowCompleted;

			questDetailsPage.ClaimQuest((bool shouldCloseQuestPage) =>
			{
				if (QuestInterface.IsFirstUserFlowCompleted)
				{
					ReloadQuestTable(!fufQuestsCompletedBeforeClaim);
				}
				else
				{
					// Still in the flow: only the bar's state is refreshed here, from whether the
					// first remaining flow quest is completed. With no quests left, the state
					// stays unchanged.
					var fufQuests = QuestInterface.GetCurrentQuestsByGroup(QuestGroup.FirstUserFlow);

					if (fufQuests.Count > 0)
					{
						QuestData quest = fufQuests[0];
						QuestBottomBar.State state = quest.IsCompleted() ?
							QuestBottomBar.State.ClaimButton
							: QuestBottomBar.State.GoToButton;
						BottomQuestBar.SetState(state);
					}

					UpdateQuestsNotVisitedCounter();
				}

				// The page closes only when the claim asks for it and the normal list is in use.
				if (shouldCloseQuestPage && QuestInterface.IsFirstUserFlowCompleted)
				{
					CloseQuestDetails();
				}
				MenuManager.SortElements();
			});
		}
	}

	/// <summary>
	/// Set all current visible quests to states "Shown".
	/// </summary>
	public void SetCurrentQuestsAsSeen()
	{
		// Only quests that QuestTable would display are marked. The server is synchronized once,
		// and only if at least one quest changed.
		var currentQuests = QuestInterface.GetCurrentQuests(true);
		var changedQuests = 0;
		
		for (int i = 0; i < currentQuests.Count; i++)
		{
			QuestData questData = currentQuests[i];

			if (QuestTable.CanQuestBeAddedToTable(questData))
			{
				if (!questData.HadDescriptionDisplayed())
				{
					questData.SetDescriptionWasDisplayed(true);
					changedQuests++;
				}
			}
		}

		if (changedQuests > 0)
		{
			UpdateQuestsNotVisitedCounter();

			// Send info to server.
			QuestInterface.Synchronize();
		}
	}

	/// <summary>
	/// Sets the avatar's local z to -4.9 normally, or to -2.51 while the details box is open.
	/// </summary>
	private void SetAvatarPartPositionInFront(bool setInFront = true)
	{
		Avatar.transform.localPosition = Avatar.transform.localPosition.getWithZ(setInFront ? -4.9f : -2.51f);
	}

	/// <summary>
	/// The navigation is deferred to the close callback, so the target screen opens only after the
	/// details box has finished closing. A deck that fails the check only shows the incorrect-deck
	/// message.
	/// </summary>
	private void GoToQuest(QuestData questData)
	{
		if (QuestHelper.CanGoToQuestScreenWithCurrentDeck(questData))
		{
			CloseQuestDetails(false, () =>
			{
				QuestHelper.GoToQuestTargetScreen(questData);
			});
		}
		else
		{
			CardMenuHelper.InformAboutIncorrectDeck();
		}
	}

	private void PositionObjectLocalZ(GameObject gobj, float positionZ)
	{
		gobj.transform.localPosition = new Vector3(gobj.transform.localPosition.x, gobj.transform.localPosition.y, positionZ);
	}

	/// <summary>
	/// The order matters: the box is created and configured, the page is instantiated, the box is
	/// rebuilt, and the page is hidden at once. Only then is the page set as the box's content,
	/// with OnContentBoxOpen and OnContentBoxClose as its callbacks.
	/// </summary>
	private void PrepareQuestDetails()
	{
		// Create quest details content box.
		questContentBox = ContentBox.Create();
		questContentBox.transform.parent = this.transform;
		questContentBox.showTime = 0.3f;
		questContentBox.hideTime = 0.2f;
		questContentBox.TopOrnament = ContentBox.OrnamentModeSpecial.Off;
		questContentBox.BottomOrnament = ContentBox.OrnamentModeSpecial.Off;

        // Instantiate quest card.
        GameObject questDetailsObject = (GameObject)GameObject.Instantiate(QuestDetailsPrefab);
		questDetailsPage = questDetailsObject.GetComponent<QuestDetailsPage>();
		questDetailsPage.gameObject.transform.parent = this.transform;

        // Recreate content box.
        questContentBox.Recreate();

		// Prepare quest details page. (create gameobjects if needed, scale them to content box).
		questDetailsPage.Hide(null, true);

		// Set content of content box.
		questContentBox.SetContent(questDetailsPage.gameObject, Vector3.zero, OnContentBoxOpen, false, OnContentBoxClose);
	}

	private void OnContentBoxOpen()
	{
		// Read before the page is filled or the counter updated, so it reflects the state from
		// before this opening.
		bool questIsShownForFirstTime = !questDataShown.HadDescriptionDisplayed();

		// The close button is shown only outside the flow; during the flow the page stays open.
		questDetailsPage.CloseQuestDetailsButton.gameObject.SetActive(QuestInterface.IsFirstUserFlowCompleted);
		PositionHelper.AdjustElement(questDetailsPage.gameObject, PositionHelper.Center, MainMenuManager.Instance.MenuCamera, PositionHelper.Center, Axis.X, Axis.Y);

		Vector3 detailsPossition = questContentBox.gameObject.transform.position;
		// Scales z by 1.01 to put the page just past the box; for example, -4.4 becomes -4.444.
		detailsPossition.z *= 1.01f;
		questDetailsPage.gameObject.transform.position = detailsPossition;
		MenuManager.SortElements();

		questDetailsPage.SetQuest(questDataShown);
		questDetailsPage.FitToResolution();
		UpdateQuestsNotVisitedCounter();

		questDetailsPage.Show(() =>
		{
			if (questIsShownForFirstTime)
			{
				// Mark quest as seen and send to server.
				QuestInterface.Synchronize();
			}
		});
	}

	/// <summary>
	/// Ends the animated close. The page is parked at (999, 999, 999), the fader is switched off
	/// and input is re-enabled after CloseQuestDetails disabled it. Then any stored callback runs.
	/// </summary>
	private void OnContentBoxClose()
	{
		questDetailsPage.CloseQuestDetailsButton.gameObject.SetActive(false);
		questDetailsPage.transform.position = new Vector3(999f, 999f, 999f);

		Fader.SetActive(false);
		Fader.GetComponent<MenuEventEater>().IsTransparent = true;
		InputManager.Instance.SetEnabled(true);

		if (onCloseDetailsFinished != null)
		{
			onCloseDetailsFinished();
		}

		SetAvatarPartPositionInFront(true);
	}

	/// <summary>
	/// A null quest only logs a warning and opens nothing. Otherwise the quest is remembered for
	/// OnContentBoxOpen, and the fader is enabled and made non-transparent until OnContentBoxClose
	/// reverses it.
	/// </summary>
	private void ShowQuestDetails(QuestData questData)
	{
		if (questData == null)
		{
			TDebug.LogWarning("QuestMenu::ShowQuestDetails questData is null");
			return;
		}

		questDataShown = questData;

		Fader.SetActive(true);
		Fader.GetComponent<MenuEventEater>().IsTransparent = false;

		PositionHelper.AdjustElement(questContentBox.gameObject, PositionHelper.Center, MainMenuManager.Instance.MenuCamera, contentBoxPosition, Axis.X, Axis.Y);
		questContentBox.Show();
		questContentBox.StartOpenAnimation();
		SetAvatarPartPositionInFront(false);
	}

	public void CloseQuestDetails(bool hideImmediately = false, ActionDelegate onCloseQuestDetails = null)
	{
		// The immediate path undoes everything at once and runs the callback synchronously. It
		// never waits for OnContentBoxClose.
		if (hideImmediately)
		{
			questDetailsPage.gameObject.transform.position = new Vector3(999f, 999f, 999f);
			questDetailsPage.Hide(null, true);
			questContentBox.HideImmediately();
			Fader.SetActive(false);
			Fader.GetComponent<MenuEventEater>().IsTransparent = true;
			questDetailsPage.CloseQuestDetailsButton.gameObject.SetActive(false);

            if (onCloseQuestDetails != null)
            {
                onCloseQuestDetails();
            }

			SetAvatarPartPositionInFront(true);
		}
		else
		{
			// The animated path stores the callback and blocks input. It hides the page and then
			// the box, and OnContentBoxClose restores input and runs the callback.
			onCloseDetailsFinished = onCloseQuestDetails;
			InputManager.Instance.SetEnabled(false);

			questDetailsPage.Hide(() =>
			{
				questContentBox.Hide();
			});
		}
	}

	public void ReloadQuestTable(bool showAnimation = false)
	{
		// Set before the tables are filled, so the new elements read it.
		QuestTableElement.ShouldAnimateProgressBar = showAnimation;

		// Normal play shows the full list, clears the zoomed table, and slides the bar out before
		// deactivating it.
		if (QuestInterface.IsFirstUserFlowCompleted)
		{
			QuestDynamicTable.SetContent(QuestInterface.GetCurrentQuests());

			if (showAnimation)
			{
				AnimateAlphaChangeForQuestTable(0f, 1f, 0.25f);
			}

			ZoomedQuestDynamicTable.Clear();
			BottomQuestBar.Hide(0.01f, () =>
			{
				BottomQuestBar.gameObject.SetActive(false);
			});
		}
		else
		{
			// Flow mode shows only the first flow quest and keeps its zoomed page for claims and
			// go-to. The bar is shown even if the list is empty.
			var fufQuests = QuestInterface.GetCurrentQuestsByGroup(QuestGroup.FirstUserFlow);

			if (fufQuests.Count > 0)
			{
				// Show zoomed table.
				QuestData quest = fufQuests[0];
				ZoomedQuestDynamicTable.SetContent(quest);
				fufQuestDetailsPage = ZoomedQuestDynamicTable.GetZoomedQuestDetails();

				// Show bottom bar.
				QuestBottomBar.State state = quest.IsCompleted() ?
					QuestBottomBar.State.ClaimButton
					: QuestBottomBar.State.GoToButton;

				BottomQuestBar.SetState(state);
			}

			BottomQuestBar.gameObject.SetActive(true);
			BottomQuestBar.Show(0.1f);
		}

		UpdateQuestsNotVisitedCounter();
	}

	private void UpdateQuestsNotVisitedCounter()
	{
	}

	/// <summary>
	/// Puts the fader 0.001 along z from the box, then refits the page to the new box size.
	/// </summary>
	private void FitForeground(float offsetZ)
	{
		// Fit quest details box.
		PositionObjectLocalZ(questContentBox.gameObject, offsetZ * 2.2f);
		questContentBox.SetSize(contentBoxSize.x, contentBoxSize.y);
		PositionHelper.AdjustElement(questContentBox.gameObject, PositionHelper.Center, MainMenuManager.Instance.MenuCamera, contentBoxPosition, Axis.X, Axis.Y);

		// Fit fader.
		Fader.transform.localPosition = new Vector3(0f, 0f, questContentBox.transform.localPosition.z + 0.001f);
		
		// Fit quest details page.
		questDetailsPage.FitToResolution();
	}

	/// <summary>
	/// Sizes any button or event-eater touch box on the object to the object's measured size.
	/// </summary>
	private void FitTouchBoxesToSize(GameObject gobj)
	{
		ProcedurallyAnimatedButton pab = gobj.GetComponent<ProcedurallyAnimatedButton>();
		if (pab != null)
		{
			pab.TouchBoxHeight = PositionHelper.GetSize(gobj).y;
			pab.TouchBoxWidth = PositionHelper.GetSize(gobj).x;
		}

		MenuEventEater mee = gobj.GetComponent<MenuEventEater>();
		if (mee != null)
		{
			mee.TouchBoxHeight = PositionHelper.GetSize(gobj).y;
			mee.TouchBoxWidth = PositionHelper.GetSize(gobj).x;
		}
	}

	public void AnimateAlphaChangeForQuestTable(float fromAlpha, float toAlpha, float time, ActionDelegate onFinish = null)
	{
		ST.RecursiveVisibilityTransform g = new ST.RecursiveVisibilityTransform(fromAlpha, toAlpha, time);
		// onFinish runs once the transform manager reports OnListFinished for the table.
		TransformManager.Instance.AddTransform(QuestDynamicTable.gameObject, (id, obj, transform, t) =>
		{
			if (t == TransformEventType.OnListFinished)
			{
				if (onFinish != null)
				{
					onFinish();
				}
			}
		}, g);
	}

	private void SwitchHelp()
	{
	}

	/// <summary>
	/// The bar is shown again on switching to the tab only during the flow, since the normal list
	/// does not use it.
	/// </summary>
	public override void SwitchTo()
	{
		if (!QuestInterface.IsFirstUserFlowCompleted)
		{
			ShowBottom();
		}
	}

	private void CreateRandomQuests()
	{
	}
}
