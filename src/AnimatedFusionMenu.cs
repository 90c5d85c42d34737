using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// The card fusion, the card album's part on its submenu CardFusionMenu: the player drags a hero and a mercenary
/// from the gallery into their slots (FusionMenu keeps them), picks which of the mercenary's skills that fits a free
/// slot of the hero is crafted (a tap on the skill button shows the next), and starts the fusion for its gold cost.
/// The hero, with the skill, is out of the album (User.FusionCardOut) while the fusion runs: the SmartfoxScheduler
/// task "fusion" ends it after the balance's fusion time, or a speed-up for diamonds ends it at once; the hero then
/// goes back to the album and the profile is saved. NotificationManager names the fusion reminder after the
/// constants: the scheduler task it waits for, its own task and the payload of the phone notification.
/// </summary>
public class AnimatedFusionMenu : CardAlbumPart
{
	/// <summary>The SmartfoxScheduler task that ends the fusion under way.</summary>
	public const string taskName = "fusion";
	/// <summary>The task that shows the fusion notice in the game.</summary>
	public const string notificationTaskID = "fusion_notification";
	/// <summary>The phone notification's payload: the menu it belongs to and the screen in it.</summary>
	public const string pushKey = "cardalbum";
	public const string pushValue = "fusion";

	public LotteryCardSlot HeroSlot;

	public LotteryCardSlot MercenarySlot;

	/// <summary>The fusion's cost and time, or the time left while it runs.</summary>
	public TextMeshWrapper InfoText;

	public GameObject CardElementPrefab;

	/// <summary>Shows the skill to craft; a tap picks the next one.</summary>
	public RectangleButton SkillButton;

	public RectangleButton SpeedupButton;

	private CardAlbumPart.GalleryListener listener;

	private Skill skillToCraft;

	private FusionMenu Fusion
	{
		get { return ParentMenu.GetComponent<FusionMenu>(); }
	}

	private static bool IsRunning
	{
		get { return UserInterface.CurrentUser.FusionCardOut != null; }
	}

	public override void Initialize()
	{
		listener = new CardAlbumPart.GalleryListener(OnCardPress, OnCardClick, OnCardPickup, OnCardMove, OnCardRelease);
		SkillButton = RectangleButton.Create(transform, ProcedurallyColoredButton.ColorSet.Green, RectangleButton.Size.L);
		SpeedupButton = RectangleButton.Create(transform, ProcedurallyColoredButton.ColorSet.Green, RectangleButton.Size.L);
		SpeedupButton.SetWingMode(RectangleButton.WingMode.Right);
		ParentMenu.MenuManager.RetrieveElements();
	}

	/// <summary>The part is laid out while it is shown (its window comes alive with it).</summary>
	public override void FitToResolution()
	{
		if (!gameObject.activeInHierarchy)
		{
			return;
		}
		Camera camera = MainMenuManager.Instance.MenuCamera;
		FitBaseToResolution(0.95f * PositionHelper.GetSize(camera).x, 0.3f * PositionHelper.GetSize(camera).y, 0.073f);
		Background.Recreate();
		PositionHelper.AdjustElement(HeroSlot.gameObject, PositionHelper.Center, Background.gameObject, new Vector3(0.195f, 0.45f, 0f), Axis.X, Axis.Y);
		PositionHelper.AdjustElement(MercenarySlot.gameObject, PositionHelper.Center, Background.gameObject, new Vector3(0.805f, 0.45f, 0f), Axis.X, Axis.Y);
		PositionHelper.AdjustElement(SkillButton.gameObject, PositionHelper.Center, Background.gameObject, new Vector3(0.5f, 0.65f, 0f), Axis.X, Axis.Y);
		PositionHelper.AdjustElement(SpeedupButton.gameObject, PositionHelper.Center, Background.gameObject, new Vector3(0.5f, 0.25f, 0f), Axis.X, Axis.Y);
		PositionHelper.AdjustElement(InfoText.gameObject, PositionHelper.Center, Background.gameObject, new Vector3(0.5f, 0.45f, 0f), Axis.X, Axis.Y);
		SkillButton.transform.localPosition = SkillButton.transform.localPosition.getWithZ(-0.2f);
		SpeedupButton.transform.localPosition = SpeedupButton.transform.localPosition.getWithZ(-0.2f);
	}

	public override void AfterTranslation(Language language, bool firstTime)
	{
		if (!gameObject.activeInHierarchy)
		{
			return;
		}
		SpeedupButton.SetText(LanguageManager.Instance.Text[Sheet.Interface, 830]);
	}

	public override void SwitchTo(ActionDelegate onFinish = null, bool immediate = false)
	{
		FitToResolution();
		AfterTranslation(LanguageManager.Instance.CurrentLanguage, false);
		Filters.SetShowButtons(true, false);
		Filters.HideOwnedAndMatchingButtons(false);
		// A fusion that ran before a new login has lost its task: it runs again for its time.
		if (IsRunning && SmartfoxScheduler.Instance.GetTask(taskName).Action == null)
		{
			CardData result = UserInterface.CurrentUser.FusionCardOut;
			Schedule(BalanceInterface.GetCurrentBalance().GetFusionTime(UserInterface.CurrentUser, result.Skills[result.Skills.Count - 1]));
		}
		InitSlotsState();
		UpdateInterface();
		base.SwitchTo(onFinish, immediate);
	}

	public override void Leave(ActionDelegate onFinish = null, bool immediate = false)
	{
		HeroSlot.DestroyImmediately();
		MercenarySlot.DestroyImmediately();
		base.Leave(onFinish, immediate);
	}

	public override void SetAvatarPart()
	{
		Avatar.ChangeAvatarToButton(true);
		GameObjectHelper.GetAllComponentsInChildren<TextMesh>(Button.gameObject, true, true)[0].text = LanguageManager.Instance.Text[Sheet.Interface, 829];
		Button.TextVisibility = 1f;
	}

	public override Menu GetMenu()
	{
		return CardMenuHelper.CardAlbum.GetSubmenu("CardFusionMenu", false);
	}

	public override int TabTextId
	{
		get { return 829; }
	}

	public override CardAlbumPart.GalleryListener GetGalleryListener()
	{
		return listener;
	}

	public override void ResetGalleryImmediately()
	{
		Gallery.SetForgeContent(Filters.GetFilteredCards(true), UsedCards());
	}

	public override void OnFilterAction()
	{
		Gallery.Position = Gallery.MinPosition;
		ResetGalleryImmediately();
	}

	private List<CardData> UsedCards()
	{
		List<CardData> used = new List<CardData>();
		if (Fusion.Hero != null) { used.Add(Fusion.Hero); }
		if (Fusion.Mercenary != null) { used.Add(Fusion.Mercenary); }
		return used;
	}

	void Update()
	{
		if (IsRunning && InfoText.gameObject.activeInHierarchy)
		{
			float left = Mathf.Max(0f, SmartfoxScheduler.Instance.GetTask(taskName).TimeToNextRun);
			InfoText.Text = TimeSpan.FromSeconds(Mathf.CeilToInt(left)).ToString();
			SpeedupButton.SetRightWingCurrency(PurchaseCurrency.Diamonds, BalanceInterface.GetCurrentBalance().GetFusionSpeedupCost(left));
		}
	}

	public override void OnCardClick(Card card)
	{
		ParentMenu.ZoomCard(card, LanguageManager.Instance.Text[Sheet.Interface, 344]);
	}

	public override void OnCardRelease(Card card, int column, int row, DynamicTable table)
	{
		LotteryCardSlot slot = SlotUnderCard(card);
		bool hero = slot == HeroSlot && card.Data.Type == CardType.Hero && card.Data.FreeSkillSlots.Count > 0;
		bool mercenary = slot == MercenarySlot && card.Data.Type == CardType.Mercenary && card.Data.Skills.Count > 0;
		if (IsRunning || !(hero || mercenary) || slot.CardInside == card)
		{
			if (slot != null && slot.CardInside == card)
			{
				slot.PutCardToThisSlotImmediately(card);
				return;
			}
			if (HeroSlot.CardInside == card || MercenarySlot.CardInside == card)
			{
				// A card taken out of its slot goes back to the gallery.
				if (HeroSlot.CardInside == card) { HeroSlot.ReleaseCard(true); Fusion.Hero = null; }
				else { MercenarySlot.ReleaseCard(true); Fusion.Mercenary = null; }
				CardManager.Instance.PushCard(card);
				ResetGalleryImmediately();
			}
			else
			{
				ParentMenu.ReturnCardToGallery(card, column, row);
			}
			UpdateInterface();
			return;
		}
		if (hero) { Fusion.Hero = card.Data; } else { Fusion.Mercenary = card.Data; }
		slot.PutCardToThisSlot(card, column, row, delegate
		{
			slot.CardBehavior.AttachDelegates(OnCardPress, OnCardClick, OnCardPickup, OnCardMove, OnCardRelease);
		});
		ResetGalleryImmediately();
		UpdateInterface();
	}

	public override void OnMenuEvent(MenuElement element, MenuEvent evt)
	{
		if (evt.Type != MenuEventType.Special || evt.SpecialValue != (int)DragonButton.Action.ButtonUp)
		{
			return;
		}
		if (element == SkillButton)
		{
			List<Skill> skills = SkillsToCraft();
			skillToCraft = skills[(skills.IndexOf(skillToCraft) + 1) % skills.Count];
			UpdateInterface();
		}
		else if (element == Button && Button.State == ButtonState.Active)
		{
			StartFusion();
		}
		else if (element == SpeedupButton && IsRunning)
		{
			int cost = BalanceInterface.GetCurrentBalance().GetFusionSpeedupCost(SmartfoxScheduler.Instance.GetTask(taskName).TimeToNextRun);
			PurchaseFlow.Start(PurchaseType.FusionSpeedup, null, PurchaseCurrency.Diamonds, cost, delegate()
			{
				// The fusion ends now: its notice and phone reminder are not due any more.
				NotificationManager.Instance.CancelNotification(notificationTaskID);
				PushNotificationManager.Instance.CancelScheduledNotification(pushKey, pushValue);
				FinishFusion();
			});
		}
	}

	/// <summary>The mercenary's skills that a free slot of the hero takes.</summary>
	private List<Skill> SkillsToCraft()
	{
		if (Fusion.Hero == null || Fusion.Mercenary == null)
		{
			return new List<Skill>();
		}
		List<ParameterActivation> free = Fusion.Hero.FreeSkillSlots;
		return Fusion.Mercenary.Skills.Where(s => free.Contains(s.Activation) && !Fusion.Hero.ContainsSkill(s.Id)).ToList();
	}

	private void UpdateInterface()
	{
		Balance balance = BalanceInterface.GetCurrentBalance();
		List<Skill> skills = SkillsToCraft();
		if (!skills.Contains(skillToCraft))
		{
			skillToCraft = skills.FirstOrDefault();
		}
		SkillButton.gameObject.SetActive(!IsRunning && skillToCraft != null);
		SpeedupButton.gameObject.SetActive(IsRunning);
		if (skillToCraft != null)
		{
			SkillButton.SetText(skillToCraft.Name);
			InfoText.Text = balance.GetFusionCost(UserInterface.CurrentUser, skillToCraft) + " / " + TimeSpan.FromSeconds(Mathf.CeilToInt(balance.GetFusionTime(UserInterface.CurrentUser, skillToCraft)));
		}
		else if (!IsRunning)
		{
			InfoText.Text = string.Empty;
		}
		Button.State = !IsRunning && skillToCraft != null ? ButtonState.Active : ButtonState.Nonactive;
	}

	/// <summary>Tells the player why the fusion cannot start, in the message dialog.</summary>
	private static void Refuse(string text)
	{
		DialogBox dialog = MainMenuManager.Instance.dialogs[1] as DialogBox;
		dialog.Show(LanguageManager.Instance.Text[Sheet.Interface, 191], text, delegate(DialogWindow d, int button) { d.Hide(); }, DialogBox.ahh.One, true);
	}

	private void StartFusion()
	{
		User user = UserInterface.CurrentUser;
		Balance balance = BalanceInterface.GetCurrentBalance();
		CardData hero = Fusion.Hero;
		CardData mercenary = Fusion.Mercenary;
		Skill skill = skillToCraft;
		int skillsCount = DeckMessageHelperForKinesis.get_added_skills_from_hero(hero).Count + 1;
		if (!balance.IsFusionAvailable(skillsCount))
		{
			Refuse(LanguageManager.Instance.Text[Sheet.Interface, 832].Replace("[X]", balance.GetMinLevelForFusion(skillsCount).ToString()));
			return;
		}
		int required = balance.GetRequiredCardsForFusion(user);
		List<CardData> copies = user.CardsAlbum.Where(c => c.Id == mercenary.Id).OrderBy(c => c == mercenary ? 0 : 1).ToList();
		if (copies.Count < required)
		{
			Refuse(LanguageManager.Instance.Text[Sheet.Interface, 835].Replace("[X]", required.ToString()));
			return;
		}
		float time = balance.GetFusionTime(user, skill);
		PurchaseFlow.Start(PurchaseType.Fusion, null, PurchaseCurrency.Gold, balance.GetFusionCost(user, skill), delegate()
		{
			// The mercenary copies used leave the album; the hero, with the skill, is out of it until the fusion ends.
			CardData crafted = mercenary.Clone();
			crafted.Skills = new List<Skill> { skill };
			KinesisWrapper.post(CraftingMessageHelperForKinesis.prepareMessageForCrafting(hero, crafted));
			CardData result = hero.Clone();
			result.Skills.Add(skill.Clone());
			CardAlbumHelper.RemoveCardFromAlbum(user, hero);
			foreach (CardData copy in copies.Take(required))
			{
				CardAlbumHelper.RemoveCardFromAlbum(user, copy);
			}
			user.FusionCardOut = result;
			Fusion.Hero = null;
			Fusion.Mercenary = null;
			HeroSlot.DestroyImmediately();
			MercenarySlot.DestroyImmediately();
			Schedule(time);
			Save(delegate() { ResetGalleryImmediately(); UpdateInterface(); });
		});
	}

	/// <summary>Ends the fusion at the end of its time, with the fusion notice and its phone reminder.</summary>
	private static void Schedule(float seconds)
	{
		// The end is read on the server's clock, once it is known.
		SmartfoxScheduler.Instance.OnSynchronize(delegate()
		{
			DateTime end = SmartfoxScheduler.Instance.GetSynchronizedTime().AddSeconds(seconds);
			SmartfoxScheduler.Instance.AddTask(taskName, end, FinishFusion);
			Notification notice = new Notification(NotificationType.Fusion, LanguageManager.Instance.Text[Sheet.Events, 1], 3f);
			notice.DisplayTime = end;
			NotificationManager.Instance.HandleNotification(notice);
		});
	}

	/// <summary>The hero holds the new skill and goes back to the album; the fusion level rises and the profile is saved.</summary>
	private static void FinishFusion()
	{
		User user = UserInterface.CurrentUser;
		if (user.FusionCardOut == null)
		{
			return;
		}
		SmartfoxScheduler.Instance.Cancel(taskName);
		user.AddCardToAlbum(user.FusionCardOut);
		user.FusionCardOut = null;
		user.FusionLevel++;
		AnimatedFusionMenu menu = FindObjectOfType<AnimatedFusionMenu>();
		Save(delegate()
		{
			if (menu != null && menu.gameObject.activeInHierarchy)
			{
				menu.ResetGalleryImmediately();
				menu.UpdateInterface();
			}
		});
	}

	private static void Save(ActionDelegate onFinish)
	{
		object lockObj = new object();
		Loading.Instance.Show(lockObj, 3);
		SwrveUserPreferences.updateCardCraftingActive();
		PlayerInfoSynchronizer.Synchronize(delegate()
		{
			Loading.Instance.Hide(lockObj);
			onFinish();
		});
	}

	private LotteryCardSlot SlotUnderCard(Card card)
	{
		foreach (LotteryCardSlot slot in new LotteryCardSlot[] { HeroSlot, MercenarySlot })
		{
			Vector3 delta = card.transform.position - slot.transform.position;
			Vector3 size = PositionHelper.GetSize(slot.Background.gameObject);
			if (Mathf.Abs(delta.x) <= 0.5f * (card.Width + size.x) && Mathf.Abs(delta.y) <= 0.5f * (card.Height + size.y))
			{
				return slot;
			}
		}
		return null;
	}

	/// <summary>The slots show the hero and the mercenary that FusionMenu keeps (a melt may have taken the mercenary).</summary>
	private void InitSlotsState()
	{
		Fusion.ReleaseMercenary();
		if (Fusion.Hero != null && !UserInterface.CurrentUser.CardsAlbum.Contains(Fusion.Hero))
		{
			Fusion.Hero = null;
		}
		PutInSlot(HeroSlot, Fusion.Hero);
		PutInSlot(MercenarySlot, Fusion.Mercenary);
		ParentMenu.MenuManager.RetrieveElements();
	}

	private void PutInSlot(LotteryCardSlot slot, CardData card)
	{
		slot.DestroyImmediately();
		if (card != null)
		{
			PutCardInSlot(CardElementPrefab.gameObject, slot, card);
		}
	}
}
