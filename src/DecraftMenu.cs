/*
 * A menu that shows one card and its skills, lets the player mark skills to remove, prices the
 * removal in gold, and applies it after a purchase dialog confirms. A caller opens it with
 * ShowDecraftMenu, which captures the avatar and previous menu, fills the card and skill slots,
 * then runs a camera zoom under a loading lock. Toggling a skill wrapper reprices the button
 * through GetCost. The decraft button leads to StartDefusion, which applies the change through
 * CardAlbumHelper and then Hide. The back button leads straight to Hide, whose zoom-out animation
 * restores the avatar and previous menu before the FinishDelegate runs.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using ST;
using Assets.Scripts.Src.Structs;

/// <summary>
/// The menu keeps one set of Skills and SkillWrappers slots for its whole life and reuses them for
/// each card shown. Per-show state such as the card, the callback and the avatar's origin is
/// overwritten by each ShowDecraftMenuImmediately call.
/// </summary>
public class DecraftMenu : MenuEventCallback
{
	/// <summary>
	/// Receives whether skills were removed, plus the card as it was and the card DefuseCard
	/// returned; on a back-out it gets false and two nulls.
	/// </summary>
	public delegate void FinishDelegate(bool defused, CardData beforeDefusion, CardData afterDefusion);

	/// <summary>
	/// The cards handed to the last ShowDecraftMenu call; only the entry at the index passed there
	/// is ever shown.
	/// </summary>
	private CardData[] allCards;
	private int currentCardIndex;
	private CardData currentCard;
	/// <summary>
	/// Skills CardRenderer chose to display for currentCard; index i lines up with Skills[i] and
	/// SkillWrappers[i], and GetCost and StartDefusion walk only this count.
	/// </summary>
	private List<Skill> visibleSkills;
	/// <summary>
	/// The avatar's parent and world position before the menu took it over, put back by both
	/// HideImmediately and AnimateHide.
	/// </summary>
	private Transform initAvatarParent;
	/// <summary>
	/// Camera position recorded in OnLoad and restored by HideImmediately.
	/// </summary>
	private Vector3 initCameraPosition = Vector3.zero;
	private Vector3 initAvatarPosition = Vector3.zero;
	/// <summary>
	/// The menu that was on top when this one opened; AnimateHide centres MenuCamera on it so the
	/// zoom-out lands there.
	/// </summary>
	private TouchMenuManager previousMenu;
	private bool bottomMaskScaled;
	private FinishDelegate onFinish;
	private static DecraftMenu instance;

	public AvatarPart Avatar;
	public MenuHeader Header;
	public Card CardObject;
	public GameObject Darken;

	public tk2dSprite Glow;

	public GameObject TopRoot;
	public tk2dSprite TopLine;
	public TextMeshWrapper TopText;
	public GameObject CardDepthMask;
	public ZoomSkill[] Skills;
	public DecraftSkillWrapper[] SkillWrappers;
	public SimpleTextScroll SkillScroll;
	public GameObject BottomRoot;
	public tk2dSprite BottomLine;
	public RectangleButton DecraftButton;

	/// <summary>
	/// Found with FindObjectOfType on first access and cached, so the menu object must already be
	/// in the scene when it is first used.
	/// </summary>
	public static DecraftMenu Instance
	{
		get
		{
			if (instance == null)
			{
				instance = FindObjectOfType<DecraftMenu>();
			}
			return instance;
		}
	}

	private float LineWidth { get { return 0.9f; } }

	private Vector3 TopLinePosition { get { return new Vector3(0.50f, 0.795f, 0.0f); } }
	/// <summary>
	/// Value given for the 3:4 and 9:16 aspect ratios; the helper picks between them for the
	/// current screen, as do the other LerpBetween properties.
	/// </summary>
	private Vector3 BottomLinePosition { get { return ConvertHelper.LerpBetween(new Vector3(0.5f, 0.18f, 0.0f), new Vector3(0.5f, 0.215f, 0.0f), ConvertHelper.AspectRatio.ar3_4, ConvertHelper.AspectRatio.ar9_16); } }
	private float TopTextCharacterSize { get { return 2.0f; } }
	private float TopTextToTopLineDistance { get { return 0.018f * PositionHelper.GetSize(MenuCamera).y; } }
	private float CardObjectSize { get { return 0.525f; } }

	private Vector3 CardPosition { get { return ConvertHelper.LerpBetween(new Vector3(0.51f, 0.885f, 0f), new Vector3(0.51f, 0.917f, 0f), ConvertHelper.AspectRatio.ar3_4, ConvertHelper.AspectRatio.ar9_16); } }
	private static float SkillPositionY { get { return ConvertHelper.LerpBetween(0.58f, 0.565f, ConvertHelper.AspectRatio.ar3_4, ConvertHelper.AspectRatio.ar9_16); } }
	private Vector3 GlowPosition { get { return new Vector3(0.5f, 0.5f, 0.0f); } }
	private Vector3 GlowSize { get { return new Vector3(1.45f, 0.5f, 0.0f); } }

	/// <summary>
	/// Awake builds every reused element once: header, depth mask, price button, skill slots and
	/// the darkening circle.
	/// </summary>
	public void Awake()
	{
		Header = MenuHeader.Create();
		Header.transform.parent = transform;
		Header.HelpButton.gameObject.SetActive(false);
		Header.QuickMenuButton.gameObject.SetActive(false);
		// Render queue 3000 is Unity's Transparent queue value, so the mask draws in the same pass
		// as transparent menu sprites.
		CardDepthMask.GetComponent<Renderer>().material.renderQueue = 3000;
		TequilaOptimizer.Runtime.CacheMaterial("depth_mask", CardDepthMask);

		DecraftButton = RectangleButton.Create(BottomRoot.transform, ProcedurallyColoredButton.ColorSet.Green, RectangleButton.Size.XL);
		DecraftButton.transform.localPosition = new Vector3(0.0f, 0.0f, -0.2f);
		DecraftButton.SetWingMode(RectangleButton.WingMode.Right);
		// The gold price starts at zero with the button inactive; UpdateDecraftButton sets both
		// once skills are marked.
		DecraftButton.SetRightWingCurrency(PurchaseCurrency.Gold, 0);
		DecraftButton.ChangeState(ButtonState.Nonactive);

		SkillWrappers = new DecraftSkillWrapper[Skills.Length];
		// Six scroll elements per skill for three skills, so Skills must hold no more than three
		// slots or the indexing below overruns.
		SkillScroll.OtherElements = new GameObject[6 * 3];
		for (int i = 0; i < Skills.Length; i++)
		{
			// Each slot in the Skills array is replaced by a fresh prefab instance, so whatever
			// the slots held before is not used.
			GameObject skillObject = (GameObject)Instantiate(DynamicAssetsManager.Instance.Assets["DecraftMenu"].Load<GameObject>("DecraftZoomSkill"));
			ZoomSkill skill = skillObject.GetComponent<ZoomSkill>();
			skillObject.transform.parent = transform;
			skillObject.name = "ZoomSkill" + (i + 1);

			Skills[i] = skill;
			SkillScroll.Texts[i] = skill.DescriptionText;
			// The order inside each block of six is fixed: FitTextToResolution reads entry 6 * i,
			// the left line, as the top anchor for text i.
			SkillScroll.OtherElements[6 * i + 0] = skill.LeftLine.gameObject;
			SkillScroll.OtherElements[6 * i + 1] = skill.NameText.gameObject;
			SkillScroll.OtherElements[6 * i + 2] = skill.gameObject;
			SkillScroll.OtherElements[6 * i + 3] = skill.Icon.gameObject;
			SkillScroll.OtherElements[6 * i + 4] = skill.RightLine.gameObject;
			SkillScroll.OtherElements[6 * i + 5] = skill.TypeText.gameObject;

			// Slots start hidden; InitializeSkills shows only as many as the current card needs.
			skill.SetVisibleImmediately(false);
			skillObject.transform.localPosition = new Vector3(0.0f, 0.0f, -0.30f);

			GameObject skillWrapperObject = (GameObject)Instantiate(DynamicAssetsManager.Instance.Assets["DecraftMenu"].Load<GameObject>("DecraftSkillWrapper"));
			DecraftSkillWrapper wrapper = skillWrapperObject.GetComponent<DecraftSkillWrapper>();
			// Each wrapper is bound to its skill here and sits at the same index in SkillWrappers,
			// which is how cost and defusion map a wrapper back to visibleSkills.
			wrapper.AttachToSkillObject(Skills[i]);
			SkillWrappers[i] = wrapper;
		}

		CreateDarken();
	}

	public void OnDestroy()
	{
		// These unloads match the two prefab loads made per slot in Awake.
		DynamicAssetsManager.Instance.Assets["DecraftMenu"].Unload("DecraftZoomSkill");
		DynamicAssetsManager.Instance.Assets["DecraftMenu"].Unload("DecraftSkillWrapper");
	}

	public override void FitToResolution(bool firstTime)
	{
		Header.FitToResolution();
		// Both lines are scaled to LineWidth along X with aspect kept, then moved by shifting
		// their roots, so children of TopRoot and BottomRoot follow.
		PositionHelper.AdjustSizePerserveAspect(TopLine.gameObject, MenuCamera, Axis.X, LineWidth, new Axis[] { Axis.X, Axis.Y });
		TopRoot.transform.position += PositionHelper.GetAdjustElement(TopLine.gameObject, PositionHelper.Top, MenuCamera, TopLinePosition, new Axis[] { Axis.X, Axis.Y });
		TopText.ScreenCharacterSize = TopTextCharacterSize;
		// The top text is placed below the top line at a distance that scales with camera height.
		TopText.transform.position = TopLine.transform.position + TopTextToTopLineDistance * Vector3.down;
		PositionHelper.AdjustSize(CardDepthMask, MenuCamera, Vector3.one, new Axis[] { Axis.X, Axis.Y });
		PositionHelper.AdjustElement(CardDepthMask, PositionHelper.Top, TopLine.gameObject, PositionHelper.Top, new Axis[] { Axis.X, Axis.Y });

		PositionHelper.AdjustSizePerserveAspect(BottomLine.gameObject, MenuCamera, Axis.X, LineWidth, new Axis[] { Axis.X, Axis.Y });
		BottomRoot.transform.position += PositionHelper.GetAdjustElement(BottomLine.gameObject, PositionHelper.Top, MenuCamera, BottomLinePosition, new Axis[] { Axis.X, Axis.Y });

		// Work in this block is done only on the first fit; the mask reparenting in particular
		// must not be repeated.
		if (firstTime)
		{
			for (int i = 0; i < Skills.Length; i++)
			{
				Skills[i].FitToResolution();
			}

			// The scroll edges are fitted for texts 0, 1 and 2; SetContentImmediately refits them
			// per visible skill later.
			FitTextToResolution(SkillScroll, 0);
			FitTextToResolution(SkillScroll, 1);
			FitTextToResolution(SkillScroll, 2);

			// The bottom scroll mask is parented to BottomLine so later moves of BottomRoot carry
			// it along.
			SkillScroll.BottomEdge.Mask.transform.parent = BottomLine.transform;
		}

		// Darken sits at z 1 behind the menu and is scaled past the view (1.5 by 1.3) so its edges
		// stay off screen.
		Darken.transform.localPosition = new Vector3(0.0f, 0.0f, 1.0f);
		PositionHelper.AdjustSize(Darken, MenuCamera, new Vector3(1.5f, 1.3f, 0.0f), new Axis[] { Axis.X, Axis.Y });
		PositionHelper.AdjustElement(Darken, PositionHelper.Center, MenuCamera, PositionHelper.Center, new Axis[] { Axis.X, Axis.Y });

		PositionHelper.AdjustSize(Glow.gameObject, PositionHelper.GetSizeFromBounds,
			MenuCamera.gameObject, PositionHelper.GetSizeFromCamera,
			GlowSize, PositionHelper.Resizetk2dSprite, new Axis[] { Axis.X, Axis.Y });
		Glow.transform.localPosition = new Vector3(0.0f, 0.0f, 0.5f);
		PositionHelper.AdjustElement(Glow.gameObject, PositionHelper.Center, MenuCamera, GlowPosition, new Axis[] { Axis.X, Axis.Y });
	}

	public override void OnLoad()
	{
		// Stored before the camera is moved onto this menu, so HideImmediately can return to where
		// it was.
		initCameraPosition = MenuCamera.transform.position;
		// The darkening circle is switched back on here because AnimateHide disables its renderer
		// when it finishes.
		Darken.GetComponent<Renderer>().enabled = true;
		EmplaceCameraToCurrentMenu();
		PositionCard();
	}

	public override void OnUnload()
	{
		// The button is made inactive before the card goes back to the pool, so a press during
		// teardown cannot start a purchase on a released card.
		DecraftButton.ChangeState(ButtonState.Nonactive);
		ReleaseCard();
	}

	public override void AfterTranslation(Language language, bool firstTime)
	{
		Header.HeaderText.Text = LanguageManager.Instance.Text[Sheet.Interface, 770];
		TopText.Text = LanguageManager.Instance.Text[Sheet.Interface, 771];
		// The top text is wrapped to 70 percent of the camera width.
		TextHelper.WrapLines(TopText, 0.7f * PositionHelper.GetSize(MenuCamera).x, 25, 0.25f);

		DecraftButton.SetText(LanguageManager.Instance.Text[Sheet.Interface, 772]);
	}

	public override void OnMenuEvent(MenuElement element, MenuEvent evt)
	{
		// The avatar gets every event first, whatever else happens below.
		Avatar.ProcessEvent(element, evt);

		// A wrapper being pressed may change the selection, so the price and button state are
		// recomputed.
		if (element is DecraftSkillWrapper && evt.Type == MenuEventType.Special && evt.SpecialValue == DecraftSkillWrapper.SPECIAL_EVENT_CHOOSE_CHANGED)
		{
			UpdateDecraftButton();
		}
		if (element == Header.BackButton && evt.Type == MenuEventType.Special && evt.SpecialValue == (int)DragonButton.Action.ButtonUp)
		{
			// Back closes with defused false and no cards passed to onFinish.
			Hide();
		}
		if (element == DecraftButton && evt.Type == MenuEventType.Special && evt.SpecialValue == (int)DragonButton.Action.ButtonUp)
		{
			StartDefusion();
		}
	}

	public override void OnUncaughtEvent(MenuEvent evt)
	{
		if (evt.Type == MenuEventType.Back)
		{
			Hide();
		}
	}

	/// <summary>
	/// Single-card form: wraps the card into a one-element array shown at index 0.
	/// </summary>
	public void ShowDecraftMenu(AvatarPart avatarPart, CardData card, FinishDelegate onFinish)
	{
		ShowDecraftMenu(avatarPart, new CardData[] { card }, 0, onFinish);
	}

	public void ShowDecraftMenu(AvatarPart avatarPart, CardData[] allCards, int initialCardIndex, FinishDelegate onFinish)
	{
		// Cameras are captured before the menu is set up, so only those enabled at this moment and
		// not the notification camera take part in the zoom.
		var cameras = Array.FindAll(Camera.allCameras, (Camera c) => c.enabled && c != NotificationManager.Instance.GetComponent<Camera>());

		Loading.Instance.Show(this, 3);
		// Setting up the menu can move MenuCamera, so its position is saved and restored for the
		// zoom to start from the view the player was on.
		Vector3 originalPosition = MenuCamera.transform.position;
		ShowDecraftMenuImmediately(avatarPart, allCards, initialCardIndex, onFinish);
		MenuCamera.transform.position = originalPosition;
		// The loading lock shown above is released only when every camera in the zoom has
		// finished.
		AnimateShowZoom(cameras, () =>
		{
			Loading.Instance.Hide(this);
		});
	}

	public void ShowDecraftMenuImmediately(AvatarPart avatarPart, CardData[] allCards, int initialCardIndex, FinishDelegate onFinish)
	{
		// Stored so StartDefusion and Hide can report to the caller through onFinish.
		this.allCards = allCards;
		this.onFinish = onFinish;
		previousMenu = MainManager.TopMenu;
		Avatar = avatarPart;
		initAvatarParent = avatarPart.transform.parent;
		initAvatarPosition = avatarPart.transform.position;
		// The avatar is moved under this menu for the menu's lifetime; its old parent and position
		// are restored on hide.
		Avatar.transform.parent = transform;
		// The card must be taken from the pool before SetContentImmediately, because RenderCard
		// draws into CardObject.
		AllocCard();
		SetContentImmediately(initialCardIndex);
		MainMenuManager.Instance.AddActiveMenu(name);
		Avatar.FitToResolution(AvatarPart.Mode.MenuBottom);
		RetrieveElements();
	}

	/// <summary>
	/// The camera is put on this menu while content is laid out so positioning against MenuCamera
	/// measures this menu's view, then moved back to where it was.
	/// </summary>
	private void SetContentImmediately(int cardIndex)
	{
		Vector3 position = MenuCamera.transform.position;
		EmplaceCameraToCurrentMenu();
		currentCardIndex = cardIndex;
		currentCard = allCards[cardIndex];
		RenderCard();
		InitializeSkills();
		// Only the visible skills are laid out, at the height SkillPositionY chooses for the
		// aspect ratio.
		ZoomHelper.EmplaceSkills(Skills, visibleSkills.Count, SkillPositionY);

		for (int i = 0; i < visibleSkills.Count; i++)
		{
			// Each displayed skill is checked against the card definition fetched by Id: if the
			// definition has a skill with the same Id it is locked (a card's own skill stays),
			// otherwise (a skill added to the card) it starts chosen.
			CardData cardData = CardsInterface.GetCardById(currentCard.Id);
			bool show = cardData.Skills.Find(s => s.Id == visibleSkills[i].Id) != null;

			FitTextToResolution(SkillScroll, i);
			Skills[i].Icon.transform.localPosition = new Vector3(0.0f, 0.0f, -0.1f);
			SkillWrappers[i].AfterInitialize();
			SkillWrappers[i].SetStateImmediately(show ? DecraftSkillWrapper.State.Blocked : DecraftSkillWrapper.State.Choosen);
		}

		SkillScroll.NotifyContentChanged();

		// The bottom mask is enlarged by 1.5 and anchored near the top of the bottom border.
		if (!bottomMaskScaled)
		{
			SkillScroll.BottomEdge.Mask.transform.localScale *= 1.5f;
			bottomMaskScaled = true;
		}
		PositionHelper.AdjustElement(SkillScroll.BottomEdge.Mask, new Vector3(0.5f, 1.0f, 0.5f), SkillScroll.BottomEdge.Border, new Vector3(0.5f, 0.9f, 0.5f), new Axis[] { Axis.X, Axis.Y });

		// Refreshing the button here prices the preselected skills at once, so a card whose skills
		// start chosen opens with a non-zero cost.
		UpdateDecraftButton();
		Avatar.ChangeButtonToAvatar();
		MenuCamera.transform.position = position;
	}

	/// <summary>
	/// Every captured camera is shifted down by about a view height and slid back to where it
	/// started over 0.42 seconds, while a copy of MenuCamera falls from above onto this menu
	/// carrying the avatar. A shared Lock makes the cleanup run once, after the last camera
	/// finishes.
	/// </summary>
	private void AnimateShowZoom(Camera[] allCameras, ActionDelegate onFinish)
	{
		Vector3[] initCamerasPositions = new Vector3[allCameras.Length];

		for (int i = 0; i < allCameras.Length; i++)
		{
			initCamerasPositions[i] = allCameras[i].transform.position;
		}

		float duration = 0.42f;
		Lock animLock = new Lock();

		// Easing curve shared by all moves; only the y of each sampled point is used as progress.
		BezierIntepolation2D bezier = new BezierIntepolation2D(
			new Vector2(0.0f, 0.0f),
			new Vector2(0.04572022f, 0.4447889f),
			new Vector2(0.06816912f, 1.042709f),
			new Vector2(1.0f, 1.0f));

		// The copy draws at depth 3.1 and is centred on this menu, which is its final position.
		Camera zoomCamera = new GameObject().AddComponent<Camera>();
		zoomCamera.CopyFrom(MenuCamera);
		zoomCamera.depth = 3.1f;
		PositionHelper.AdjustElement(zoomCamera.gameObject, PositionHelper.Center, gameObject, PositionHelper.Center, new Axis[] { Axis.X, Axis.Y });

		// Parenting the avatar to the zoom camera makes it travel with that camera;
		// finishAnimation puts it back under the menu at its earlier position.
		Avatar.transform.parent = zoomCamera.transform;
		Vector3 oldAvatarPosition = Avatar.transform.position;

		ActionDelegate finishAnimation = () =>
		{
			Destroy(zoomCamera.gameObject);

			// Every camera goes back to its recorded start, then MenuCamera is centred on this
			// menu as the resting view.
			for (int i = 0; i < allCameras.Length; i++)
			{
				allCameras[i].transform.position = initCamerasPositions[i];
			}

			PositionHelper.AdjustElement(MenuCamera.gameObject, PositionHelper.Center, gameObject, PositionHelper.Center, new Axis[] { Axis.X, Axis.Y });
			Avatar.transform.parent = transform;
			Avatar.transform.position = oldAvatarPosition;

			if (onFinish != null)
			{
				onFinish();
			}
		};

		for (int i = 0; i < allCameras.Length; i++)
		{
			Camera camera = allCameras[i];
			// An orthographic camera moves two orthographic sizes, one full view height, so size 5
			// gives 10 units. A perspective camera moves 18 units in scenes whose name contains
			// "Game" and 4 elsewhere.
			Vector3 delta = -(camera.orthographic ? 2.0f * camera.orthographicSize : SceneManager.Instance.CurrentSceneName.Contains("Game") ? 18.0f : 4.0f) * camera.transform.up;
			Vector3 position = camera.transform.position + delta;
			ITransform transform = new LinearPositionTransformParam(position, duration, false, true, (t) =>
			{
				return bezier.GetValue(t).y;
			});
			// Each camera blocks the lock before its move is queued; its finish callback releases
			// it, and only the release that leaves the lock free runs finishAnimation.
			animLock.Block(camera);
			TransformManager.Instance.AddTransform(camera.gameObject, (id, obj, t, eventType) =>
			{
				if (eventType == TransformEventType.OnListFinished)
				{
					animLock.Release(camera);
					if (!animLock.IsLocked)
					{
						finishAnimation();
					}
				}
			}, transform);
		}

		Vector3 zoomCameraPosition = zoomCamera.transform.position;
		// The zoom camera is placed three orthographic sizes above its centred spot and animated
		// back down to it.
		zoomCamera.transform.position += new Vector3(0.0f, 3.0f * zoomCamera.orthographicSize, 0.0f);
		ITransform zoomCameraTransform = new LinearPositionTransformParam(zoomCameraPosition, duration, false, true, (t) =>
		{
			return bezier.GetValue(t).y;
		});
		animLock.Block(zoomCamera);
		TransformManager.Instance.AddTransform(zoomCamera.gameObject, (id, obj, t, eventType) =>
		{
			if (eventType == TransformEventType.OnListFinished)
			{
				animLock.Release(zoomCamera);
				if (!animLock.IsLocked)
				{
					finishAnimation();
				}
			}
		}, zoomCameraTransform);

		Transform initDarkenParent = Darken.transform.parent;
		Vector3 initDarkenPosition = Darken.transform.position;
		// Darken is parented to MenuCamera while it fades in so it covers the view during the
		// move. It returns to its own parent and position when the fade ends.
		Darken.transform.parent = MenuCamera.transform;
		PositionHelper.AdjustElement(Darken, PositionHelper.Center, MenuCamera, PositionHelper.Center, new Axis[] { Axis.X, Axis.Y });
		ColorHelper.SetColor(Darken, ColorHelper.WhiteTransparent);
		TransformManagerHelper.ColorTo(Darken, Color.white, duration, () =>
		{
			Darken.transform.parent = initDarkenParent;
			Darken.transform.position = initDarkenPosition;
		});
	}

	/// <summary>
	/// Reverses the show zoom. Each camera is first put a view height below its resting spot and,
	/// after a short wait, slides back up. MenuCamera's resting spot is first moved onto the
	/// previous menu. The zoom camera rises two orthographic sizes, and the last camera to finish
	/// closes the menu.
	/// </summary>
	private void AnimateHide(Camera[] allCameras, ActionDelegate onFinish)
	{
		Vector3[] initCamerasPositions = new Vector3[allCameras.Length];

		for (int i = 0; i < allCameras.Length; i++)
		{
			initCamerasPositions[i] = allCameras[i].transform.position;
		}

		float duration = 0.4f;
		Lock animLock = new Lock();

		BezierIntepolation2D bezier = new BezierIntepolation2D(
			new Vector2(0.0f, 0.0f),
			new Vector2(0.04572022f, 0.4447889f),
			new Vector2(0.06816912f, 1.042709f),
			new Vector2(1.0f, 1.0f));

		Camera zoomCamera = new GameObject().AddComponent<Camera>();
		zoomCamera.CopyFrom(MenuCamera);
		zoomCamera.depth = 3.1f;
		PositionHelper.AdjustElement(zoomCamera.gameObject, PositionHelper.Center, gameObject, PositionHelper.Center, new Axis[] { Axis.X, Axis.Y });

		ActionDelegate finishAnimation = () =>
		{
			Destroy(zoomCamera.gameObject);

			for (int i = 0; i < allCameras.Length; i++)
			{
				allCameras[i].transform.position = initCamerasPositions[i];
			}
			// MenuCamera ends centred on the menu that was on top before this one opened.
			PositionHelper.AdjustElement(MenuCamera.gameObject, PositionHelper.Center, previousMenu.gameObject, PositionHelper.Center, new Axis[] { Axis.X, Axis.Y });

			// The header renderers are switched on and the layout refitted before the menu closes.
			Header.GetComponent<Renderer>().enabled = true;
			Header.HeaderText.GetComponent<Renderer>().enabled = true;
			RefitToResolution();

			Avatar.transform.parent = initAvatarParent;
			Avatar.transform.position = initAvatarPosition;
			// The avatar's owning menu re-collects its elements now that the avatar has returned
			// to it.
			GameObjectHelper.GetComponentInAncestor<TouchMenuManager>(Avatar.gameObject).RetrieveElements();

			MainManager.CloseMenu(name);

			if (onFinish != null)
			{
				onFinish();
			}
		};

		for (int i = 0; i < allCameras.Length; i++)
		{
			Camera camera = allCameras[i];
			if (camera == MenuCamera)
			{
				PositionHelper.AdjustElement(camera.gameObject, PositionHelper.Center, previousMenu.gameObject, PositionHelper.Center, new Axis[] { Axis.X, Axis.Y });
			}
			// Same distance rule as the show zoom, but the camera starts this far below its
			// resting spot and rises back to it.
			Vector3 delta = (camera.orthographic ? 2.0f * camera.orthographicSize : SceneManager.Instance.CurrentSceneName.Contains("Game") ? 18.0f : 4.0f) * camera.transform.up;
			Vector3 position = camera.transform.position;
			camera.transform.position -= delta;

			// The wait is 40 percent of the duration, 0.16 seconds, before each move begins.
			ITransform wait = new Wait(duration * 0.4f);
			ITransform transform = new LinearPositionTransformParam(position, duration, false, true, (t) =>
			{
				return bezier.GetValue(t).y;
			});
			animLock.Block(camera);
			TransformManager.Instance.AddTransform(camera.gameObject, (id, obj, t, eventType) =>
			{
				if (eventType == TransformEventType.OnListFinished)
				{
					animLock.Release(camera);
					if (!animLock.IsLocked)
					{
						finishAnimation();
					}
				}
			}, wait, transform);
		}

		Vector3 zoomCameraPosition = zoomCamera.transform.position + new Vector3(0.0f, 2.0f * zoomCamera.orthographicSize, 0.0f);

		ITransform zoomCameraWait = new Wait(duration * 0.4f);
		ITransform zoomCameraTransform = new LinearPositionTransformParam(zoomCameraPosition, duration, false, true, (t) =>
		{
			return bezier.GetValue(t).y;
		});
		animLock.Block(zoomCamera);
		TransformManager.Instance.AddTransform(zoomCamera.gameObject, (id, obj, t, eventType) =>
		{
			if (eventType == TransformEventType.OnListFinished)
			{
				animLock.Release(zoomCamera);
				if (!animLock.IsLocked)
				{
					finishAnimation();
				}
			}
		}, zoomCameraWait, zoomCameraTransform);

		Transform initDarkenParent = Darken.transform.parent;
		Vector3 initDarkenPosition = Darken.transform.position;
		Darken.transform.parent = MenuCamera.transform;
		PositionHelper.AdjustElement(Darken, PositionHelper.Center, MenuCamera, PositionHelper.Center, new Axis[] { Axis.X, Axis.Y });
		// Darken fades out over the move. Afterwards its colour is reset to white and its renderer
		// disabled, and OnLoad turns it back on next time.
		TransformManagerHelper.ColorTo(Darken, ColorHelper.WhiteTransparent, duration, () =>
		{
			Darken.transform.parent = initDarkenParent;
			Darken.transform.position = initDarkenPosition;

			ColorHelper.SetColor(Darken, Color.white);
			Darken.GetComponent<Renderer>().enabled = false;
		});

		// The avatar rides the rising zoom camera and switches from avatar to button form on the
		// way out.
		Avatar.transform.parent = zoomCamera.transform;
		Avatar.ChangeAvatarToButton(true);

		if (!animLock.IsLocked && onFinish != null)
		{
			finishAnimation();
		}
	}

	private void AllocCard()
	{
		// The card comes from CardManager's pool and ReleaseCard must return it. It is set to big
		// size and moved to the Menu layer so this menu's camera draws it.
		CardObject = CardManager.Instance.PopCard();
		CardObject.SetCardSize(CardSize.Big);
		CardObject.transform.parent = transform;
		CardObject.transform.localPosition = Vector3.zero;
		CardObject.gameObject.layer = LayerMask.NameToLayer("Menu");
		CardObject.BackObject.layer = LayerMask.NameToLayer("Menu");
		CardObject.RequireFrontTexture = true;
	}

	private void ReleaseCard()
	{
		CardManager.Instance.PushCard(CardObject);
		CardObject = null;
	}

	/// <summary>
	/// Initialize's callback records the image currently on the renderer and puts the full-size
	/// image for the card in its place. Once Initialize returns, the recorded image is put back and
	/// the large texture unloaded.
	/// </summary>
	private void RenderCard()
	{
		Texture2D bigImageTexture = null;
		Texture2D smallImageTexture = null;

		CardObject.Initialize(currentCard, () =>
		{
			CardRenderer.Instance.NameTextMode = CardRenderer.NameTextWrapMode.Resize;
			CardRenderer.Instance.SetName(currentCard);
			smallImageTexture = CardRenderer.Instance.ImageObject.GetComponent<Renderer>().material.mainTexture as Texture2D;
			bigImageTexture = CardManager.Instance.ImageManager.GetBigTexture(currentCard.ImageId);
			CardRenderer.Instance.ImageObject.GetComponent<Renderer>().material.mainTexture = bigImageTexture;
		});
		CardRenderer.Instance.ImageObject.GetComponent<Renderer>().material.mainTexture = smallImageTexture;
		ResourcesHelper.UnloadAsset(bigImageTexture);
	}

	private void PositionCard()
	{
		// The card is sized to CardObjectSize along X, its top is anchored at CardPosition on the
		// main menu camera, and local z is zeroed.
		PositionHelper.AdjustSizePerserveAspect(CardObject.gameObject, MenuCamera, Axis.X, CardObjectSize, new Axis[] { Axis.X, Axis.Y });
		PositionHelper.AdjustElement(CardObject.gameObject, PositionHelper.Top, MainMenuManager.Instance.MenuCamera, CardPosition, new Axis[] { Axis.X, Axis.Y });
		CardObject.transform.localPosition = CardObject.transform.localPosition.getWithZ(0.00f);
	}

	/// <summary>
	/// Slots up to the visible skill count are shown and filled; the rest are faded, hidden and
	/// deactivated so no stale skill from an earlier card stays on screen.
	/// </summary>
	private void InitializeSkills()
	{
		Material material = null;

		visibleSkills = CardRenderer.GetSkillsToShow(currentCard);
		for (int i = 0; i < Skills.Length; i++)
		{
			if (i < visibleSkills.Count)
			{
				SkillWrappers[i].gameObject.SetActive(true);
				Skills[i].gameObject.SetActive(true);
				Skills[i].SetVisibleImmediately(true);
				Skills[i].SetAlfaImmediately(true);
				Skills[i].InitializeWithSkill(currentCard, visibleSkills[i], visibleSkills.Count);

				Renderer skillTextRenderer = Skills[i].DescriptionText.GetComponent<Renderer>();
				// The first visible skill's text material gets the fade values for the aspect
				// ratio. It is then assigned as the shared material of every later skill text, so
				// all texts share one set of fade values.
				if (material == null)
				{
					material = material ?? skillTextRenderer.material;
					material.SetFloat("_MinFadeDistance", ConvertHelper.LerpBetween(0.14f, 0.12f, ConvertHelper.AspectRatio.ar3_4, ConvertHelper.AspectRatio.ar9_16));
					material.SetFloat("_MaxFadeDistance", ConvertHelper.LerpBetween(0.18f, 0.16f, ConvertHelper.AspectRatio.ar3_4, ConvertHelper.AspectRatio.ar9_16));
					material.SetFloat("_CenterOffset", ConvertHelper.LerpBetween(-0.39f, -0.40f, ConvertHelper.AspectRatio.ar3_4, ConvertHelper.AspectRatio.ar9_16));
				}
				skillTextRenderer.sharedMaterial = material;
			}
			else
			{
				Skills[i].FadeImmediately(false);
				Skills[i].SetVisibleImmediately(false);
				SkillWrappers[i].gameObject.SetActive(false);
				Skills[i].gameObject.SetActive(false);
			}
		}
	}

	/// <summary>
	/// The scroll's top border is centred on the bottom of skill textIndex's left line. Its bottom
	/// border is centred on BottomLine's top and raised by 2 percent of camera height.
	/// </summary>
	private Vector3 FitTextToResolution(SimpleTextScroll scroll, int textIndex)
	{
		GameObject lineHelperObject = scroll.OtherElements[6 * textIndex];
		PositionHelper.AdjustElement(scroll.TopEdge.Border, PositionHelper.Center, lineHelperObject, PositionHelper.Bottom, new Axis[] { Axis.X, Axis.Y });
		PositionHelper.AdjustElement(scroll.BottomEdge.Border, PositionHelper.Center, BottomLine.gameObject, PositionHelper.Top, new Axis[] { Axis.X, Axis.Y });
		scroll.BottomEdge.Border.transform.position += new Vector3(0.0f, 0.02f * PositionHelper.GetSize(MenuCamera).y, 0.0f);

		return Vector3.one;
	}

	/// <summary>
	/// Builds a 32-segment circle that runs from black at 20 percent alpha at the centre to opaque
	/// black at the rim, used as the backdrop that fades in and out with the zoom.
	/// </summary>
	private void CreateDarken()
	{
		Material material = new Material(Shader.Find("Tequila/VertexColorize"));
		Color innerColor = new Color(0.0f, 0.0f, 0.0f, 0.20f);
		Color outerColor = new Color(0.0f, 0.0f, 0.0f, 1.0f);
		Darken = PrimitiveCreator.CreateAdvancedCircle(material, 32, innerColor,
			new float[] { 0.6f, 0.5f, 0.5f }, new Color[] { innerColor, outerColor, outerColor });
		Darken.transform.parent = transform;
		Darken.gameObject.layer = LayerMask.NameToLayer("Menu");
	}

	/// <summary>
	/// The button shows the current gold cost and is active only when the cost is positive. It is
	/// then re-centred on BottomLine's top using its compound bounds, since the price wing can
	/// change its size.
	/// </summary>
	private void UpdateDecraftButton()
	{
		int cost = GetCost();
		DecraftButton.SetRightWingCurrency(PurchaseCurrency.Gold, cost);
		DecraftButton.ChangeState(cost > 0 ? ButtonState.Active : ButtonState.Nonactive);
		PositionHelper.AdjustElement(DecraftButton.gameObject, PositionHelper.Center, PositionHelper.GetCompoundSize, PositionHelper.GetCompoundCenter, BottomLine.gameObject, PositionHelper.Top, PositionHelper.GetSizeFromBounds, PositionHelper.GetCenterFromBounds, PositionHelper.Move, new Axis[] { Axis.X, Axis.Y });
	}

	/// <summary>
	/// Closes the menu with no animation. It restores the camera, avatar and avatar owner, then
	/// closes the menu and reports to onFinish.
	/// </summary>
	private void HideImmediately(bool defused = false, CardData beforeDefuse = null, CardData afterDefuse = null)
	{
		MenuCamera.transform.position = initCameraPosition;
		Avatar.transform.parent = initAvatarParent;
		Avatar.transform.position = initAvatarPosition;
		Avatar.MainButton.State = ButtonState.Nonactive;
		GameObjectHelper.GetComponentInAncestor<TouchMenuManager>(Avatar.gameObject).RetrieveElements();

		MainManager.CloseMenu(name);

		if (onFinish != null)
		{
			onFinish(defused, beforeDefuse, afterDefuse);
		}
	}

	/// <summary>
	/// Closes with the zoom-out under the loading lock. Once the animation ends it resets the
	/// avatar button, refreshes its owner, releases the lock and reports the result to onFinish.
	/// </summary>
	private void Hide(bool defused = false, CardData beforeDefuse = null, CardData afterDefuse = null)
	{
		Loading.Instance.Show(this, 3);

		var cameras = Array.FindAll(Camera.allCameras, (Camera c) => c.enabled && c != NotificationManager.Instance.GetComponent<Camera>());
		AnimateHide(cameras, () =>
		{
			Avatar.MainButton.State = ButtonState.Nonactive;
			GameObjectHelper.GetComponentInAncestor<TouchMenuManager>(Avatar.gameObject).RetrieveElements();

			Loading.Instance.Hide(this);

			if (onFinish != null)
			{
				onFinish(defused, beforeDefuse, afterDefuse);
			}
		});
	}

	private void StartDefusion()
	{
		// Chosen skills are collected in display order, so [SKILL_1] names the first chosen skill
		// shown.
		List<Skill> skillsToRemove = new List<Skill>(3);
		for (int i = 0; i < visibleSkills.Count; i++)
		{
			if (SkillWrappers[i].CurrentState == DecraftSkillWrapper.State.Choosen)
			{
				skillsToRemove.Add(visibleSkills[i]);
			}
		}

		// The dialog body is text 506 plus the number chosen; two chosen skills read entry 508.
		// Entry 506 is also the dialog title.
		string body = LanguageManager.Instance.Text[Sheet.Interface, 506 + skillsToRemove.Count];
		if (skillsToRemove.Count > 0) body = body.Replace("[SKILL_1]", skillsToRemove[0].Name);
		if (skillsToRemove.Count > 1) body = body.Replace("[SKILL_2]", skillsToRemove[1].Name);
		if (skillsToRemove.Count > 2) body = body.Replace("[SKILL_3]", skillsToRemove[2].Name);

		PurchaseDialog dialog = MainMenuManager.Instance.dialogs[(int)DialogMenuManager.Type.DEFUSION] as PurchaseDialog;

		dialog.Show(LanguageManager.Instance.Text[Sheet.Interface, 506], body, string.Empty, "OK", GetCost().ToString(), PurchaseCurrency.Gold, PurchaseCurrency.Gold, (DialogWindow d, int button) =>
		{
			dialog.Hide();

			// Only button 1 goes on to the purchase; any other button just closes the dialog.
			if (button == 1)
			{
				(d as PurchaseDialog).Hide();
				// The cost is read again when the purchase starts. On success the card is defused
				// with the chosen skills, and the menu closes reporting the old and new card.
				PurchaseFlow.Start(PurchaseType.Defusion, null, PurchaseCurrency.Gold, GetCost(), () =>
				{
					CardData afterDefuse = CardAlbumHelper.DefuseCard(UserInterface.CurrentUser, currentCard, skillsToRemove.ToArray());
					Hide(true, currentCard, afterDefuse);
				}, null);
			}
		}, true);
	}

	/// <summary>
	/// The price depends only on how many visible skills are marked chosen: 0 costs nothing, and 1,
	/// 2 or 3 read the matching Defusion cost from the current balance. Any other count leaves the
	/// cost at 0, so UpdateDecraftButton keeps the button inactive.
	/// </summary>
	private int GetCost()
	{
		int cost = 0;
		int choosenCount = 0;
		for (int i = 0; i < visibleSkills.Count; i++)
		{
			if (SkillWrappers[i].CurrentState == DecraftSkillWrapper.State.Choosen)
			{
				choosenCount++;
			}
		}
		switch (choosenCount)
		{
			case 0:
				cost = 0;
				break;
			case 1:
				cost = BalanceInterface.GetCurrentBalance().DefusionCostOneSkill;
				break;
			case 2:
				cost = BalanceInterface.GetCurrentBalance().DefusionCostTwoSkill;
				break;
			case 3:
				cost = BalanceInterface.GetCurrentBalance().DefusionCostThreeSkill;
				break;
		}
		return cost;
	}
}
