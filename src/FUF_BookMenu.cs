/*
 * Runs the tutorial's opening book scene. Initialize builds the darkening overlay and reads its
 * references, FitToResolution lays the scene out for the screen, and OnLoad sets up the
 * background, card and point light and then plays the entry animation. OnMenuEvent turns drag
 * events from BookCard into either a return to the start slot or the long callback chain in
 * PutCardOnBook. That chain runs the slot drop, the light flash, the book opening and the camera
 * zoom, then plays the intro movie and starts mission 0. Each time the card rests at its start
 * slot, a delayed voice hint is scheduled, and it is cancelled whenever the card is lifted.
 */
using Sfs2X.Entities.Data;
using UnityEngine;
using ST;

public class FUF_BookMenu : MenuEventCallback
{
	public FUF_BookCard BookCard;
	public Camera Camera3D;
	public FUF_Book Book;
	public GameObject Darken;
	public GameObject ZoomCameraTarget;
	public GameObject ColorPlane;
	public FUF_BookLightAnimation LightAnimation;
	public FUF_BookPointLight PointLight;
	public ProcedurallyAnimatedButton BookButton;
	public ProcedurallyAnimatedButton LoginButton;
	public TextMeshWrapper LoginButtonText;

	[SerializeField]
	private ProcedurallyAnimatedButton SocialButton;

	private BackgroundMusic bgndMusic;
	private readonly Color FullscreenColor = new Color(1f, 1f, 1f, 1f);
	/// <summary>
	/// Holds the id of the pending voice-hint task so that CancelVoiceOver can remove it from the
	/// Scheduler.
	/// </summary>
	private int voiceOverTaskID;

	private Vector3 InitCardPosition
	{
		get
		{
			return new Vector3(0, -2.897568f, 5);
		}
	}

	/// <summary>
	/// The Darken overlay is scaled to this width relative to the background camera, so it covers
	/// slightly more on iPhone.
	/// </summary>
	private float DarkenSize
	{
		get
		{
			if (CardDynamicAssets.IsThisIPhone())
			{
				return 1.43f;
			}

			return 1.4f;
		}
	}

	private const float TimeToVoiceOver = 3.0f;
	/// <summary>
	/// Grey level given to both background layers while the scene is idle. EnlightScene brightens
	/// them briefly and then returns them to this value.
	/// </summary>
	private const float BackgroundDarken = 0.75f;

	public override void Initialize()
	{
		CreateDarken();
		bgndMusic = GameObject.Find("BackgroundMusic").GetComponent<BackgroundMusic>();
		LoginButtonText.Text = LanguageManager.Instance.Text[Sheet.Interface, 733];
		// The social button is active only when IsSocialLoginAvailable returns false.
		SocialButton.gameObject.SetActive(!UserInterface.IsSocialLoginAvailable());
	}

	public override void FitToResolution(bool firstTime)
	{
		BookCard.transform.localPosition = InitCardPosition;
		// The InitCardPosition marker is moved together with the card, so a later
		// ReturnCardToInitSlot sends the card back to the same spot.
		BookCard.InitCardPosition.transform.localPosition = InitCardPosition;
		Book.SetPerspectiveImmediately(true);
		PositionHelper.AdjustSizePerserveAspect(Darken.gameObject, BackgroundManager.Instance.BackgroundCamera, Axis.X, DarkenSize, new[]
		{
			Axis.X, Axis.Y
		});
		// Darken sits just beyond the menu camera's near clip distance. ColorPlane, at 1.2 times
		// that distance, lies farther along the same axis.
		Darken.transform.position = BackgroundManager.Instance.BackgroundCamera.transform.position + 1.1f * MenuCamera.nearClipPlane * MenuCamera.transform.forward;
		PositionHelper.AdjustSize(ColorPlane, MenuCamera, 1.1f * Vector3.one, new[]
		{
			Axis.X, Axis.Y
		});
		ColorPlane.transform.position = MenuCamera.transform.position + 1.2f * MenuCamera.nearClipPlane * MenuCamera.transform.forward;
		// The book's touchbox covers 60% by 40% of the menu camera's view. AdjustElement then
		// centres that touchbox at 50% across and 68% up the view.
		BookButton.ChangeTouchbox(0.6f * PositionHelper.GetSize(MenuCamera).x, 0.4f * PositionHelper.GetSize(MenuCamera).y);
		PositionHelper.AdjustElement(BookButton.gameObject, PositionHelper.Center, new PositionHelper.GetSizeDelegate(PositionHelper.GetSizeFromTouchbox), new PositionHelper.GetCenterDelegate(PositionHelper.GetCenterFromTouchbox), MenuCamera.gameObject, new Vector3(0.5f, 0.68f, 0.5f), new PositionHelper.GetSizeDelegate(PositionHelper.GetSizeFromCamera), new PositionHelper.GetCenterDelegate(PositionHelper.GetCenterFromPosition), new PositionHelper.MoveDelegate(PositionHelper.Move), new[]
		{
			Axis.X, Axis.Y
		});
		LoginButtonText.ScreenCharacterSize = 2.5f;
		LoginButtonText.transform.localPosition = new Vector3(PositionHelper.GetSize(LoginButton.gameObject).x * 0.8f, 0, 0);
		PositionHelper.AdjustElement(LoginButton.gameObject, PositionHelper.LeftBottom, MenuCamera, new Vector3(0.02f, 0.01f, 0), new[]
		{
			Axis.X, Axis.Y
		});
		// The touchbox spans the button and its label together. Shifting it right by half its
		// width makes it start at the button's pivot and run across the label, which sits at 0.8
		// of the button width.
		LoginButton.TouchBoxWidth = PositionHelper.GetCompoundSize(LoginButton.gameObject).x;
		LoginButton.TouchBoxHeight = PositionHelper.GetCompoundSize(LoginButton.gameObject).y;
		LoginButton.TouchBoxX = LoginButton.TouchBoxWidth * 0.5f;
		PositionHelper.AdjustElement(SocialButton.gameObject, PositionHelper.RightBottom, MenuCamera, new Vector3(0.98f, 0.01f, 0), new[]
		{
			Axis.X, Axis.Y
		});
	}

	public override void OnLoad()
	{
		BackgroundManager.Instance.SetBackground("MainBack", "game");
		EmplaceCameraToCurrentMenu();
		BackgroundManager.Instance.ActiveBackground.transform.Find("BackgroundBottom").GetComponent<tk2dSprite>().color = new Color(BackgroundDarken, BackgroundDarken, BackgroundDarken, 1f);
		// The top layer gets the colorize shader so that the ColorHelper tint on the next line,
		// and the later EnlightScene fades, can change its colour.
		BackgroundManager.Instance.ActiveBackground.transform.Find("BackgroundTop").GetComponent<Renderer>().material.shader = Shader.Find("Tequila/PixelPerfectColorize");
		ColorHelper.SetColor(BackgroundManager.Instance.ActiveBackground.transform.Find("BackgroundTop").gameObject, new Color(BackgroundDarken, BackgroundDarken, BackgroundDarken, 1f));
		BookCard.CreateCard(CardsInterface.GetCardById(76));
		// The point light is parented to the card object, so the orbit that FUF_BookPointLight
		// writes into localPosition circles the card.
		PointLight.transform.parent = BookCard.AttachedCard.transform;
		PointLight.transform.localPosition = new Vector3(0f, 0f, -0.4f);
		Book.SetPerspectiveImmediately(true);
		LightAnimation.StartAnimation();
		// The loading screen stays up until both parts of the entry animation finish. The voice
		// hint is scheduled only after that.
		Loading.Instance.Show(this, 3, string.Empty);
		PlayEnterAnimation(delegate()
		{
			Loading.Instance.Hide(this);
			ScheduleVoiceOver();
		});
		InitPointLightForCardPushed();
		PlayBackgroundMusic(true, false);
		SwrveEventsDictionary.FUF_PROLOGUE_0_START.post();

		if (IOSPlatformTools.GetDeviceType() == IOSPlatformTools.DeviceType.IPAD3)
		{
			PointLight.gameObject.SetActive(false);
		}
		MainManager.CacheDynamicMenu("GameGui");
	}

	/// <summary>
	/// Undoes the background tinting from OnLoad and destroys the point light, which is no longer
	/// under this menu because OnLoad reparented it to the card.
	/// </summary>
	public override void OnUnload()
	{
		Destroy(PointLight.gameObject);
		BackgroundManager.Instance.ActiveBackground.transform.Find("BackgroundBottom").GetComponent<tk2dSprite>().color = Color.white;
		ColorHelper.SetColor(BackgroundManager.Instance.ActiveBackground.transform.Find("BackgroundTop").gameObject, Color.white);
	}

	public override void OnMenuEvent(MenuElement element, MenuEvent evt)
	{
		// Special value 0 starts a drag. It shows the slot marker, brightens the light, cancels
		// the pending hint, switches the book's perspective and hides any hint already showing.
		if (element == BookCard && evt.Type == MenuEventType.Special && evt.SpecialValue == 0)
		{
			SoundManager.Instance.PlaySfx("sfx_podniesienie_karty_ID14");
			Book.Slot.OnMarker(true);
			InitPointLightForCardPoped();
			CancelVoiceOver();
			Book.SetPerspective(false);
			Voice.Instance.Hide();
		}
		else
		{
			// Special value 1 is a drop. The card goes into the book only if IsCardOverSlot
			// accepts its position; otherwise the light is dimmed, the hint is rescheduled and the
			// card flies back.
			if (element == BookCard && evt.Type == MenuEventType.Special && evt.SpecialValue == 1)
			{
				if (IsCardOverSlot())
				{
					PutCardOnBook();
				}
				else
				{
					InitPointLightForCardPushed();
					ScheduleVoiceOver();
					ReturnCardToInitSlot();
				}
			}
			else
			{
				if (element == BookCard && evt.Type == MenuEventType.Special && evt.SpecialValue == 3)
				{
					InitPointLightForCardPushed();
					ScheduleVoiceOver();
					ReturnCardToInitSlot();
				}
				else
				{
					if (element == LoginButton && evt.Type == MenuEventType.Special && evt.SpecialValue == 2)
					{
						Voice.Instance.Hide();
						CancelVoiceOver();
						TokenWindow tokenWindow = TokenWindow.Create(null);
						tokenWindow.Show();
					}
					else
					{
						if (element == SocialButton && evt.Type == MenuEventType.Special && evt.SpecialValue == 2)
						{
							// After a successful logout, the social and login check runs again. On
							// any error code nothing happens.
							LoginManager.Logout(delegate(RequestType type, SFSAPIResponses.SFSAPIResponseErrorCode errorCode, SFSObject parameters)
							{
								if (errorCode == SFSAPIResponses.SFSAPIResponseErrorCode.SFSAPIResponseErrorCode_NoError)
								{
									StartMenu.CheckSocialAndLogin(true);
								}
							});
						}
					}
				}
			}
		}

		// This check sits outside the else chain. A book-button press shows the hint text until
		// PutCardOnBook sets ResponseForEvents to false on the button.
		if (element == BookButton && evt.Type == MenuEventType.Special && evt.SpecialValue == 2)
		{
			AlertMessage.Instance.Show(LanguageManager.Instance.Text[Sheet.TalkingHeads, 151]);
		}
	}

	/// <summary>
	/// Always stops every playlist first. The opening track plays once, while the idle track loops.
	/// Calling it with play set to false only stops the music.
	/// </summary>
	private void PlayBackgroundMusic(bool play, bool playOpeningBook = false)
	{
		if (play)
		{
			bgndMusic.StopAllPlaylists();
			MusicPlaylist musicPlaylist = new MusicPlaylist("FUFMusic");
			if (playOpeningBook)
			{
				musicPlaylist.SetTracklist(new string[]
				{
					"Opens-Book-1"
				});
				musicPlaylist.IsLooped = false;
			}
			else
			{
				musicPlaylist.SetTracklist(new string[]
				{
					"Loop-Smooth-Transition"
				});
				musicPlaylist.IsLooped = true;
			}
			bgndMusic.PlayFromList(musicPlaylist, 0.6f);
		}
		else
		{
			bgndMusic.StopAllPlaylists();
		}
	}

	/// <summary>
	/// Builds a 32-segment radial mesh with vertex colours running from transparent to opaque
	/// black. Its x scale is stretched by the background camera's aspect ratio. It is handed to
	/// LightAnimation so the flash can act on the same overlay.
	/// </summary>
	private void CreateDarken()
	{
		Material materialTransparentColor = new Material(Shader.Find("Tequila/VertexColorize"));
		Color colorTransparent = new Color(0f, 0f, 0f, 0f);
		Color colorOpaque = new Color(0f, 0f, 0f, 1f);
		Darken = PrimitiveCreator.CreateAdvancedCircle(materialTransparentColor, 32, colorTransparent, new[]
		{
			1.0f, 0.5f, 0.5f
		}, new[]
		{
			colorTransparent, colorOpaque, colorOpaque
		});
		Darken.transform.localScale = new Vector3(BackgroundManager.Instance.BackgroundCamera.aspect, 1.0f, 1.0f);
		Darken.transform.parent = transform;
		Darken.gameObject.layer = LayerMask.NameToLayer("MenuBackground");
		LightAnimation.Darken = Darken;
	}

	/// <summary>
	/// The lock blocks the card and the book, and onFinish runs only after both are released. The
	/// book is released as soon as its show animation ends. The card stays hidden for 1.3 s more
	/// and is released after its own 1.5 s reveal.
	/// </summary>
	private void PlayEnterAnimation(ActionDelegate onFinish)
	{
		Lock animLock = new Lock();
		animLock.Block(BookCard);
		animLock.Block(Book);
		BookCard.AttachedCard.GetComponent<Renderer>().enabled = false;
		Book.AnimateShow(0f, delegate()
		{
			Scheduler.Instance.AddTask(1.3f, delegate()
			{
				BookCard.AttachedCard.GetComponent<Renderer>().enabled = true;
				BookCard.AnimateShowCard(1.5f, delegate()
				{
					animLock.Release(BookCard);
				});
			});
			animLock.Release(Book);
		});
		animLock.SetOnUnlock(true, onFinish);
	}

	/// <summary>
	/// Projects the offset from the card to the slot onto the card's own right and up axes. The
	/// drop is accepted when both distances are within 80% of the card's size. For example, a card
	/// 2 wide needs an x offset of at most 1.6.
	/// </summary>
	private bool IsCardOverSlot()
	{
		Card card = BookCard.AttachedCard;
		float xLimit = 0.8f * ((float)card.Width);
		float yLimit = 0.8f * ((float)card.Height);
		float xDistance = Mathf.Abs(Vector3.Dot(card.transform.right, Book.Slot.transform.position - card.transform.position));
		float yDistance = Mathf.Abs(Vector3.Dot(card.transform.up, Book.Slot.transform.position - card.transform.position));
		return xDistance <= xLimit && yDistance <= yLimit;
	}

	private void ReturnCardToInitSlot()
	{
		SoundManager.Instance.PlaySfx("sfx_podniesienie_karty_ID15");
		Book.Slot.OnMarker(false);
		Book.SetPerspective(true);
		BookCard.ReturnCardToInitSlot();
	}

	/// <summary>
	/// Runs AnimationHelper.AnimateResetCard, whose first callback puts the back texture and a
	/// full-quad UV set on the card and parents the temporary card under it. About 0.3 s later the
	/// card is scaled down by roughly 3% and nudged to sit in the slot.
	/// </summary>
	private void AnimateCardTransform(Card card, ActionDelegate onFinish)
	{
		Texture tmpTexture = null;
		AnimationHelper.AnimateResetCard(card, null, delegate()
		{
			if (onFinish != null)
			{
				onFinish();
			}
		}, delegate(Card tmpCard)
		{
			tmpTexture = card.GetComponent<Renderer>().material.mainTexture;
			card.GetComponent<Renderer>().material.mainTexture = card.BackObject.GetComponent<Renderer>().material.mainTexture;
			card.GetComponent<Renderer>().material.shader = Shader.Find("Tequila/CardsDiffuse");
			card.GetComponent<MeshFilter>().mesh.uv = new Vector2[]
			{
				new Vector2(0, 0),
				new Vector2(1, 0),
				new Vector2(1, 1),
				new Vector2(0, 1)
			};
			tmpCard.transform.parent = card.transform;
			tmpCard.transform.localScale = Vector3.one;
		}, delegate(Card tmpCard)
		{
			card.GetComponent<Renderer>().material.mainTexture = tmpTexture;
			card.RequireFrontTexture = false;
			card.GetComponent<Renderer>().material.mainTexture = card.BackObject.GetComponent<Renderer>().material.mainTexture;
			card.GetComponent<Renderer>().enabled = true;
			card.GetComponent<Renderer>().material.shader = Shader.Find("Tequila/CardsDiffuse");
		});
		Scheduler.Instance.AddTask(0.3f, delegate()
		{
			card.transform.localScale *= 0.9700018f;
			card.transform.localPosition += new Vector3(-0.0141f, -0.008f, 0f);
		});
	}

	/// <summary>
	/// Stops here, before any state changes, when the version status is Invalid or
	/// ClientVersionNewer.
	/// </summary>
	private void PutCardOnBook()
	{
		if (SFSAPIUtils.VersionStatus == SFSAPIUtils.VersionCompare.Invalid || SFSAPIUtils.VersionStatus == SFSAPIUtils.VersionCompare.ClientVersionNewer)
		{
			SFSAPIUtils.ShowInvalidClientVersionDialog();
			return;
		}

		PlayBackgroundMusic(false, false);
		PlayBackgroundMusic(true, true);
		SoundManager.Instance.PlaySfx("magic");
		// Stops the book button from raising the hint alert while the opening sequence runs.
		BookButton.ResponseForEvents = false;
		Voice.Instance.Hide();
		Card card = BookCard.AttachedCard;
		BookCard.ReleaseCard();
		PointLight.TurnOff();
		// Resets the tutorial progress to mission 0 and syncs it; the result of the sync is
		// ignored.
		UserInterface.CurrentUser.FUF_Status.NextMission = 0;
		PlayerInfoSynchronizer.Synchronize(delegate()
		{
		});
		SwrveEventsDictionary.FUF_PROLOGUE_0_OPEN_BOOK.post();
		// The steps run as nested callbacks: the slot move, then the flash and particles, then 0.2
		// s, then the card transform, then 0.6 s, then the book opens. After 0.9 s more the 4.2 s
		// zoom runs, the movie plays and the mission starts after 0.5 s.
		Book.Slot.MoveCardToSlot(card, delegate()
		{
			SoundManager.Instance.PlaySfx("sfx_slot_upadek_ID3");
			SoundManager.Instance.PlaySfx("magic");
			// Fades in over 0.15 s with an ease-in curve, holds for 0.4 s, then fades out over 0.7
			// s with an ease-out curve. For example, at t = 0.5 the fade-out curve -t²+2t gives
			// 0.75.
			EnlightScene(0.15f, t => t * t, 0.4f, 0.7f, t => -t * t + 2 * t);
			ParticleGroup putCardParticles = CeatePutCardParticles();
			Scheduler.Instance.AddTask(0.2f, delegate()
			{
				AnimateCardTransform(card, delegate()
				{
					Book.Slot.OnMarker(false);
					Scheduler.Instance.AddTask(0.6f, delegate()
					{
						Destroy(putCardParticles.gameObject);
						Book.Open(delegate()
						{
						});
						Scheduler.Instance.AddTask(0.9f, delegate()
						{
							ZoomCamera(delegate()
							{
								PlayBackgroundMusic(false, false);
								string name = "intro.mp4";

								if (!CardDynamicAssets.AreIpadRetinaAssetsLoaded())
								{
									name = "intro.mp4";
								}

								Color bgColor = Color.black;
								// Unity pauses while a full-screen movie plays, so the 0.5 s task
								// that starts the mission runs after playback ends.
								Handheld.PlayFullScreenMovie(name, bgColor, FullScreenMovieControlMode.CancelOnInput, FullScreenMovieScalingMode.AspectFill);
								Scheduler.Instance.AddTask(0.5f, delegate()
								{
									GameOptions options = FUF.CreateFUFMission(0);
									GameScene.Instance.StartGame(options, false, true);
								});
							});
						});
					});
				});
			});
		});
	}

	/// <summary>
	/// Starts three sequences of fade in, wait and fade out. Darken goes to alpha 0.6 and back to
	/// 1. Both background layers go to 0.8 grey and back to the idle value.
	/// </summary>
	private void EnlightScene(float fadeInTime, ST.UnitFunction fadeInDynamic, float delayTime,
		float fadeOutTime, ST.UnitFunction fadeOutDynamic)
	{
		LightAnimation.Enlight(3f, fadeInTime, fadeInDynamic, delayTime, fadeOutTime, fadeOutDynamic);

		var darkenColorTransform = new ST.LinearColorTransformParam(new Color(1f, 1f, 1f, 0.6f), fadeInTime, true, fadeInDynamic);
		var w = new ST.Wait(delayTime);
		var darkenColorTransform2 = new ST.LinearColorTransformParam(new Color(1f, 1f, 1f, 1f), fadeOutTime, true, fadeOutDynamic);
		TransformManager.Instance.AddTransform(Darken.gameObject, darkenColorTransform, w, darkenColorTransform2);

		var c1 = new Color(0.8f, 0.8f, 0.8f, 1f);
		var c2 = new Color(BackgroundDarken, BackgroundDarken, BackgroundDarken, 1f);

		var bottom = BackgroundManager.Instance.ActiveBackground.transform.Find("BackgroundBottom").gameObject;
		var bottomColor = new ST.LinearColorTransformParam(c1, fadeInTime, true, fadeInDynamic);
		var w2 = new ST.Wait(delayTime);
		var bottomColor2 = new ST.LinearColorTransformParam(c2, fadeOutTime, true, fadeOutDynamic);
		TransformManager.Instance.AddTransform(bottom, bottomColor, w2, bottomColor2);

		var top = BackgroundManager.Instance.ActiveBackground.transform.Find("BackgroundTop").gameObject;
		var topColor = new ST.LinearColorTransformParam(c1, fadeInTime, true, fadeInDynamic);
		var w3 = new ST.Wait(delayTime);
		var topColor2 = new ST.LinearColorTransformParam(c2, fadeOutTime, true, fadeOutDynamic);
		TransformManager.Instance.AddTransform(top, topColor, w3, topColor2);
	}

	/// <summary>
	/// Starts three tracked animations: the camera moves to ZoomCameraTarget, it rolls by -8
	/// degrees, and the white ColorPlane fades in. onFinish runs only after all three report
	/// OnListFinished.
	/// </summary>
	private void ZoomCamera(ActionDelegate onFinish)
	{
		float duration = 4.2f;

		var animLock = new Lock();

		var bezier = new BezierIntepolation2D(new Vector2(0, 0), new Vector2(0.9953077f, 0.135525f), new Vector2(0.7959464f, 0.8520267f),
			new Vector2(1f, 1f));
		// The easing uses the y value of a cubic Bezier curve at parameter t.
		ST.UnitFunction animDynamic = t => bezier.GetValue(t).y;

		animLock.Block(Camera3D);

		var transform = new ST.LinearPositionTransformParam(ZoomCameraTarget.transform.position, duration, false, animDynamic);
		TransformManager.Instance.AddTransform(Camera3D.gameObject, (id, obj, transform2, t) => {
			if (t == TransformEventType.OnListFinished)
				animLock.Release(Camera3D);
		}, transform);

		var targetColor = FullscreenColor;
		var startColor = targetColor;
		startColor.a = 0f;
		ColorPlane.GetComponent<Renderer>().enabled = true;

		var gap = 0.3f;

		animLock.Block(ColorPlane);
		ColorHelper.SetColor(ColorPlane, startColor);
		// The fade starts 0.3 s later and lasts 0.8 × 4.2 = 3.36 s, so the screen turns fully
		// white at 3.66 s, before the 4.2 s camera move ends.
		Scheduler.Instance.AddTask(gap, () => {
			var p = new ST.LinearColorTransformParam(targetColor, 0.8f * duration, true, animDynamic);
			TransformManager.Instance.AddTransform(ColorPlane, (id, obj, transform2, t) => {
				if (t == TransformEventType.OnListFinished)
					animLock.Release(ColorPlane);
			}, p);
		});

		// The transform is used as a separate lock key. Camera3D already holds the position move,
		// so the rotation needs its own key.
		animLock.Block(Camera3D.transform);
		var p2 = new ST.LinearRotationTransformParam(Quaternion.Euler(0f, 0f, -8f), duration, true, animDynamic);
		TransformManager.Instance.AddTransform(Camera3D.gameObject, (id, obj, transform2, t) => {
			if (t == TransformEventType.OnListFinished)
				animLock.Release(Camera3D.transform);
		}, p2);

		animLock.SetOnUnlock(true, () => {
			if (onFinish != null)
				onFinish();
		});
	}

	private void ScheduleVoiceOver()
	{
		// Each call overwrites the stored task id.
		voiceOverTaskID = Scheduler.Instance.AddTask(TimeToVoiceOver, () => {
			Voice.Instance.Talk(BookCard.AttachedCard.gameObject, VoiceType.Permanent, LanguageManager.Instance.Text[Sheet.TalkingHeads, 76], "76_fuf", TimeToVoiceOver, Camera3D, Vector3.zero, CharacterVoice.Sage);
		});
	}

	private void CancelVoiceOver()
	{
		Scheduler.Instance.CancelTask(voiceOverTaskID);
	}

	/// <summary>
	/// Bright, fast pulsing while the card is held. The values take effect on the light's next
	/// Update.
	/// </summary>
	private void InitPointLightForCardPoped()
	{
		PointLight.MinIntensity = 5.5f;
		PointLight.MaxIntensity = 6.5f;
		PointLight.IntensityChangeVelocity = 5f;
	}

	private void InitPointLightForCardPushed()
	{
		PointLight.MinIntensity = 0.3f;
		PointLight.MaxIntensity = 0.4f;
		PointLight.IntensityChangeVelocity = 1f;
	}

	/// <summary>
	/// Places the particles at the slot's PutParticleParent on the Game layer. The caller destroys
	/// them.
	/// </summary>
	private ParticleGroup CeatePutCardParticles()
	{
		ParticleGroup particle = Instantiate(ParticleManager.Instance.FUF_BookPutCard).GetComponent<ParticleGroup>();
		particle.transform.parent = Book.Slot.PutParticleParent.transform;
		particle.transform.localPosition = Vector3.zero;
		particle.SetLayer("Game");
		return particle;
	}
}
