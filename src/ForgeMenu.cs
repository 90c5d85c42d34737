/*
 * Runs the forge-and-melt album page: the player drags one gallery card into the forge slot to buy
 * a copy with bars, or drags cards into the melt slot to turn them into bars. The drag callbacks
 * in lotteryGalleryListener change the shared state on UserInterface.CurrentUser (CardToForge,
 * CardsToMelt, Bars) and the local allUsedCards list, which SetForgeContent uses to keep those
 * cards out of the gallery. After each change UpdateInterface reruns CalculateValues to refresh
 * the progress bar and to enable or disable the forge, melt and clear buttons. Melt and Forge
 * confirm through dialogs, change the album and bars locally, then call PlayerInfoSynchronizer
 * before refreshing the page or opening the forge result menu. allSlots from Awake is needed by
 * the drag hit tests, and the MeltButton and meltTooltip made in Initialize are needed by
 * FitToResolution and AfterTranslation.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ST;

//forge and melt
public class ForgeMenu : CardAlbumPart
{
	/// <summary>
	/// Default ornament anchors passed to FitBaseToResolution; each Ornamen property below returns
	/// its own alternative vector instead when CardDynamicAssets.IsThisIPhone() is true.
	/// </summary>
	Vector3 ornamen1Pos = new Vector3(0.7f, 0.016f, 0f);

	Vector3 ornamen2Pos = new Vector3(0.5f, 0.995f, 0f);

	Vector3 ornamen3Pos = new Vector3(0.3f, 0.035f, 0f);

	Vector3 ornamen4Pos = new Vector3(0.037f, 0.925f, 0f);

	Vector3 ornamen5Pos = new Vector3(0.968f, 0.034f, 0f);

	Vector3 ornamen6Pos = new Vector3(0.0057f, 0.400f, 0f);

	Vector3 ornamen7Pos = new Vector3(0.995f, 0.500f, 0f);

	float BackgroundPositionY
	{
		get
		{
			return 0.073f;
		}
	}
	/// <summary>
	/// The window is 95% of the menu camera's visible width, read on every call so it follows
	/// resolution changes.
	/// </summary>
	float WindowWidth
	{
		get
		{
			return 0.95f * PositionHelper.GetSize(MainMenuManager.Instance.MenuCamera).x;
		}
	}
	/// <summary>
	/// Height is a share of the camera height interpolated by aspect ratio, from 0.3 at 3:4 to 0.31
	/// at 9:16.
	/// </summary>
	float WindowHeight
	{
		get
		{
			return ConvertHelper.LerpBetween(0.3f, 0.31f,ConvertHelper.AspectRatio.ar3_4, ConvertHelper.AspectRatio.ar9_16) * PositionHelper.GetSize(MainMenuManager.Instance.MenuCamera).y;
		}
	}
	Vector3 Ornamen1Pos
	{
		get { return CardDynamicAssets.IsThisIPhone() ? new Vector3(0.700f, 0.02f, 0f) : ornamen1Pos; }
	}

	Vector3 Ornamen2Pos
	{
		get { return CardDynamicAssets.IsThisIPhone() ? new Vector3(0.500f, 0.985f, 0f) : ornamen2Pos; }
	}

	Vector3 Ornamen3Pos
	{
		get { return CardDynamicAssets.IsThisIPhone() ? new Vector3(0.300f, 0.04f, 0f) : ornamen3Pos; }
	}

	Vector3 Ornamen4Pos
	{
		get { return CardDynamicAssets.IsThisIPhone() ? new Vector3(0.05f, 0.910f, 0f) : ornamen4Pos; }
	}

	Vector3 Ornamen5Pos
	{
		get { return CardDynamicAssets.IsThisIPhone() ? new Vector3(0.955f, 0.06f, 0f) : ornamen5Pos; }
	}

	Vector3 Ornamen6Pos
	{
		get { return CardDynamicAssets.IsThisIPhone() ? new Vector3(0.015f, 0.4f, 0f) : ornamen6Pos; }
	}

	Vector3 Ornamen7Pos
	{
		get { return CardDynamicAssets.IsThisIPhone() ? new Vector3(0.985f, 0.5f, 0f) : ornamen7Pos; }
	}

	/// <summary>
	/// Both slots are scaled to 0.97 on 3:4 screens and to full size at 9:16.
	/// </summary>
	Vector3 SlotSize
	{
		get { return ConvertHelper.LerpBetween(new Vector3(0.97f, 0.97f, 0.97f), Vector3.one, ConvertHelper.AspectRatio.ar3_4, ConvertHelper.AspectRatio.ar9_16); }
	}

	/// <summary>
	/// Forge and melt slot positions are mirrored around the background centre: 0.195 and 0.805
	/// both lie 0.305 from 0.5.
	/// </summary>
	Vector3 ForgeSlotPosition
	{
		get { return new Vector3(0.195f, 0.32f, 0f); }
	}

	Vector3 MeltSlotPosition
	{
		get { return new Vector3(0.805f, 0.32f, 0f); }
	}

	float HintLineWidth
	{
		get { return 0.27f; }
	}

	Vector3 HintLinePosition
	{
		get { return new Vector3(0.5f, 0.31f, 0f); }
	}

	float HintTextSize
	{
		get { return 1.75f; }
	}

	/// <summary>
	/// Vertical gap between the hint line and the hint text, 1.3% of the camera height.
	/// </summary>
	float DistanceHintTextLine
	{
		get { return 0.013f * PositionHelper.GetSize(MainMenuManager.Instance.MenuCamera).y; }
	}

	/// <summary>
	/// Local offset inside MeltSlot, which Initialize makes the button's parent.
	/// </summary>
	Vector3 MeltButtonLocalPosition
	{
		get { return new Vector3(0f, 0.05f, -0.2f); }
	}

	float BarLineSize
	{
		get { return 0.615f; }
	}

	Vector3 BarLinePosition
	{
		get { return new Vector3(0.5f, 0.81f, 0f); }
	}

	float YourBarsTextSize
	{
		get { return 1.65f; }
	}

	Vector3 YourBarsTextPosition
	{
		get { return new Vector3(0.5f, 0.62f, 0f); }
	}

	/// <summary>
	/// Order matters: GetSlotUnderCard checks the entries in turn, so a card overlapping both slots
	/// resolves to ForgeSlot.
	/// </summary>
	private LotteryCardSlot[] allSlots;

	/// <summary>
	/// Set by RemoveCardFromSlot when a card is picked up over a slot; OnCardRelease uses it to
	/// tell a drop back onto the same slot from a move between slots.
	/// </summary>
	private LotteryCardSlot slotFromWhichCardWasPicked;

	private CardData cardToForge;

	/// <summary>
	/// Built in Initialize and handed to the album through GetGalleryListener.
	/// </summary>
	private CardAlbumPart.GalleryListener lotteryGalleryListener;

	public LotteryCardSlot ForgeSlot;

	public LotteryCardSlot MeltSlot;

	public GameObject HintRoot;

	public tk2dSprite HintLine;

	public TextMeshWrapper HintText;

	public RectangleButton MeltButton;

	/// <summary>
	/// Touch area parented under MeltButton with bounds generated in FitToResolution; OnMenuEvent
	/// uses it to show help while the melt button ignores events.
	/// </summary>
	private ProcedurallyAnimatedButton meltTooltip;

	public ProcedurallyAnimatedButton ClearButton;

	public ForgeProgressBar Bar;

	public TextMeshWrapper YourBarsText;

	public GameObject CardElementPrefab;

	public GameObject GradientBottom;


	public void Awake()
	{
		// Both slots are gathered here so GetSlotUnderCard and SetSlotSelection can loop over
		// them.
		allSlots = new LotteryCardSlot[] { ForgeSlot, MeltSlot };
		
	}

	public override void Initialize()
	{
		lotteryGalleryListener = new CardAlbumPart.GalleryListener(OnCardPress, OnCardClick, OnCardPickup, OnCardMove, OnCardRelease);
		// MeltButton is made in code as a child of MeltSlot, so whatever the field held before is
		// replaced.
		MeltButton = RectangleButton.Create(MeltSlot.transform, ProcedurallyColoredButton.ColorSet.Red, RectangleButton.Size.M);
		meltTooltip = new GameObject("MeltTooltip").AddComponent<ProcedurallyAnimatedButton>();
		meltTooltip.transform.parent = MeltButton.transform;
		meltTooltip.transform.localPosition = new Vector3(0f, 0f, 0.1f);
		Bar.Initialize();
		// Called after the button and tooltip objects are created.
		ParentMenu.MenuManager.RetrieveElements();
	}

	public override void FitToResolution()
	{
		// The base frame is laid out first because every element below is placed relative to
		// Background.
		FitBaseToResolution(WindowWidth, WindowHeight, BackgroundPositionY, Ornamen1Pos, Ornamen2Pos, Ornamen3Pos, Ornamen4Pos, Ornamen5Pos, Ornamen6Pos, Ornamen7Pos);
		Background.Recreate();
		MeltSlot.transform.localScale = SlotSize;
		ForgeSlot.transform.localScale = SlotSize;
		// Slots are centred at fractions of the background bounds on both axes.
		PositionHelper.AdjustElement(ForgeSlot.gameObject, PositionHelper.Center, PositionHelper.GetUnitSize, PositionHelper.GetCenterFromPosition, Background.gameObject, ForgeSlotPosition,
			PositionHelper.GetSizeFromBounds, PositionHelper.GetCenterFromBounds, PositionHelper.Move, new Axis[]{ Axis.X, Axis.Y });
		PositionHelper.AdjustElement(MeltSlot.gameObject, PositionHelper.Center, PositionHelper.GetUnitSize, PositionHelper.GetCenterFromPosition, Background.gameObject, MeltSlotPosition,
			PositionHelper.GetSizeFromBounds, PositionHelper.GetCenterFromBounds, PositionHelper.Move, new Axis[]{ Axis.X, Axis.Y });
		// The hint line is resized to 27% of the background width with its aspect kept.
		PositionHelper.AdjustSizePerserveAspect(HintLine.gameObject, PositionHelper.GetSizeFromBounds, Background.gameObject,
			PositionHelper.GetSizeFromBounds, Axis.X, HintLineWidth, PositionHelper.Resizetk2dSprite, new Axis[] { Axis.X, Axis.Y });
		PositionHelper.AdjustElement(HintRoot.gameObject, PositionHelper.Center, Background.gameObject, HintLinePosition, new Axis[] { Axis.X, Axis.Y });
		HintText.ScreenCharacterSize = HintTextSize;
		// The text goes below the line, so the line must be placed first.
		HintText.transform.position = HintLine.transform.position + DistanceHintTextLine * Vector3.down;
		MeltButton.transform.localPosition = MeltButtonLocalPosition;
		MeltButton.Recreate();
		// The tooltip touchbox is taken from the button's bounds after Recreate, so it matches the
		// button's new size.
		meltTooltip.GenerateTouchbox(PositionHelper.GetCompoundBounds(MeltButton.gameObject, false));
		Bar.FitToResolution(Background.gameObject, BarLineSize, BarLinePosition);
		YourBarsText.ScreenCharacterSize = YourBarsTextSize;
		PositionHelper.AdjustElement(YourBarsText.gameObject, PositionHelper.Center, Background.gameObject, YourBarsTextPosition, new Axis[] { Axis.X, Axis.Y });
		ClearButton.transform.localPosition = ClearButton.transform.localPosition.getWithZ(-0.2f);
		
		ClearButton.GenerateTouchbox();
		// The clear button's touch area is enlarged to 1.5 times its graphic.
		ClearButton.ResizeTouchBox(1.5f);

		GradientBottom.GetComponent<GridTextureColor>().GetComponent<Renderer>().material.shader = Shader.Find("Tequila/GradientShader");
		// A single colour fading from fully transparent to opaque, drawn with the shader set just
		// above.
		GradientBottom.GetComponent<GridTextureColor>().ThreeColorGradient(new Color(0.114f, 0.102f, 0.07f, 0f), new Color(0.114f, 0.102f, 0.07f, 1f), new Color(0.114f, 0.102f, 0.07f, 1f));
		GradientBottom.GetComponent<GridTextureColor>().Recreate();
		PositionHelper.AdjustSize(GradientBottom, MainMenuManager.Instance.MenuCamera, new Vector3(ConvertHelper.LerpBetween(0.92f, 0.94f, ConvertHelper.AspectRatio.ar3_4, ConvertHelper.AspectRatio.ar9_16), 0.035f, 1f), new Axis[] {Axis.X, Axis.Y });
		// The gradient strip sits a little above the avatar's menu-bottom position, by 0.098 at
		// 3:4 up to 0.112 at 9:16.
		GradientBottom.transform.position = AvatarPart.PositionInMenuBottom.addToY(ConvertHelper.LerpBetween(0.098f, 0.112f, ConvertHelper.AspectRatio.ar3_4, ConvertHelper.AspectRatio.ar9_16));
		GradientBottom.transform.localPosition = GradientBottom.transform.localPosition.getWithZ(-0.25f);
		GradientBottom.layer = LayerMask.NameToLayer("Menu");
	}

	public override void AfterTranslation(Language language, bool firstTime)
	{
		MeltButton.SetText(LanguageManager.Instance.Text[Sheet.Interface, 831]);
		HintText.Text = LanguageManager.Instance.Text[Sheet.Interface, 833];
		// Hint text is wrapped to a quarter of the background width.
		TextHelper.WrapLines(HintText, 0.25f * PositionHelper.GetSize(Background.gameObject).x, 25, 0.25f);
		
	}

	public override void OnLoad()
	{
		// Slots are rebuilt from the saved user state before the bar and buttons are refreshed,
		// since CalculateValues reads that same state.
		InitSlotsState();
		UpdateInterface(true);
		SaveVisibleAlpha();
		SaveInvisibleAlpha();
	}

	private List<CardData> allUsedCards = new List<CardData>();

	public override void SwitchTo(ActionDelegate onFinish = null, bool immediate = false)
	{
		// An unclaimed forge result sends the player straight to the result menu instead of
		// showing this page.
		if(UserInterface.CurrentUser.ForgeCardToClaim == null)
		{
			// allUsedCards is rebuilt from the saved forge card and melt list so the gallery hides
			// exactly the cards already placed in slots.
			allUsedCards.Clear();
			if(UserInterface.CurrentUser.CardToForge != null) { allUsedCards.Add(UserInterface.CurrentUser.CardToForge); }
			allUsedCards.AddRange(UserInterface.CurrentUser.CardsToMelt);
			Filters.SetShowButtons(true, false);
			Filters.HideOwnedAndMatchingButtons(false);
			Filters.AnimateButtonsVisibility(true, ParentMenu.MenuInTransitionTime);
			AfterTranslation(LanguageManager.Instance.CurrentLanguage, false);
			UpdateInterface(true);
			// Laid out here, where the page is active: its touch box comes from its shown parts, and an album
			// loaded on another part's tab has this page inactive.
			MeltButton.Recreate();
			SwitchToAnimation(null, immediate);
			SetAvatarPart();
		}
		else
		{
			ForgeResultMenu.SetFinalCardId(UserInterface.CurrentUser.ForgeCardToClaim.Id);
			CardMenuHelper.ChangeMenuWithFade("ForgeResult", null, null, true);
		}
	}

	public override void Leave(ActionDelegate onFinish = null, bool immediate = false)
	{
		// The big button's text fades out over 0.05 while the page leaves.
		ITransform tr = new LinearFloatTransformParam<BigButton>(0f, 0.05f, true, (float t) => { return t; },
			(BigButton obj) => { return obj.TextVisibility; }, (BigButton obj, float v) => { obj.TextVisibility = v; });
		TransformManager.Instance.AddTransform(Button.gameObject, tr);
		LeaveAnimation(onFinish, immediate);
	}

	public override void SetAvatarPart()
	{
		
		Avatar.ChangeAvatarToButton(true);
		// The label is written to the first TextMesh found under the button, then faded in over
		// 0.1.
		GameObjectHelper.GetAllComponentsInChildren<TextMesh>(Button.gameObject, true, true)[0].text = LanguageManager.Instance.Text[Sheet.Interface, 828];		
		ITransform tr = new LinearFloatTransformParam<BigButton>(1f, 0.1f, true, (float t) => { return t; },
	   (BigButton obj) => { return obj.TextVisibility; }, (BigButton obj, float v) => { obj.TextVisibility = v; });
		TransformManager.Instance.AddTransform(Button.gameObject, tr);
	}

	public override void OnMenuEvent(MenuElement element, MenuEvent evt)
	{
		// Special events with value 2 trigger the button actions; value 0 shows help and value 1
		// hides it.
		if (element == MeltButton && evt.Type == MenuEventType.Special && evt.SpecialValue == 2)
		{
			Melt();
		}
		else if (element == ClearButton && evt.Type == MenuEventType.Special && evt.SpecialValue == 2)
		{
			ClearMeltSlot();
			UpdateInterface(false);
			// A fresh lock object pairs this Loading show with its own Hide after the gallery
			// fades back in.
			object lockObj = new object();
			Loading.Instance.Show(lockObj, 3, null);
			ParentMenu.Gallery.Fade(false, delegate
			{
				ResetGalleryImmediately();
				ParentMenu.Gallery.Fade(true, delegate
				{
					Loading.Instance.Hide(lockObj);
				});
			});
		}
		else if (element == Button && evt.Type == MenuEventType.Special && evt.SpecialValue == 2 && Button.State == ButtonState.Active)
		{
			// Forging runs only while the forge button is in its Active state, which
			// UpdateInterface grants only when the forge price is above zero.
			Forge();
		}
		// A separate if chain, so help checks run even after an action branch above has run; help
		// shows only while the matching button ignores events.
		if (element == TooltipHelpButton && evt.Type == MenuEventType.Special && evt.SpecialValue == 0 && Button.ResponseForEvents == false)
		{
			HelpTooltip.Show(element.gameObject, new Vector3(0, 0.2f, 0), Tooltip.Orientation.N, LanguageManager.Instance.Text[Sheet.Interface, 840]);
			
		}
		else if (element == meltTooltip && evt.Type == MenuEventType.Special && evt.SpecialValue == 0 && MeltButton.ResponseForEvents == false)
		{
			HelpTooltip.Show(element.gameObject, new Vector3(ConvertHelper.LerpBetween(-0.15f, 0f, ConvertHelper.AspectRatio.ar3_4, ConvertHelper.AspectRatio.ar9_16), 0.2f, 0), Tooltip.Orientation.N, LanguageManager.Instance.Text[Sheet.Interface, 841]);
		}
		else if (HelpTooltip != null && HelpTooltip.IsShown && evt.Type == MenuEventType.Special && evt.SpecialValue == 1)
		{
			HelpTooltip.Hide();
			// The hidden tooltip is moved far along z so it no longer covers the buttons.
			HelpTooltip.transform.localPosition = Vector3.zero.addToZ(10000);//so that he doesnt block buttons
		}
	}

	public override Menu GetMenu()
	{
		return CardMenuHelper.CardAlbum.GetSubmenu("ForgeMenu", false);
	}

	public override int TabTextId
	{
		get { return 828; }
	}

	public override void SwitchHelp()
	{
		HelpEntry[] help = new HelpEntry[]
		{
			new HelpEntry(0, LanguageManager.Instance.Text[Sheet.Help, 134], ConvertHelper.LerpBetween(new Vector3(0, 0.85f, 0), new Vector3(0, 0.85f, 0), ConvertHelper.AspectRatio.ar3_4, ConvertHelper.AspectRatio.ar9_16), new Vector3(100, 100, 100), new Cutout(1f, 1f, 1f, 1f, CutoutShape.None)),
			new HelpEntry(0, LanguageManager.Instance.Text[Sheet.Help, 135], ConvertHelper.LerpBetween(new Vector3(-0.65f, -0.03f, 0), new Vector3(-0.94f, 0f, 0), ConvertHelper.AspectRatio.ar3_4, ConvertHelper.AspectRatio.ar9_16), ConvertHelper.LerpBetween(new Vector3(-0.72f, -0.34f, 0), new Vector3(-0.93f, -0.31f, 0), ConvertHelper.AspectRatio.ar3_4, ConvertHelper.AspectRatio.ar9_16), new Cutout(0.21f, ConvertHelper.LerpBetween(0.25f, 0.25f, ConvertHelper.AspectRatio.ar3_4, ConvertHelper.AspectRatio.ar9_16), 0.25f, ConvertHelper.LerpBetween(0.25f, 0.28f, ConvertHelper.AspectRatio.ar3_4, ConvertHelper.AspectRatio.ar9_16), CutoutShape.Circle)).SetArrowRotation(333f).SetArrowScale(-0.9f, 0.9f),
			new HelpEntry(0, LanguageManager.Instance.Text[Sheet.Help, 136], ConvertHelper.LerpBetween(new Vector3(0.21f, -0.33f, 0), new Vector3(0.21f, -0.27f, 0), ConvertHelper.AspectRatio.ar3_4, ConvertHelper.AspectRatio.ar9_16), ConvertHelper.LerpBetween(new Vector3(0.09f, -0.59f, 0), new Vector3(0.09f, -0.53f, 0), ConvertHelper.AspectRatio.ar3_4, ConvertHelper.AspectRatio.ar9_16), new Cutout(0.5f, ConvertHelper.LerpBetween(0.3f, 0.3f, ConvertHelper.AspectRatio.ar3_4, ConvertHelper.AspectRatio.ar9_16), 0.2f, ConvertHelper.LerpBetween(0.08f, 0.08f, ConvertHelper.AspectRatio.ar3_4, ConvertHelper.AspectRatio.ar9_16), CutoutShape.Circle)).SetArrowRotation(300f).SetArrowScale(-0.9f, 0.9f),
			new HelpEntry(0, LanguageManager.Instance.Text[Sheet.Help, 137], ConvertHelper.LerpBetween(new Vector3(0.65f, -0.03f, 0), new Vector3(0.94f, 0f, 0), ConvertHelper.AspectRatio.ar3_4, ConvertHelper.AspectRatio.ar9_16), ConvertHelper.LerpBetween(new Vector3(0.72f, -0.34f, 0), new Vector3(0.93f, -0.31f, 0), ConvertHelper.AspectRatio.ar3_4, ConvertHelper.AspectRatio.ar9_16), new Cutout(0.79f, ConvertHelper.LerpBetween(0.25f, 0.25f, ConvertHelper.AspectRatio.ar3_4, ConvertHelper.AspectRatio.ar9_16), 0.25f, ConvertHelper.LerpBetween(0.25f, 0.28f, ConvertHelper.AspectRatio.ar3_4, ConvertHelper.AspectRatio.ar9_16), CutoutShape.Circle)).SetArrowRotation(27f).SetArrowScale(0.9f, 0.9f),
			new HelpEntry(0, LanguageManager.Instance.Text[Sheet.Help, 138], ConvertHelper.LerpBetween(new Vector3(0.61f, -1.54f, 0), new Vector3(0.92f, -1.54f, 0), ConvertHelper.AspectRatio.ar3_4, ConvertHelper.AspectRatio.ar9_16), ConvertHelper.LerpBetween(new Vector3(0.44f, -1.68f, 0), new Vector3(0.5f, -1.62f, 0), ConvertHelper.AspectRatio.ar3_4, ConvertHelper.AspectRatio.ar9_16), new Cutout(0.5f, ConvertHelper.LerpBetween(0.04f, 0.07f, ConvertHelper.AspectRatio.ar3_4, ConvertHelper.AspectRatio.ar9_16), 0.2f, ConvertHelper.LerpBetween(0.2f, 0.2f, ConvertHelper.AspectRatio.ar3_4, ConvertHelper.AspectRatio.ar9_16), CutoutShape.Circle)).SetArrowRotation(245f).SetArrowScale(-0.9f, 0.9f)
		};
		HelpManager.Instance.CreateAndShow(help, string.Empty, string.Empty);
	}

	public override CardAlbumPart.GalleryListener GetGalleryListener()
	{
		return lotteryGalleryListener;
	}

	public override void ResetGalleryImmediately()
	{
		// Gallery content is the filtered card list minus the cards in allUsedCards.
		Gallery.SetForgeContent(ParentMenu.Filters.GetFilteredCards(true), allUsedCards);
	}

	public override void OnFilterAction()
	{
		// A filter change also scrolls the gallery back to its start.
		Gallery.Position = Gallery.MinPosition;
		Gallery.SetForgeContent(Filters.GetFilteredCards(true), allUsedCards);
	}

	public override void OnCardClick(Card card)
	{
		// The slot is found by walking up from the card, so gallery cards give null.
		LotteryCardSlot slot = GameObjectHelper.GetComponentInAncestor<LotteryCardSlot>(card.gameObject);
		if (slot == null)
		{
			ParentMenu.ZoomCard(card, LanguageManager.Instance.Text[Sheet.Interface, 344]);
		}
		else if (slot == ForgeSlot)
		{
			string zoomMessage = LanguageManager.Instance.Text[Sheet.Interface, 844];
			ZoomMenu.Instance.StartZoom(zoomMessage, new CardData[] { card.Data }, 0, CardSpecialAction.None);
		}
		else if (slot == MeltSlot)
		{
			string zoomMessage = LanguageManager.Instance.Text[Sheet.Interface, 845];
			// Zooms through every queued melt card, starting at the last one added, which is the
			// one InitSlotsState shows in the slot.
			ZoomMenu.Instance.StartZoom(zoomMessage, UserInterface.CurrentUser.CardsToMelt.ToArray(),UserInterface.CurrentUser.CardsToMelt.Count - 1, CardSpecialAction.None);
		}
	}

	public override void OnCardMove(Card card)
	{
		ForgeSlot.SetGlowingElementsIfCard(card);
		MeltSlot.SetGlowingElementsIfCard(card);
	}

	public override void OnCardPickup(Card card, int colum, int row)
	{
		// Both slots show their selection state while a card is being dragged.
		base.OnCardPickup(card, colum, row);
		SetSlotSelection(true);
		LotteryCardSlot slot = GetSlotUnderCard(card);
		if (slot != null)
		{
			// The origin slot is only recorded here; the card is not moved out until
			// OnCardRelease.
			RemoveCardFromSlot(slot);
		}
	}

	private void AnimateCardColor(GameObject gameObject, Color colorToAnim, float anim)
	{
		ITransform tr = new LinearColorTransformParam(colorToAnim, anim, false, (float x) => { return x; });
		TransformManager.Instance.AddTransform(gameObject, tr);
	}

	public override void OnCardRelease(Card card, int column, int row, DynamicTable table)
	{
		// The target slot is found by overlap with the card, not by pointer position.
		LotteryCardSlot slot = GetSlotUnderCard(card);
		SetSlotSelection(false);
		MeltSlot.SetDiagramVisible(false);
		ForgeSlot.SetDiagramVisible(false);
		// && binds tighter than ||, so this is (forge slot and empty or origin) or melt slot: the
		// melt slot takes any number of cards, the forge slot only one.
		bool setableSlot = ForgeSlot == slot && (slot.CardInside == null || slot == slotFromWhichCardWasPicked) || MeltSlot == slot;
		bool slotIsTheSameAsBeforePike = slot != null && slot == slotFromWhichCardWasPicked;
		// Dropping on a slot other than the origin is allowed if it is empty or is the melt slot.
		bool slotIsLotterySlot = !slotIsTheSameAsBeforePike && slot != null && (slot.isEmpty() || slot == MeltSlot);
		// Hero cards dropped on the melt slot are always refused, and the alert below explains
		// why.
		bool accountForMelt = card.Data.Type == CardType.Hero && slot == MeltSlot;

		// Example: a non-hero gallery card dropped on an empty forge slot gives setableSlot true,
		// slotIsLotterySlot true and accountForMelt false, so it becomes CardToForge.
		if ((slotIsTheSameAsBeforePike || slotIsLotterySlot) && setableSlot == true && accountForMelt == false)
		{
			// The card joins allUsedCards so the next gallery rebuild hides it (once: dropped back on
			// its own slot, it is there already).
			if (!slotIsTheSameAsBeforePike) { allUsedCards.Add(card.Data); }
			if (slot == MeltSlot)
			{
				UserInterface.CurrentUser.CardsToMelt.Add(card.Data);
				// Melted cards are dimmed to grey (0.43) over 0.3 s.
				AnimateCardColor(card.gameObject, new Color(.43f, .43f, .43f), 0.3f);
			}
			else
			{
				UserInterface.CurrentUser.CardToForge = card.Data;
			}
			// The origin slot gives up the card before the target slot takes it.
			if (slotFromWhichCardWasPicked != null) { slotFromWhichCardWasPicked.ReleaseCard(true); }
			slotFromWhichCardWasPicked = null;
			slot.PutCardToThisSlot(card, column, row, delegate {
				// Melt-slot cards are locked against dragging, and handlers are attached only once
				// placement is done.
				if (slot == MeltSlot) { slot.CardBehavior.BlockMoving = true; }
				slot.CardBehavior.AttachDelegates(OnCardPress, OnCardClick, OnCardPickup, OnCardMove, OnCardRelease);
			});
			// The gallery shows the copies left of the card's kind.
			ResetGalleryImmediately();
			
		}
		else
		{
			ParentMenu.ReturnCardToGallery(card, column, row);
			if (slotFromWhichCardWasPicked != null)
			{
				// If the refused card still sits in its origin slot, it is released and taken out
				// of the forge state, and the gallery shows it again.
				if (slotFromWhichCardWasPicked.CardInside == card) 
				{
					slotFromWhichCardWasPicked.ReleaseCard(true);
					allUsedCards.Remove(card.Data);
					UserInterface.CurrentUser.CardToForge = null;
					ResetGalleryImmediately();
				}
			}
			
			slotFromWhichCardWasPicked = null;
		}

		if(accountForMelt == true)
		{
            AlertMessage.Instance.Show(LanguageManager.Instance.Text[Sheet.Interface, 904]);
		}
		UpdateInterface(false);
	}

	private void Melt()
	{
        DialogBox dialog = MainMenuManager.Instance.dialogs[1] as DialogBox;
        // Melting is refused with a one-button dialog when CanDeckBeBuilded fails for the album
        // after removing the melt list.
        if (!CardAlbumHelper.CanDeckBeBuilded(UserInterface.CurrentUser.CardsAlbum, UserInterface.CurrentUser.CardsToMelt))
        {
           
            dialog.Show(LanguageManager.Instance.Text[Sheet.Interface, 191], LanguageManager.Instance.Text[Sheet.Interface, 839], delegate (DialogWindow d, int button)
            {
                d.Hide();
                return;
            }, DialogBox.ahh.One, true);
            return;
           
        }
        bool ccNeeded = false;
        Dictionary<int, int> allAlbumCardsCount = CardAlbumHelper.CountAllCardsByID(UserInterface.CurrentUser.CardsAlbum);
        Dictionary<CardData, int> allMeltCardsCount = CardAlbumHelper.CountAllCards(UserInterface.CurrentUser.CardsToMelt);
        foreach (CardData cardData in allMeltCardsCount.Keys)
        {
            int countInDecks = CardAlbumHelper.CountCardsInDecks(UserInterface.CurrentUser, cardData);
            // Free copies are album copies minus copies used in decks; for example, with 3 owned,
            // 2 in decks and 2 queued, 2 > 1 sets ccNeeded, which picks the other warning text.
            int ownCardsForThisDeck = allAlbumCardsCount[cardData.Id] - countInDecks;
            if (allMeltCardsCount[cardData] > ownCardsForThisDeck)
            {
                ccNeeded = true;
                break;
            }
        }
        int textNumber = ccNeeded ? 838 : 834;

		dialog.Show(LanguageManager.Instance.Text[Sheet.Interface, 191], LanguageManager.Instance.Text[Sheet.Interface, textNumber], delegate (DialogWindow d, int button)
		{
			d.Hide();
			// Only button 1 goes on to the melt.
			if (button == 1) { DoMelt(); }
		}, DialogBox.ahh.Two, true);
		
	}

	private void DoMelt()
	{
		SwrveEventsDictionary.CARD_COLLECTION_FORGE_MELT.post();

        int forgeprice, meltsum, tomelt;
        CalculateValues(out forgeprice, out meltsum, out tomelt);

        //melt
        UserInterface.CurrentUser.Bars += tomelt;
        // The removal loop runs over a copy of CardsToMelt, and the list itself is cleared
        // afterwards.
        List<CardData> cardsToMelt = new List<CardData>(UserInterface.CurrentUser.CardsToMelt);
        for (int i = 0; i < cardsToMelt.Count; i++)
        {
            CardAlbumHelper.RemoveCardFromAlbum(UserInterface.CurrentUser, cardsToMelt[i]);
        }
        UserInterface.CurrentUser.CardsToMelt.Clear();

        FusionMenu fusionMenu = FindObjectOfType<FusionMenu>();
        fusionMenu.ReleaseMercenary();
        
        // The page itself is the loading lock, released after the server sync finishes.
        Loading.Instance.Show(this, 3);

        PlayerInfoSynchronizer.Synchronize(() =>
        {
            // The slot, gallery and bar are refreshed only after the sync, so the display follows
            // the synced state.
            ClearMeltSlot();
            ResetGalleryImmediately();
            UpdateInterface(false);
            Loading.Instance.Hide(this);
        });
	}

	private void Forge()
	{
		// Mercenaries are forged with no confirmation; other cards first show a dialog with [X]
		// replaced by the balance's MaxHeroClones.
		if(UserInterface.CurrentUser.CardToForge.Type == CardType.Mercenary)
		{
			DoForge();
		}
		else
		{
			DialogBox dialog = MainMenuManager.Instance.dialogs[1] as DialogBox;
			dialog.Show(LanguageManager.Instance.Text[Sheet.Interface, 905], LanguageManager.Instance.Text[Sheet.Interface, 906].Replace("[X]",BalanceInterface.GetCurrentBalance().MaxHeroClones.ToString()), delegate(DialogWindow d, int button)
			{
				d.Hide();
				if (button == 1) { DoForge(); }
			}, DialogBox.ahh.Two, true);

		}
	}

	private void DoForge()
	{
		int forgePrice;
		int meltSum;
		int toMelt;
		CalculateValues(out forgePrice, out meltSum, out toMelt);
		// Whether the bars already covered the price is taken before PurchaseFlow starts, and it
		// decides whether the forge analytics events are posted.
		bool hadEnoughtBars = forgePrice <= UserInterface.CurrentUser.Bars;

		Hashtable analytics = new Hashtable();
        CardFacture facture = UserInterface.CurrentUser.CardToForge.Facture;
        analytics.Add("CARD_FACTURE", facture);
        // Input stays blocked through the purchase; the second delegate unblocks it, and the
        // success path unblocks it as it leaves for the result menu.
        MenuManager.BlockInput = true;
		PurchaseFlow.Start(PurchaseType.Forge, null, PurchaseCurrency.Bars, forgePrice, analytics, delegate()
		{
			object lockObj = new object();
			// ForgeCardToClaim is set before the sync, so SwitchTo redirects to the result menu if
			// this page is opened again before claiming.
			UserInterface.CurrentUser.ForgeCardToClaim = CardAlbumHelper.ForgeCard(UserInterface.CurrentUser.CardToForge, UserInterface.CurrentUser);
			UserInterface.CurrentUser.CardToForge = null;
			ForgeSlot.DestroyImmediately();
			KinesisWrapper.post(ForgeMessageHelperForKinesis.prepareMessageForForge(UserInterface.CurrentUser.ForgeCardToClaim, forgePrice));
			Loading.Instance.Show(lockObj, 3);
			PlayerInfoSynchronizer.Synchronize(delegate()
			{
				Loading.Instance.Hide(lockObj);
				if (hadEnoughtBars)
				{
					if (facture != CardFacture.Hero)
					{
						SwrveEventsDictionary.CARD_COLLECTION_FORGE_FORGE_CARD.post();
					}
					else
					{
						SwrveEventsDictionary.CARD_COLLECTION_FORGE_FORGE_HERO.post();
					}
				}
				ForgeResultMenu.SetFinalCardId(UserInterface.CurrentUser.ForgeCardToClaim.Id);
				MenuManager.BlockInput = false;
				CardMenuHelper.ChangeMenuWithFade("ForgeResult", null, null, true);
			}, null);
		}, delegate()
		{
			MenuManager.BlockInput = false;
		});
	}

	private LotteryCardSlot GetSlotUnderCard(Card card)
	{
		float cardWidth = card.Width;
		float cardHeight = card.Height;

		// Both slots are tested with MeltSlot's background size, which works because
		// FitToResolution gives them the same SlotSize scale.
		float slotWidth = PositionHelper.GetSize(MeltSlot.Background.gameObject).x;
		float slotHeight = PositionHelper.GetSize(MeltSlot.Background.gameObject).y;

		for (int i = 0; i < allSlots.Length; i++)
		{
			Vector3 pos = card.transform.position - allSlots[i].transform.position;
			// Rectangles overlap when the centre distance on each axis is at most half the sum of
			// the sizes; for example, a card 1 wide and a slot 2 wide overlap while |dx| ≤ 1.5.
			if (Mathf.Abs(pos.x) <= 0.5f * (cardWidth + slotWidth) && Mathf.Abs(pos.y) <= 0.5f * (cardHeight + slotHeight))
			{
				return allSlots[i];
			}
		}
		return null;
	}

	private Card RemoveCardFromSlot(LotteryCardSlot slot, bool clearSlot = true)
	{
		Card card = slot.CardInside;
		slotFromWhichCardWasPicked = slot;
		// CardToForge is cleared whichever slot the card came from, so the forge price drops to
		// zero during the drag.
		UserInterface.CurrentUser.CardToForge = null;
		UpdateInterface(false);
		return card;
	}

	private void UpdateInterface(bool immediately)
	{
		int forgePrice;
		int meltSum;
		int toMelt;
		CalculateValues(out forgePrice, out meltSum, out toMelt);
		if(immediately == true)
		{
			// Immediate mode sets the bar and button directly; otherwise both animate to their new
			// state.
			Bar.UpdateState(forgePrice, meltSum, toMelt);
			// The forge button is enabled only when a card is in the forge slot with a price above
			// zero.
			Button.State = forgePrice > 0 ? ButtonState.Active : ButtonState.Nonactive;
		}
		else
		{
			Bar.AnimateUpdateState(forgePrice, meltSum, toMelt);
			Button.ChangeState(forgePrice > 0 ? ButtonState.Active : ButtonState.Nonactive);
		}
		MeltButton.ChangeState(toMelt <= 0 ? ButtonState.Nonactive : ButtonState.Active);
		// Melt and clear controls are active only when the queued cards are worth at least one
		// bar.
		ClearButton.gameObject.SetActive(toMelt > 0);

	}

	private void CalculateValues(out int forgePrice, out int meltSum, out int toMelt)
	{
		if(UserInterface.CurrentUser.CardToForge == null) { forgePrice = 0; }
		else { forgePrice = BalanceInterface.GetCurrentBalance().GetForgePrice(UserInterface.CurrentUser.CardToForge); }

		// meltSum is just the current bar balance; toMelt is the sum of the queued cards' forge
		// values, so cards worth 5 and 10 give 15.
		meltSum = UserInterface.CurrentUser.Bars;
		toMelt = 0;
		for (int i = 0; i < UserInterface.CurrentUser.CardsToMelt.Count; i++)
		{
			toMelt += BalanceInterface.GetCurrentBalance().GetForgeValue(UserInterface.CurrentUser.CardsToMelt[i]);
		}
	}

    private void ClearMeltSlot()
    {
        // The melt slot's card is destroyed, the queue emptied, and allUsedCards left holding only
        // the forge card, if any.
        MeltSlot.DestroyImmediately();
        UserInterface.CurrentUser.CardsToMelt.Clear();
        allUsedCards.Clear();
        if (UserInterface.CurrentUser.CardToForge != null)
        {
            allUsedCards.Add(UserInterface.CurrentUser.CardToForge);
        }
    }

    private void InitSlotsState()
	{
		bool hadCards = false;
		if (UserInterface.CurrentUser.CardToForge != null)
		{
			// A temporary album element builds the card graphic, which moves into the slot before
			// the element itself is disabled and destroyed.
			PutCardInSlot(CardElementPrefab.gameObject, ForgeSlot, UserInterface.CurrentUser.CardToForge);
			hadCards = true;
		}
		if (UserInterface.CurrentUser.CardsToMelt.Count > 0)
		{
			// The melt slot shows only the last queued card, matching the zoom start index in
			// OnCardClick.
			PutCardInSlot(CardElementPrefab.gameObject, MeltSlot, UserInterface.CurrentUser.CardsToMelt[UserInterface.CurrentUser.CardsToMelt.Count - 1]);
			MeltSlot.CardBehavior.BlockMoving = true;
			hadCards = true;
        }
		// Called only when new card graphics were created.
		if (hadCards) { ParentMenu.MenuManager.RetrieveElements(); }
	}

	private void SetSlotSelection(bool visible)
	{
		// Shows or hides the selection marker on both slots together.
		for (int i = 0; i < allSlots.Length; i++) { allSlots[i].SetSelectionSlotVisible(visible); }
	}
}
