/*
 * Shows the card produced by the forge and lets the player claim it. Awake builds the fixed parts
 * (header, avatar bar, claim button and a black circle mesh), and FitToResolution places them
 * relative to the menu camera and the bottom line sprite. OnLoad waits 1.1 seconds, then creates
 * the card and its glowing ghost and starts the reveal. The card shown comes from the static id
 * set through SetFinalCardId, so that call must come before the delayed task runs. Input stays
 * blocked from the start of the reveal until the ghost has faded and the zoom touchbox exists;
 * claiming adds the pending forge card to the album, synchronizes player info and then enters the
 * forge submenu.
 */
using System;
using UnityEngine;
using Sfs2X;
using static SFSAPIResponses;
using Sfs2X.Entities.Data;
using ST;

/// <summary>
/// Menu which show results from magic forge card creation.
/// </summary>
public class ForgeResultMenu : MenuEventCallback
{
    /// <summary>
    /// The scale of the card
    /// </summary>
    private float cardScale = 0.6f;

    /// <summary>
    /// Character size for the claim button
    /// </summary>
    private float charSizeClaimBtn = 2.7f;

    /// <summary>
    /// Size of the top lane
    /// </summary>
    private float LineTopXSize = 0.8f;

    /// <summary>
    /// Size of the bottom and top lanes
    /// </summary>
    private float LineXSize = 1f;

    /// <summary>
    /// The top line position
    /// </summary>
    private Vector3 TopLinePosition = new Vector3(0.5f, 0.803f, 0);

    /// <summary>
    /// The bottom line position
    /// </summary>
    private Vector3 BottomLinePosition  = new Vector3(0.5f, 0.245f, 0);

    /// <summary>
    /// The bottom text position
    /// </summary>
    private Vector3 BottomTextPosition = new Vector3(0.5f, 0.18f, 0);

    /// <summary>
    /// The reward slot position
    /// </summary>
    private Vector3 RewardSlotPosition = new Vector3 (0.57f, 0.58f, 0);

    /// <summary>
    /// Menu header
    /// </summary>
    private MenuHeader Header;

    /// <summary>
    /// Current user.
    /// </summary>
    private AvatarPart avatarPart;

    /// <summary>
    /// The claim button.
    /// </summary>
    private RectangleButton ClaimBtn;

    /// <summary>
    /// Contains card uid for last forged card.
    /// </summary>
    private static int finalCardId = -1;

    /// <summary>
    /// The circle gradient object
    /// </summary>
    private GameObject CircleGradient;

    /// <summary>
    /// The final card 3D object
    /// </summary>
    private Card finalCard;

    /// <summary>
    /// The card ghost copies 3D object
    /// </summary>
    private Card ghostCopy;

    /// <summary>
    /// The final card particles
    /// </summary>
    private ParticleGroup finalCardParticles;

    /// <summary>
    /// The particles appearing on card
    /// </summary>
    private ParticleGroup particlesAppear;

    /// <summary>
    /// The particles idle on top of card
    /// </summary>
    private ParticleGroup particlesIdle;

    /// <summary>
    /// The zoom button
    /// </summary>
    private ProcedurallyAnimatedButton zoomButton;

    /// <summary>
    /// The size of character in token text
    /// </summary>
    private float charSizeTile
    {
        get {
            // When CardDynamicAssets.IsThisIPhone reports true the token text size is 2.8,
            // otherwise 2.3.
            if (CardDynamicAssets.IsThisIPhone())
                return 2.8f;
            return 2.3f;
        }
    }

    /// <summary>
    /// The position of final reward token.
    /// </summary>
    private Vector3 toptilePosition
    {
        get  {
            // Both positions keep x at 0.5; only the height differs, 0.870 against 0.86.
            if (CardDynamicAssets.IsThisIPhone())
                return new Vector3(0.5f, 0.870f);
            return new Vector3(0.5f, 0.86f);
        }
    }

    /// <summary>
    /// The reward slot asset
    /// </summary>
    public GameObject RewardSlot;

    /// <summary>
    /// The bottom line sprite
    /// </summary>
    public tk2dSprite bottomLine;

    /// <summary>
    /// The bottom transparency gradient
    /// </summary>
    public GameObject Gradient;
  
    /// <summary>
    /// Called when menu is loading.
    /// </summary>
	public override void OnLoad()
	{
		// The avatar bar's buttons are disabled and the bar is bound to the current user before
		// anything else is shown.
		avatarPart.ButtonsEnabled = false;
		avatarPart.SetCurrentUser();

        // The card is built 1.1 seconds after loading, with this menu's gameObject as task owner
        // so OnUnload can cancel it. The order is required: CreateGhost copies finalCard's
        // transform and textures, and AnimateShowCard needs both cards.
        Scheduler.Instance.AddTask(1.1f, gameObject, delegate
        {
            ReleaseFinalCard();
            CreateFinalCard();
            CreateGhost(finalCard);
            AnimateShowCard();
        });

        // The player bar expands upward and its tabs are turned on.
        PlayerBar.Instance.Direction = PlayerBar.ExpansionDirection.Up;
        string[] tabNames = { "Tab2", "Tab3", "Tab4", "StatiscticTab" };
        PlayerBar.Instance.SetTabs(true);

        PlayBackgroundMusic(true);
	}

    /// <summary>
    /// Either switches to the looping LotteryMusic playlist or stops all music. When playing, every
    /// playlist is stopped first and the one-track playlist is then started only if one with that
    /// name is not already reported as playing.
    /// </summary>
    private void PlayBackgroundMusic(bool play)
    {
        if(play)
        {
            BackgroundMusic.Instance.StopAllPlaylists();

            MusicPlaylist playlist = new MusicPlaylist("LotteryMusic");
            playlist.SetTracklist(new string[] {"Twierdza_II_zgr1-NLZ"});
            playlist.IsLooped = true;

            if(!BackgroundMusic.Instance.IsPlayingFromList("LotteryMusic"))
                BackgroundMusic.Instance.PlayFromList(playlist, 0.6f);
        }
        else
        {
            BackgroundMusic.Instance.StopAllPlaylists();
        }
    }

	/// <summary>
	/// Called when menu is unloading.
	/// </summary>
	public override void OnUnload()
	{
        // The zoom button is created at runtime under finalCard, so it is destroyed here; it is
        // still null if the menu is left before the reveal finished.
        if (zoomButton != null)
            UnityEngine.Object.DestroyImmediate(zoomButton.gameObject);

        // Drops the delayed card creation if it has not run yet, so no card is built for a menu
        // that is gone.
        Scheduler.Instance.CancelTasksFromOwner(gameObject);
	}

    /// <summary>
    /// Creates the menu elements.
    /// </summary>
    public void Awake()
    {
        // The circle is created first because the last AdjustElement call below positions it
        // against bottomLine.
        CircleGradient = CreateCircle();

        // The header starts with interface string 412; SetTexts replaces it with string 846 on
        // every translation pass.
        Header = MenuHeader.Create();
        Header.transform.parent = transform;
        Header.HeaderText.Text = LanguageManager.Instance.Text[Sheet.Interface, 412];
        Header.HideAndDeactivateAllButtons();

        // The avatar bar shows the nickname and virtual goods content types.
        avatarPart = AvatarPart.CreateAvatarPart(true, true, 1.7f, true, AvatarPartBar.ContentType.Nick, AvatarPartBar.ContentType.VirtualGoods);
        avatarPart.transform.parent = transform;

        Gradient.layer = LayerMask.NameToLayer("Menu");

        // The claim button is green, extra large, ornamented on both sides and set to the
        // HiperActive state; its name gets this menu's name appended.
        ClaimBtn = RectangleButton.Create(transform, ProcedurallyColoredButton.ColorSet.Green, RectangleButton.Size.XL);
        ClaimBtn.SetOrnaments(RectangleButton.Ornaments.Both);
        ClaimBtn.name = "claimBtn" + name;
        ClaimBtn.SetText(LanguageManager.Instance.Text[Sheet.Interface, 410]);
        ClaimBtn.Recreate();
        ClaimBtn.ChangeState(ButtonState.HiperActive);

        // Centers the whole menu on the menu camera, then puts the circle's top on bottomLine's
        // center.
        PositionHelper.AdjustElement(gameObject,
                                     PositionHelper.Center,
                                     MainMenuManager.Instance.MenuCamera,
                                     PositionHelper.Center,
                                     Axis.X, Axis.Y);
        PositionHelper.AdjustElement(CircleGradient,
                                     PositionHelper.Top,
                                     bottomLine.gameObject,
                                     PositionHelper.Center,
                                     Axis.X, Axis.Y);
        // Only z is forced to 1 after positioning; x and y keep what AdjustElement gave.
        CircleGradient.transform.localPosition = CircleGradient.transform.localPosition.getWithZ(1f);
    }

    #region CircleCreation

    /// <summary>
    /// Creates the circle angular.
    /// </summary>
    /// <returns>The circle gradient component.</returns>
    private GameObject CreateCircle()
    {
        // A circle mesh spanning the angles 90 to 270 is made, and its vertex colors are black
        // with alpha 1 only at vertex 0 and alpha 0 at every other vertex, so each triangle using
        // vertex 0 fades away from it.
        GameObject tempobj = PrimitiveCreator.CreateCircle(90f, 270f);
        tempobj.name = "CircleShadow";

        // sharedMesh is edited directly, so the colors go into the mesh this object renders
        // without making an instance copy.
        Mesh flurryMesh = tempobj.GetComponent<MeshFilter>().sharedMesh;
        Color[] colors = new Color[flurryMesh.vertices.Length];
        colors[0] = new Color(0.0f, 0.0f, 0.0f, 1);
        for (int i = 1; i < colors.Length; i++)
        {
            colors[i] = new Color(0.0f, 0.0f, 0.0f, 0);
        }
        flurryMesh.colors = colors;

        tempobj.transform.parent = transform;
        tempobj.transform.localPosition = new Vector3(0, 0, -0.01f);
        // ColorHelper also sets the object's color to opaque black.
        ColorHelper.SetColor(tempobj, new Color(0.0f, 0.0f, 0.0f, 1));

        tempobj.gameObject.layer = LayerMask.NameToLayer("Menu");
        tempobj.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);

        return tempobj;
    }

    #endregion

    #region Fit to resolution and translation
    /// <summary>
    /// Fits to resolution
    /// </summary>
    public override void FitToResolution(bool firstTime)
	{
		// Layout order matters: bottomLine is sized and placed first, then the claim button and
		// the circle are placed relative to it. AfterTranslation calls this again with firstTime
		// false.
		Header.FitToResolution();
		avatarPart.FitToResolution(AvatarPart.Mode.MenuBottom);
        // After the avatar bar is fitted to the menu bottom, it is moved to local z -5.
        avatarPart.transform.localPosition = avatarPart.transform.localPosition.getWithZ(-5f);

		BackgroundManager.Instance.SetBackground("MainBack", "city");

        // Place the relative elements
        PositionHelper.AdjustElement(RewardSlot,
                                     new Vector3(0.5f, 0.5f),
                                     MainMenuManager.Instance.MenuCamera,
                                     RewardSlotPosition);

        // bottomLine is scaled to the full camera width (LineXSize 1) while keeping its aspect,
        // then centered at x 0.5, y 0.245.
        PositionHelper.AdjustSizePerserveAspect(bottomLine.gameObject,
                                                MainMenuManager.Instance.MenuCamera,
                                                Axis.X,
                                                LineXSize,
                                                Axis.X, Axis.Y);
        PositionHelper.AdjustElement(bottomLine.gameObject,
                                    new Vector3(0.5f, 0.5f),
                                    MainMenuManager.Instance.MenuCamera,
                                    BottomLinePosition,
                                    Axis.X, Axis.Y);

        // bottomLine is put 0.1 further along z than the claim button before the button is
        // centered on the line.
        bottomLine.transform.position = bottomLine.transform.position.getWithZ(ClaimBtn.transform.position.z + 0.1f);
        PositionHelper.AdjustElement(ClaimBtn.gameObject,
                                     PositionHelper.Center,
                                     bottomLine.gameObject,
                                     PositionHelper.Center);

        // A second pass measures the offset between the center of ClaimBtn.EditorDebugForeground
        // and the line's center, then moves the whole button by it on x and y, so that child
        // rather than the button's overall bounds is centered on the line.
        Vector3 delta = PositionHelper.GetAdjustElement(ClaimBtn.EditorDebugForeground.gameObject,
                                              PositionHelper.Center,
                                              bottomLine.gameObject,
                                              PositionHelper.Center,
                                              Axis.X, Axis.Y);
        PositionHelper.Move(ClaimBtn.gameObject, delta, Axis.X, Axis.Y);


        // The gradient plane is rebuilt, sized to the full width and 0.085 of the height, and
        // centered at y 0.895.
        Gradient.GetComponent<GradientPlane>().RecreatePlane();

        PositionHelper.AdjustSize(Gradient.gameObject,
                                  MainMenuManager.Instance.MenuCamera,
                                  new Vector2(1f, 0.085f),
                                  Axis.X, Axis.Y);
        PositionHelper.AdjustElement(Gradient.gameObject,
                                     PositionHelper.Center,
                                     MainMenuManager.Instance.MenuCamera,
                                     new Vector3(0.5f,0.895f),
                                     Axis.X, Axis.Y);


        // The circle takes bottomLine's width on x only, and its top is anchored at point (0.5,
        // 0.3) of the line.
        PositionHelper.AdjustSize(CircleGradient.gameObject,
                                  bottomLine.gameObject,
                                  new Vector3(1f,1f),
                                  Axis.X);
        PositionHelper.AdjustElement(CircleGradient.gameObject,
                                     PositionHelper.Top,
                                     bottomLine.gameObject,
                                     new Vector3(0.5f, 0.3f, 0),
                                     Axis.X, Axis.Y);
    }

    /// <summary>
    /// Called when language changed.
    /// </summary>
    public override void AfterTranslation(Language language, bool firstTime)
	{
        // Texts are set before fitting, so the layout is computed with the new strings in place.
        SetTexts();
        FitToResolution(false);
	}

    /// <summary>
    /// Helper method for translation
    /// </summary>
    private void SetTexts()
    {
        Header.HeaderText.Text = LanguageManager.Instance.Text[Sheet.Interface, 846];
        ClaimBtn.SetText(LanguageManager.Instance.Text[Sheet.Interface, 410]);
    }

    #endregion

    /// <summary>
    /// Sets the final card id.
    /// </summary>
    /// <param name="id">ID of card.</param>
    public static void SetFinalCardId(int id)
    {
        // The id is static, so it can be set before the menu exists; CreateFinalCard reads it when
        // the delayed task runs. It starts at -1 and is not reset here after use.
        finalCardId = id;
    }
		
    /// <summary>
    /// Claims the forged card.
    /// </summary>
    /// <param name="onFinish">On finish.</param>
    private void ClaimReward(ActionDelegate onFinish)
    {
        // The pending forge card is added to the album locally and then cleared before the server
        // sync. On success onFinish runs; on error only input is unblocked.
        if (UserInterface.CurrentUser.ForgeCardToClaim != null)
        {
            UserInterface.CurrentUser.AddCardToAlbum(UserInterface.CurrentUser.ForgeCardToClaim);
            UserInterface.CurrentUser.ForgeCardToClaim = null;
        }
        PlayerInfoSynchronizer.Synchronize(onFinish, delegate(SFSAPIResponseErrorCode errorCode)
                {
                    BlockInput = false;
                }
            );
    }

    /// <summary>
    /// Handles the menu events.
    /// </summary>
    /// <param name="element">Element.</param>
    /// <param name="evt">Evt.</param>
    public override void OnMenuEvent(MenuElement element, MenuEvent evt)
    {
        // Claiming starts only on a Special event with value 2 from the claim button.
        if (element == ClaimBtn && evt.Type == MenuEventType.Special && evt.SpecialValue == 2)
        {
            // Posts the claim event from the events dictionary before any claim work starts.
            SwrveEventsDictionary.CARD_COLLECTION_FORGE_CLAIM.post();

            // Input is blocked for the whole claim; the success callback unblocks it and enters
            // the card album's ForgeMenu submenu.
            ActionDelegate AfterDownload = delegate
            {
                BlockInput = true;
                ClaimReward(
                    () =>
                    {
                        BlockInput = false;
                        CardMenuHelper.CardAlbum.GetSubmenu("ForgeMenu").Enter();
                    }
                );

            };

            // The delegate is invoked at once.
            AfterDownload();
        }
        else if (element == zoomButton && evt.Type == MenuEventType.Special && evt.SpecialValue == 2)
        {
            // Zoom is given finalCard's data as a one-element array, together with interface
            // string 847.
            ZoomMenu.Instance.StartZoom(LanguageManager.Instance.Text[Sheet.Interface, 847], new CardData[] { finalCard.Data });
        }

        // Every event, including those handled above, is also passed to the avatar bar.
        avatarPart.ProcessEvent(element, evt);
    }

    #region Animations

    /// <summary>
    /// Animations show card
    /// </summary>
    private void AnimateShowCard()
    {
        // The reveal blocks input, starts the appear particles, makes finalCard fully transparent
        // and grows the ghost from a tenth of its size. When that step ends, finalCard fades in
        // over 0.7 seconds while the ghost fades out over the same time. When the ghost's fade
        // ends, its texture references are dropped, the zoom touchbox is built over finalCard, the
        // ghost is pushed back to CardManager and input is unblocked.
        float visibilityTransformTime = 0.7f;
        BlockInput = true;

        particlesAppear = (Instantiate(ParticleManager.Instance.LotteryAppear, new Vector3(0, 0, 0), Quaternion.identity) as GameObject).GetComponent<ParticleGroup>();
        particlesAppear.transform.parent = transform;
        particlesAppear.EnableEmission = true;
        particlesAppear.transform.localPosition = new Vector3(0, 0.2f, -1f);

        // Alpha 0 hides finalCard until its visibility transform runs, so only the ghost is seen
        // while it grows.
        finalCard.GetComponent<Renderer>().material.color = new Color(1, 1, 1, 0);

        SimpleRewardTransform(ghostCopy.gameObject, delegate
            {
                ITransform visibilityTransform = new RecursiveVisibilityTransform(0, 1, visibilityTransformTime);
                ITransform visibilityTransformGhost = new RecursiveVisibilityTransform(0, visibilityTransformTime);

                // The final-card particles are parented to finalCard so they follow it; they are
                // scaled by 0.4 and squeezed to 0.31 by 0.19.
                finalCardParticles = Instantiate(ParticleManager.Instance.FusionFinalCard).GetComponent<ParticleGroup>();
                finalCardParticles.SetLayer("Menu");
                finalCardParticles.transform.parent = finalCard.transform;
                finalCardParticles.ScaleParticles(0.4f);
                finalCardParticles.transform.localPosition = new Vector3(0.02f, -0.03f, -0.3f);
                finalCardParticles.transform.localScale = new Vector3(0.31f, 0.19f, 1f);
                particlesIdle = (Instantiate(ParticleManager.Instance.LotteryIdle, new Vector3(0, 0, 0), Quaternion.identity) as GameObject).GetComponent<ParticleGroup>();
                particlesIdle.transform.parent = transform;
                particlesIdle.EnableEmission = true;
                particlesIdle.transform.localPosition = new Vector3(-0.6f, 1f,-1f);

                TransformManager.Instance.AddTransform(finalCard.gameObject, visibilityTransform);
                TransformManager.Instance.AddTransform(ghostCopy.gameObject,
                                                        delegate(int id, GameObject obj, ITransform transform, TransformEventType t)
                                                        {
                                                            if (t == TransformEventType.OnListFinished)
                                                            {

                                                                // The ghost's texture references, which point at
                                                                // finalCard's sprite texture set in CreateGhost, are
                                                                // cleared before the ghost goes back to CardManager.
                                                                ghostCopy.RequireFrontTexture = false;
                                                                ghostCopy.TextureSprite = null;
                                                                ghostCopy.GetComponent<Renderer>().sharedMaterial.mainTexture = null;

                                                                // The zoom touchbox covers finalCard's renderer
                                                                // bounds as they are once the fade-in has ended.
                                                                zoomButton = new GameObject("ZoomButton").AddComponent<ProcedurallyAnimatedButton>();
                                                                zoomButton.transform.parent = finalCard.transform;
                                                                zoomButton.GenerateTouchbox(finalCard.GetComponent<Renderer>().bounds);

                                                                RetrieveElements();
                                                                CardManager.Instance.PushCard(ghostCopy);

                                                                BlockInput = false;
                                                            }

                                                        },
                                                        visibilityTransformGhost);
            }
        );

    }

    /// <summary>
    /// Makes a simple transition with specified object. It gets from compressed to normal form in a given time, with escalation.
    /// </summary>
    private void SimpleRewardTransform(GameObject card, ActionDelegate onFinish)
    {
        // The card is set to 0.1 of its scale and then grows back linearly to the original over 1
        // second; the identity easing delegate keeps the growth linear. Example: a scale of 0.6
        // starts at 0.06 and reaches 0.6 after 1 second.
        float scaleTime = 1f;
        float timeToHide = 0.3f;
        float timeForShow = 0.65f;

        Vector3 targetScale = card.transform.localScale * 0.1f; // Compressed
        Vector3 startScale = card.transform.localScale * 1f;    // Normal

        card.transform.localScale = targetScale;

        LinearScaleTransformParam scaleTransform = new LinearScaleTransformParam(startScale, scaleTime, delegate(float t)
        {
            return t;
        });

        card.SetActive(true);
        // The scale transform is owned by this menu's gameObject. A separate list on the same card
        // runs a visibility change to 1 over 0.3 seconds and then a 0.65 second wait, and onFinish
        // fires when that list ends, 0.95 seconds after it starts.
        TransformManager.Instance.AddTransform(card, gameObject, scaleTransform);
        RecursiveVisibilityTransform vt1 = new RecursiveVisibilityTransform(1, timeToHide);
        TransformManager.Instance.AddTransform(card.gameObject,
                                               delegate(int id, GameObject obj, ITransform transform, TransformEventType t)
                                               {
                                                   if (t == TransformEventType.OnListFinished)
                                                   {
                                                       if (onFinish != null)
                                                           onFinish();
                                                   }
                                               }, 
                                               vt1, new Wait(timeForShow));
    }
        
    #endregion

    #region Card

    /// <summary>
    /// Returns the previously shown card to CardManager and destroys its particles.
    /// </summary>
    private void ReleaseFinalCard()
    {
        if (particlesAppear != null)
            UnityEngine.Object.Destroy(particlesAppear.gameObject);
        if (particlesIdle != null)
            UnityEngine.Object.Destroy(particlesIdle.gameObject);
        if (finalCardParticles != null)
            UnityEngine.Object.DestroyImmediate(finalCardParticles.gameObject);
        if (finalCard != null)
        {
            ProcedurallyAnimatedButton cardButton = finalCard.gameObject.GetComponent<ProcedurallyAnimatedButton>();
            if (cardButton != null)
                UnityEngine.Object.DestroyImmediate(cardButton);
            CardManager.Instance.PushCard(finalCard);
            finalCard = null;
        }
    }

    private void CreateFinalCard()
    {
        // finalCard is taken from CardManager, set to big size with its front texture required,
        // placed 0.2 up and 4.5 along z from the menu, parented to it and scaled by cardScale 0.6.
        finalCard = CardManager.Instance.PopCard();
        finalCard.CanBeShared = false;
        finalCard.SetCardSize(CardSize.Big);
        finalCard.RequireFrontTexture = true;
        finalCard.Visible = true;
        finalCard.Top = true;
        finalCard.gameObject.layer = LayerMask.NameToLayer("Menu");

        finalCard.BackObject.layer = LayerMask.NameToLayer("Menu");
        finalCard.transform.position = transform.position + new Vector3(0, 0.2f, 4.5f);
        finalCard.transform.rotation = transform.rotation;
        finalCard.transform.parent = transform;
        finalCard.transform.localScale = finalCard.transform.localScale * (cardScale);

        // The touchbox of the button added to finalCard matches the renderer's bounds at this
        // scale.
        finalCard.gameObject.AddComponent<ProcedurallyAnimatedButton>();
        finalCard.gameObject.GetComponent<ProcedurallyAnimatedButton>().TouchBoxHeight = finalCard.GetComponent<Renderer>().bounds.size.y;
        finalCard.gameObject.GetComponent<ProcedurallyAnimatedButton>().TouchBoxWidth = finalCard.GetComponent<Renderer>().bounds.size.x;

        finalCard.name = "CardPrefab";

        // Inside the render callback, the name is drawn with resize wrapping and the small image
        // texture is swapped for its big version, looked up by the small texture's name. After
        // Initialize, the small texture is put back on the shared CardRenderer image object and
        // the big one is unloaded.
        Texture2D bigImageTexture = null;
        Texture2D smallImageTexture = null;
        finalCard.Initialize(
            CardsInterface.GetCardById(finalCardId),
            // Sets the small textures and grabs a copy for the big ones because the small one
            // will be destroyed
            () => {
                CardRenderer.Instance.NameTextMode = CardRenderer.NameTextWrapMode.Resize;
                CardRenderer.Instance.SetName(CardsInterface.GetCardById(finalCardId));

                smallImageTexture = CardRenderer.Instance.ImageObject.GetComponent<Renderer>().material.mainTexture as Texture2D;
                bigImageTexture = CardManager.Instance.ImageManager.GetBigTexture(smallImageTexture.name);

                // Renders the card with the big image
                CardRenderer.Instance.ImageObject.GetComponent<Renderer>().material.mainTexture = bigImageTexture;
            }
        );

        // Restore the small card
        CardRenderer.Instance.ImageObject.GetComponent<Renderer>().material.mainTexture = smallImageTexture;

        // Unload the temp aseet
        ResourcesHelper.UnloadAsset(bigImageTexture, false);
    }

    private void CreateGhost(Card cardFrom)
    {
        // The ghost copies finalCard's position, rotation and scale. It uses the ghost material
        // loaded from Resources, with finalCard's sprite texture and UVs, so it shows the same
        // front.
        string materialPath = "EarthcoreParticles/GhostCopy/CardGhostCopyMaterial";
        Texture cardTexture = cardFrom.GetComponent<Renderer>().material.mainTexture;
        ghostCopy = CardManager.Instance.PopCard();
        ghostCopy.RequireFrontTexture = true;
        ghostCopy.Top = true;
        ghostCopy.transform.position = cardFrom.transform.position;
        ghostCopy.transform.rotation = cardFrom.transform.rotation;
        ghostCopy.transform.localScale = cardFrom.transform.localScale;
        ghostCopy.GetComponent<Renderer>().material = Resources.Load<Material>(materialPath);
        ghostCopy.GetComponent<Renderer>().sharedMaterial.mainTexture = cardFrom.TextureSprite.Texture;
        ghostCopy.GetComponent<MeshFilter>().mesh.uv = cardFrom.TextureSprite.RectUV;

        // finalCard's renderer texture feeds both _Moving_Tex and _NoiseTex; _Color is set to a
        // green-blue tint and _Intensity to 2.5.
        ghostCopy.GetComponent<Renderer>().material.SetTexture("_Moving_Tex", cardTexture);
        ghostCopy.GetComponent<Renderer>().material.SetTexture("_NoiseTex", cardTexture);
        ghostCopy.GetComponent<Renderer>().material.SetColor("_Color", new Color(0,0.80784315f,0.7764706f));
        ghostCopy.GetComponent<Renderer>().material.SetFloat("_Intensity", 2.5f);

        ghostCopy.gameObject.layer = LayerMask.NameToLayer("Menu");

        // The mask's color and offset animations are off; it is given start and target colors, a
        // downward direction, intensity limits of 0.5 to 3 and its velocities.
        AnimatedMask animMask = ghostCopy.gameObject.AddComponent<AnimatedMask>();
        animMask.AnimateColor = false;
        animMask.AnimateOffset = false;
        animMask.InitColor = ColorExtender.fromARGB(104, 204, 246, 15);
        animMask.TargetColor = ColorExtender.fromARGB(0, 219, 220, 255);
        animMask.Direction = new Vector2(0, -1);
        animMask.MinIntensity = 0.5f;
        animMask.MaxIntensity = 3.0f;
        animMask.IntensityVelocity = 5f;
        animMask.Velocity = 1f;
        animMask.ColorVelocity = 10f;
    }

    #endregion
}
