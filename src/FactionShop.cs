/*
 * Runs a shop page where the user picks a faction. A three-column DynamicTable holds one
 * FactionElement per faction, and the card nearest the table's centre decides which description,
 * header and ensign button state are shown. OnLoad builds the table and moves it to the user's
 * current faction. A table listener calls onPressDelegate when the table is grabbed, which hides
 * the name and description, and onFinishDelegate when it settles, which refreshes and shows them
 * again. OnMenuEvent times presses to detect taps and runs the diamond purchase, then syncs with
 * the server and restores the old faction and avatar if the sync fails.
 */
using UnityEngine;
using System;
using ST;
using Sfs2X.Entities.Data;

public class FactionShop : ShopPart
{
    public float buttonTextSize = 3;
    /// <summary>
    /// Name and description character sizes handed to every FactionElement in setFactions.
    /// </summary>
    public float factionNameTextSize = 4;
    public float factionDescriptionTextSize = 2;

    public TextMeshWrapper headerText;

    private int hidingId;
    public GameObject factionDescription;

    public GameObject TopEdge;
    public GameObject BottomEdge;
    public GameObject BottomLine;
    public SimpleTextScroll factionDescriptionScroll;
    public GameObject factionDescriptionScrollBottom;
    /// <summary>
    /// Local position of the scroll's bottom piece, read in FitToResolution only after the
    /// description block has been placed.
    /// </summary>
    Vector3 descriptionBottomPosition;
    public tk2dSprite LightBackground;
    int showingId;
    /// <summary>
    /// Looked up in Initialize, where scrollShader is given to the description renderer's material.
    /// </summary>
    Shader scrollShader;
    Shader bannerShader;
    /// <summary>
    /// One row of three cards; setFactions puts Enchanters, Rogues and Warriors in columns 0, 1 and
    /// 2.
    /// </summary>
    public DynamicTable Table;
    public GameObject prefab;
    public Transform PoolObjectRoot;
    /// <summary>
    /// Created in OnLoad from prefab under PoolObjectRoot; every cell's data refers to this one
    /// pool.
    /// </summary>
    private AbstractPool<DynamicTableElement> elementsPool;

    // RESIZING
    private float HeaderTextSize
    {
        get
        {
            // The iPhone check comes first, so an iPhone gets 2.3 whatever the iPad retina check
            // would return; iPad retina gets 1.7 and everything else gets 2.1.
            if (CardDynamicAssets.IsThisIPhone())
            {
                return 2.3f;
            }
            else if (CardDynamicAssets.AreIpadRetinaAssetsLoaded())
            {
                return 1.7f;
            }
            else
                return 2.1f;
        }
    }

    /// <summary>
    /// Anchor for the header, used only on iPhone in FitToResolution, where its z is also copied to
    /// the header's local z.
    /// </summary>
    private Vector3 HeaderTextPosition
    {
        get
        {
            if (CardDynamicAssets.IsThisIPhone())
            {
                return new Vector3(0.5f, 0.82f, -2.99f);
            }
            else
                return new Vector3(1, 1, 1);
        }
    }

    /// <summary>
    /// Both branches return the same value; it is the wrap width used for the header and the
    /// description text, e.g. a camera width of 8 gives 6.
    /// </summary>
    private float DescriptionWraplines
    {
        get
        {
            if (CardDynamicAssets.IsThisIPhone())
            {
                return PositionHelper.GetSize(MainMenuManager.Instance.MenuCamera).x * 0.75f;          // temporary hardcoded - knowwing that description is 0.25 of viewport, we need complete width to be 75%
            }
            else
            {
                // temporary hardcoded - knowwing that description is 0.25 of viewport, we need complete width to be 75%
     
                return (PositionHelper.GetSize(MainMenuManager.Instance.MenuCamera).x * 0.75f);
            }
        }
    }

    private Vector3 EnlistButtonPosition
    {
        get
        {
            if (CardDynamicAssets.IsThisIPhone())
            {
                return new Vector3(0, 0.13f, -0.51f);
            }
            else
                return new Vector3(0, -0.01f, -0.51f);
        }
    }

    /// <summary>
    /// Anchor for the table centre in FitToResolution; on iPhone it sits slightly higher, 0.67
    /// against 0.655.
    /// </summary>
    private Vector3 TablePosition
    {
        get
        {
            if (CardDynamicAssets.IsThisIPhone())
            {
                return new Vector3(0.5f, 0.67f, 0);
            }
            else
                return new Vector3(0.5f, 0.655f, 0);
        }
    }

    /// <summary>
    /// Anchor for the description block's parent in FitToResolution.
    /// </summary>
    private Vector3 DescripitionPosition
    {
        get
        {
            if (CardDynamicAssets.IsThisIPhone())
            {
                return new Vector3(0.5f, 0.305f, 0);
            }
            else
                return new Vector3(0.5f, 0.32f, 0);
        }
    }

    private Vector3 enlistButtonPosition
    {
        get
        {
            if (CardDynamicAssets.IsThisIPhone())
            {
                return new Vector3(0, 0.13f, -0.51f);
            }
            else
                return new Vector3(0, -0.01f, -0.1f);
        }
    }

    private Vector3 tablePosition
    {
        get
        {
            if (CardDynamicAssets.IsThisIPhone())
            {
                return new Vector3(0.5f, 0.67f, 0);
            }
            else
                return new Vector3(0.5f, 0.655f, 0);
        }
    }

    private Vector3 descripitionPosition
    {
        get
        {
            if (CardDynamicAssets.IsThisIPhone())
            {
                return new Vector3(0.5f, 0.305f, 0);
            }
            else
                return new Vector3(0.5f, 0.32f, 0);
        }
    }

    /// <summary>
    /// Picks a top anchor for the light background between y 0.89 and 0.88, with the 3:4 and 9:16
    /// aspect ratios as the two ends.
    /// </summary>
    private Vector3 backGroundPosition
    {
        get
        {
            return ConvertHelper.LerpBetween(new Vector3(0.5f, 0.89f), new Vector3(0.5f, 0.88f), ConvertHelper.AspectRatio.ar3_4, ConvertHelper.AspectRatio.ar9_16); 
        }
    }


    //Positions of the scrolling text, used by shader
    private float[] SrollTextParamters
    {
        // Read by index in OnLoad as the max fade distance, min fade distance and centre offset of
        // the scroll text material; only the offset differs between iPhone and other devices.
        get
        {
            if (CardDynamicAssets.IsThisIPhone())
            {
                return new[] { 0.45f, 0.3f, -0.25f };
            }
            else
            {
                return new[] { 0.45f, 0.3f, -0.15f };
            }
        }
    }

    /// <summary>
    /// Registers the listener through which the table reports presses and finished targeting;
    /// without it the centre card's name and description would never hide or reappear.
    /// </summary>
    public override void Initialize()
    {

        scrollShader = UnityEngine.Shader.Find("Tequila/3D Text Shader Scroll");
        bannerShader = Shader.Find("Refract2D/1 Background/4 Refractors");
        // Renderer.material gives this renderer its own material instance, so the shader change
        // does not touch other users of the shared material.
        factionDescription.GetComponent<Renderer>().material.shader = scrollShader;

        Table.AddListener(new FactionElementListener(onPressDelegate, onFinishDelegate));
        headerText.WorldCharacterSize = HeaderTextSize;
    }

    /// <summary>
    /// Order matters here: the description parent is placed before descriptionBottomPosition is
    /// read, and the table is moved before its z is forced to -0.55.
    /// </summary>
    public override void FitToResolution()
    {
        this.ChangeRenderQueue();
        if (CardDynamicAssets.IsThisIPhone())
        {
            PositionHelper.AdjustElement(headerText.gameObject, PositionHelper.Center, MainMenuManager.Instance.MenuCamera, HeaderTextPosition);
            // The header is placed from the anchor first, then the anchor's z is written to its
            // local position explicitly.
            headerText.transform.localPosition = headerText.transform.localPosition.getWithZ(HeaderTextPosition.z);

            PositionHelper.AdjustSizePerserveAspect(LightBackground.gameObject, MainMenuManager.Instance.MenuCamera, Axis.X, 1);
            PositionHelper.AdjustSize(LightBackground.gameObject, MainMenuManager.Instance.MenuCamera, new Vector3(0, 0.5f, 0), Axis.Y);

            // The height is multiplied rather than set, so every iPhone call grows the touch box
            // by another 30 percent.
            factionDescriptionScroll.TouchBoxHeight *= 1.3f;

            PositionHelper.AdjustElement(BottomLine.gameObject, PositionHelper.Center, factionDescriptionScroll.BottomEdge.Mask, PositionHelper.Top);
            PositionHelper.AdjustElement(BottomEdge, PositionHelper.Top, MainMenuManager.Instance.MenuCamera, new Vector3(0.5f, 0.05f), Axis.Y);
            PositionHelper.AdjustElement(factionDescriptionScrollBottom, PositionHelper.Top, MainMenuManager.Instance.MenuCamera, new Vector3(0.5f, 0.16f), Axis.Y);
        }

        PositionHelper.AdjustElement(LightBackground.gameObject, PositionHelper.Top, MainMenuManager.Instance.MenuCamera, backGroundPosition);

        PositionHelper.AdjustElement(Table.gameObject, new Vector3(0.5f, 0.5f, 0), PositionHelper.GetSizeFromTouchbox, PositionHelper.GetCenterFromTouchbox, MainMenuManager.Instance.MenuCamera.gameObject, TablePosition, PositionHelper.GetSizeFromCamera, PositionHelper.GetCenterFromPosition, PositionHelper.Move);

        // The touch box spans the full camera width.
        Table.TouchBoxWidth = PositionHelper.GetSize(MenuCamera).x;
        // Height is half of what is left after the parent menu's header and tabs are removed; e.g.
        // camera height 10, header 1 and tabs 1 give (10 - 1 - 1) / 2 = 4.
        Table.TouchBoxHeight = (PositionHelper.GetSize(MenuCamera).y - PositionHelper.GetSize(ParentMenu.Header.gameObject).y - PositionHelper.GetCompoundSize(ParentMenu.Tabs.gameObject).y) / 2;

        PositionHelper.AdjustElement(factionDescriptionScroll.transform.parent.gameObject, PositionHelper.Center, MenuCamera, DescripitionPosition);
        descriptionBottomPosition = factionDescriptionScrollBottom.transform.localPosition;

        // Forces the table's z after AdjustElement has placed it.
        Table.transform.localPosition = Table.transform.localPosition.getWithZ(-0.55f);

        SetGoodZPositions();

        TextHelper.WrapLines(headerText.GetComponent<TextMesh>(), DescriptionWraplines, 10, 10f);
    }

    /// <summary>
    /// UpdateTexts checks that the table has cells, so this is harmless before OnLoad.
    /// </summary>
    public override void AfterTranslation(Language language, bool firstTime)
    {
        UpdateTexts();
    }

    /// <summary>
    /// TargetToFaction and the tap handler compute a column as (int)faction - 1, so this column
    /// order has to follow the enum's numeric order.
    /// </summary>
    private void setFactions()
    {
        Table.GetCellElement(0, 0).GetComponent<FactionElement>().Setup(CardFraction.Enchanters, factionNameTextSize, factionDescriptionTextSize);
        Table.GetCellElement(1, 0).GetComponent<FactionElement>().Setup(CardFraction.Rogues, factionNameTextSize, factionDescriptionTextSize);
        Table.GetCellElement(2, 0).GetComponent<FactionElement>().Setup(CardFraction.Warriors, factionNameTextSize, factionDescriptionTextSize);
    }

    /// <summary>
    /// Builds the 3x1 table between StartModify and EndModify, fills the cells, moves to the user's
    /// faction, and sets up the description scroll's end ornament and fade shader.
    /// </summary>
    public override void OnLoad()
    {
        Table.StartModify();
        Table.SetDimension(3, 1);

        DynamicTable.RowData rd = Table.GetRowData(0);
        // Row height 2 with no top or bottom padding.
        rd.Height = 2;
        rd.TopPadding = 0;
        rd.BottomPadding = 0;
        Table.SetRowData(0, rd);

        elementsPool = new PrefabComponentPool<DynamicTableElement>(prefab, PoolObjectRoot);

        for (int i = 0; i < 3; ++i)
        {
            DynamicTable.ColumnData cd = Table.GetColumnData(i);
            // Each column is 0.8 wide with no side padding.
            cd.Width = 0.8f;
            cd.LeftPadding = 0;
            cd.RightPadding = 0;
            Table.SetColumnData(i, cd);

            // All three cells draw their elements from the one shared elementsPool.
            ToolkitDynamicTableElementData data = new ToolkitDynamicTableElementData();
            data.Pool = elementsPool;

            Table.SetCellData(i, 0, data);
        }


        Table.EndModify();

        // Called after EndModify, so GetCellElement runs only after the table changes are
        // committed.
        setFactions();

        // target to default faction card:
        TargetToFaction((int)UserInterface.CurrentUser.Faction > 0 ? (int)UserInterface.CurrentUser.Faction - 1 : 0);

        //initializing ending ornament
        factionDescriptionScroll.SetEndOrnamentShaderParameters(0.55f, 0.61f, CardDynamicAssets.IsThisIPhone() ? -0.05f : 0.03f, new Color(1, 0.937254902f, 0.8313725f, 1));
        // Places the border of the scroll's bottom edge, offsets the end ornament, then switches
        // the ornament on.
        factionDescriptionScroll.BottomEdge.Border.transform.localPosition = new Vector3(0f, 0.45f, 0f);
        factionDescriptionScroll.ornamentEndYOffset = -0.1f;
        factionDescriptionScroll.SetEndOrnamentState(true);

        // set scroll text shader parameters
        factionDescriptionScroll.Texts[0].gameObject.GetComponent<Renderer>().material.shader = Shader.Find("Custom/VerticalScrollText");
        // The material has just been given the VerticalScrollText shader, so these property names
        // refer to that shader.
        factionDescriptionScroll.Texts[0].gameObject.GetComponent<Renderer>().material.SetFloat("_MaxFadeDistance", SrollTextParamters[0]);
        factionDescriptionScroll.Texts[0].gameObject.GetComponent<Renderer>().material.SetFloat("_MinFadeDistance", SrollTextParamters[1]);
        factionDescriptionScroll.Texts[0].gameObject.GetComponent<Renderer>().material.SetFloat("_CenterOffset", SrollTextParamters[2]);
    }

    //Updaters

    public void Update()
    {
        // pressTime counts seconds while a press is held and resets to 0 otherwise; OnMenuEvent
        // treats a release before 0.15 s as a tap.
        if (isPressed)
        {
            pressTime += Time.deltaTime;
        }
        else
        {
            pressTime = 0;
        }
    }


  
    
    float pressTime;
    bool isPressed = false;

    /// <summary>
    /// Fades the centre card's name and the shared description to 0 over 0.1 s; transforms owned by
    /// that card are cancelled first so an earlier fade stops before the new one starts.
    /// </summary>
    private void onPressDelegate()
    {
        FactionElement faction = Table.GetCellElement(GetCenterFactionIndex(), 0).GetComponent<FactionElement>();
        TransformManager.Instance.CancelTransformsFromOwner(faction.gameObject);
        ITransform showMiniTransfrom = new ST.RecursiveVisibilityTransform(0, 0.1f, true, false);
        TransformManager.Instance.AddTransform(faction.name.gameObject, faction.gameObject, showMiniTransfrom);

        showMiniTransfrom = new ST.RecursiveVisibilityTransform(0, 0.1f, true, false);
        // The description transform is also owned by the card, so the next
        // CancelTransformsFromOwner on that card stops it as well.
        TransformManager.Instance.AddTransform(factionDescription, faction.gameObject, showMiniTransfrom);
    }

    /// <summary>
    /// Runs when the table settles on a card. Texts are refreshed before the fade-in so the settled
    /// card's description is the one that appears.
    /// </summary>
    private void onFinishDelegate()
    {
        FactionElement faction = Table.GetCellElement(GetCenterFactionIndex(), 0).GetComponent<FactionElement>();
        TransformManager.Instance.CancelTransformsFromOwner(faction.gameObject);

        UpdateTexts();

        ITransform showMiniTransfrom = new ST.RecursiveVisibilityTransform(1, 0.1f, true, false);
        TransformManager.Instance.AddTransform(faction.name.gameObject, faction.gameObject, showMiniTransfrom);

        showMiniTransfrom = new ST.RecursiveVisibilityTransform(1, 0.1f, true, false);
        TransformManager.Instance.AddTransform(factionDescription, faction.gameObject, showMiniTransfrom);
        factionDescriptionScroll.EndOrnamentAnimateShow(ColorHelper.GetColor(factionDescriptionScroll.EndingOrnament.gameObject), new Color(1, 0.937254902f, 0.8352941f, 1), 0.2f, gameObject);

        // A card other than the user's faction hides its particles and shows the ensign button as
        // active; the user's own faction shows particles and the avatar, with the button inactive.
        if (faction.faction != UserInterface.CurrentUser.Faction)
        {
            faction.particles.SetActive(false);
            this.ParentMenu.Avatar.ChangeAvatarToButton(true);
            Button.ChangeState(ButtonState.Active);
        }
        else
        {
            faction.particles.SetActive(true);
            this.ParentMenu.Avatar.ChangeButtonToAvatar();
            Button.ChangeState(ButtonState.Nonactive);
        }
    }

    /// <summary>
    /// Refreshes the ensign button label, then copies the centre card's translated description into
    /// the scrolling block and rewraps the header.
    /// </summary>
    private void UpdateTexts()
    {
        //update ensign buttons langauge
        GameObjectHelper.GetAllComponentsInChildren<TextMesh>(Button.gameObject, true, true)[0].text = LanguageManager.Instance.Text[Sheet.Others, 48];
        // check whether we have created the elements and set their text yet, cause this method can be called prior to initialization of the Table
        if (Table.ColumnsCount > 0 && Table.RowsCount > 0)
        {
            //update texts language and size size
            FactionElement faction = Table.GetCellElement(GetCenterFactionIndex(), 0).GetComponent<FactionElement>();
            faction.AfterTranslation();

            // The shown description is a copy of the centre card's own description text.
            factionDescription.GetComponent<TextMeshWrapper>().Text = faction.description.GetComponent<TextMeshWrapper>().Text;
            // DESCRIPTION WRAPLINES - cause at that point word wrapping is not on and the text is way longer than it should be
            TextHelper.WrapLines(factionDescription.GetComponent<TextMesh>(), DescriptionWraplines, 0, 0f);
            
            // Re-assigns the scroll's first text and notifies it so it can take in the new
            // content.
            factionDescriptionScroll.Texts[0] = factionDescription.GetComponent<TextMeshWrapper>();
            factionDescriptionScroll.NotifyContentChanged();

            //update texts language and size
            headerText.Text = LanguageManager.Instance.Text[Sheet.Others, 49];

            TextHelper.WrapLines(headerText.GetComponent<TextMesh>(), DescriptionWraplines, 10, 10f);
        }
    }

    /// <summary>
    /// Pool variant that casts each created element to FactionElement; with `as`, an element of
    /// another type comes back as null.
    /// </summary>
    class FactionElementsPool : PrefabComponentPool<DynamicTableElement>
    {
        public FactionElementsPool(GameObject original, Transform root) : base(original, root) { }

        protected override DynamicTableElement CreateElement()
        {
            FactionElement element = base.CreateElement() as FactionElement;
            return element;
        }
    }

    /// <summary>
    /// Forwards the table's press and target-finished callbacks to the shop; Initialize always
    /// supplies both delegates.
    /// </summary>
    class FactionElementListener : DynamicTableListenerAdapter
    {
        private ActionDelegate onPress;
        private ActionDelegate onFinish;

        public FactionElementListener(ActionDelegate onPress = null, ActionDelegate onFinish = null)
        {
            this.onPress = onPress;
            this.onFinish = onFinish;
        }

        public override void OnTargetFinished()
        {
            this.onFinish();
        }

        public override void OnPressed(Vector3 position)
        {
            this.onPress();
        }
    }

    /// <summary>
    /// Returns the column of the cell nearest to the table root shifted horizontally by
    /// Table.Position.x; the row and visibility results are ignored.
    /// </summary>
    int GetCenterFactionIndex()
    {
        int col;
        int row;
        bool isVisible;
        Table.GetNearestCell(Table.Root.position + new Vector3(Table.Position.x, 0, 0), out col, out row, out isVisible);

        return col;
    }

    /// <summary>
    /// Hides the current card's texts first, then cancels transforms owned by this shop and scrolls
    /// the table to the given column.
    /// </summary>
    void TargetToFaction(int index)
    {
        onPressDelegate();

        TransformManager.Instance.CancelTransformsFromOwner(this.gameObject);

        Vector3 position = (Vector3)Table.GetCellPosition(index, 0);
        Table.TargetToPosition(position);
    }

    // change render queue on both borders to allow transparency on IOS (MenuItem shapes option in project manager sets rendering layer of 3000 to 0 but we need to set 3000 explicitly)
    private void ChangeRenderQueue()
    {
        // Both edges and the scrolling text are set to render queue 3000.
        GameObjectHelper.SetTheSameRenderQueue(3000, TopEdge);
        GameObjectHelper.SetTheSameRenderQueue(3000, BottomEdge);
        factionDescriptionScroll.Texts[0].GetComponent<Renderer>().material.renderQueue = 3000;
    }

    /// <summary>
    /// Moves the bottom and top lines to local z -0.5 and both scroll masks to local z 0.017;
    /// TopEdge needs a child named TopLine.
    /// </summary>
    private void SetGoodZPositions()
    {
        //correct z positions since those items look weird on different aspect ratios
        GameObject line = BottomLine.gameObject;
        line.transform.localPosition = line.transform.localPosition.getWithZ(-0.5f);

        line = TopEdge.transform.FindChild("TopLine").gameObject;
        line.transform.localPosition = line.transform.localPosition.getWithZ(-0.5f);

        factionDescriptionScroll.BottomEdge.Mask.transform.localPosition = factionDescriptionScroll.BottomEdge.Mask.transform.localPosition.getWithZ(0.017f);
        factionDescriptionScroll.TopEdge.Mask.transform.localPosition = factionDescriptionScroll.TopEdge.Mask.transform.localPosition.getWithZ(0.017f);
    }

    /// <summary>
    /// Restores the avatar in place of the ensign button and calls onFinish at once.
    /// </summary>
    public override void Leave(ActionDelegate onFinish = null, bool immediate = false)
    {
        this.Avatar.ChangeButtonToAvatar();
        if (onFinish != null)
            onFinish();
    }

    /// <summary>
    /// Re-centres on the user's faction each time the page opens, with faction 0 mapped to column
    /// 0; e.g. faction value 3 targets column 2.
    /// </summary>
    public override void SwitchTo(ActionDelegate onFinish = null, bool immediate = false)
    {
        TargetToFaction((int)UserInterface.CurrentUser.Faction > 0 ? (int)UserInterface.CurrentUser.Faction - 1 : 0);
        factionDescriptionScroll.NotifyContentChanged();
        SetAvatarPart();
        if(onFinish != null)
            onFinish();
    }

    public override void SetAvatarPart()
    {
        // Shows the avatar, resets the ensign button label to the current language, then fades the
        // button text in.
        this.Avatar.ChangeButtonToAvatar();
        GameObjectHelper.GetAllComponentsInChildren<TextMesh>(Button.gameObject, true, true)[0].text = LanguageManager.Instance.Text[Sheet.Others, 48];

        // Animates BigButton.TextVisibility toward 1 over 0.1 s with a linear curve, reading and
        // writing it through the two lambdas.
        ITransform showTheBigButtonTransform = new LinearFloatTransformParam<BigButton>(1f, 0.1f, true, (t) => t, (BigButton obj) => {
            return obj.TextVisibility;
        }, (BigButton obj, float v) => {
            obj.TextVisibility = v;
        });

        ST.TransformManager.Instance.AddTransform(Button.gameObject, showTheBigButtonTransform);
    }

    /// <summary>
    /// Closes the quick menu if it is open, then shows two help entries whose text positions and
    /// circular cutouts are chosen between the 3:4 and 9:16 aspect ratios.
    /// </summary>
    public override void SwitchHelp()
    {
        if (MenuHeader.IsQuickMenuOpen)
            Header.Hide(null);

        HelpEntry[] helpEntries = new HelpEntry[]
        {
            new HelpEntry(0, LanguageManager.Instance.Text[Sheet.Help, 63],
                ConvertHelper.LerpBetween(new Vector3(0f, 1.33f, 0f), new Vector3(0f, 1.28f, 0f), ConvertHelper.AspectRatio.ar3_4, ConvertHelper.AspectRatio.ar9_16),
                new Vector3(100f, 100f, 100f),
                new Cutout(0.5f, 0.65f, 1f, ConvertHelper.LerpBetween(0.3f, 0.35f, ConvertHelper.AspectRatio.ar3_4, ConvertHelper.AspectRatio.ar9_16), CutoutShape.Circle)),
            new HelpEntry(0, LanguageManager.Instance.Text[Sheet.Help, 64],
                ConvertHelper.LerpBetween(new Vector3(0.58f, 0.05f, 0f), new Vector3(0.89f, 0.05f, 0f), ConvertHelper.AspectRatio.ar3_4, ConvertHelper.AspectRatio.ar9_16),
                ConvertHelper.LerpBetween(new Vector3(0.54f, -0.2f, 0f), new Vector3(0.7f, -0.2f, 0f), ConvertHelper.AspectRatio.ar3_4, ConvertHelper.AspectRatio.ar9_16),
                new Cutout(0.5f, ConvertHelper.LerpBetween(0.25f, 0.35f, ConvertHelper.AspectRatio.ar3_4, ConvertHelper.AspectRatio.ar9_16), 1f, ConvertHelper.LerpBetween(0.35f, 0.25f, ConvertHelper.AspectRatio.ar3_4, ConvertHelper.AspectRatio.ar9_16), CutoutShape.Circle))
        };

        HelpManager.Instance.CreateAndShow(helpEntries, string.Empty, string.Empty);
    }

    public override Menu GetMenu()
    {
        // Looks up the FactionsMenu submenu of the marketplace menu.
        return CardMenuHelper.MarketplaceMenu.GetSubmenu("FactionsMenu");
    }

    public override void OnMenuEvent(MenuElement element, MenuEvent evt)
    {
        // isPressed changes only on a Press while released or a Release while pressed, which
        // drives the pressTime counter in Update.
        if (evt.Type == MenuEventType.Press && !isPressed)
        {
            isPressed = true;
        }
        else if (evt.Type == MenuEventType.Release && isPressed)
        {
            isPressed = false;
        }
        // Special value 2 from the avatar's main button starts a faction change; the dialog text
        // has [X] replaced by the current faction change cost.
        if (element == ParentMenu.Avatar.MainButton && evt.Type == MenuEventType.Special && evt.SpecialValue == 2)
        {
            (MainMenuManager.Instance.dialogs[1] as DialogBox).Show(LanguageManager.Instance.Text[Sheet.Others, 53].ToString(), LanguageManager.Instance.Text[Sheet.Others, 52].ToString().Replace("[X]", BalanceInterface.GetCurrentBalance().FactionChangeCost.ToString()), (DialogWindow dialog, int button) =>
            {
                // Yes buys the faction of the card centred at that moment, paid in diamonds at the
                // balance's faction change cost.
                if (button == (int)DialogBox.ResultOptions.Yes)
                {
                    PurchaseFlow.Start(PurchaseType.FactionChange, Table.GetCellElement(GetCenterFactionIndex(), 0).GetComponent<FactionElement>().faction, PurchaseCurrency.Diamonds, BalanceInterface.GetCurrentBalance().FactionChangeCost,
                    () =>
                    {
                        // The old faction and avatar ID are captured before any change so the
                        // failure branch can restore them.
                        CardFraction oldFaction = UserInterface.CurrentUser.Faction;
                        FactionElement ele = Table.GetCellElement(GetCenterFactionIndex(), 0).GetComponent<FactionElement>();

                        // The faction is changed locally, the sound is played and the analytics
                        // preferences are committed before the server has answered.
                        UserInterface.CurrentUser.Faction = ele.faction;
                        SoundManager.Instance.PlaySfx(SoundFileNames.GetFactionEnsignSoundFilename(ele.faction));
                        SwrveUserPreferences.updateFaction();
                        SwrveUserPreferences.commitProperties();

                        int oldAvatarID = UserInterface.CurrentUser.AvatarID;
                        //change avatar id to faction champion when changing faction
                        if (oldFaction != UserInterface.CurrentUser.Faction)
                        {
                            // -1 means the faction has no default avatar, and the current avatar
                            // is then kept.
                            int factionAvatar = AvatarHelper.GetDefaultAvatarIdForFaction(UserInterface.CurrentUser.Faction);
                            if (factionAvatar != -1)
                            {
                                UserInterface.CurrentUser.AvatarID = factionAvatar;
                            }
                        }

                        // Only the response callback is passed; every other argument is null or
                        // false.
                        SFSAPIRequests.SynchronizeOptions(null, null, null, null, false, null, null, (type, errorCode, parameters) =>
                            {
                                if (errorCode == SFSAPIResponses.SFSAPIResponseErrorCode.Success)
                                {
                                    // All three cards lose their idle particles before the new
                                    // faction's card gets them, so only that card shows them.
                                    Table.GetCellElement(0, 0).GetComponent<FactionElement>().particles.SetActive(false);
                                    Table.GetCellElement(1, 0).GetComponent<FactionElement>().particles.SetActive(false);
                                    Table.GetCellElement(2, 0).GetComponent<FactionElement>().particles.SetActive(false);

                                    // Disabling and then enabling resets the chosen card's
                                    // particles before its activation and idle effects are
                                    // switched on.
                                    ele.DisableParticles();
                                    ele.EnableParticles();

                                    ele.activationParticles.SetActive(true);
                                    ele.particles.SetActive(true);

                                    // Card values are recalculated for the new faction before
                                    // player info is synchronized.
                                    UserInterface.CurrentUser.RecalculateCardsValues();
                                    PlayerInfoSynchronizer.Synchronize(() =>
                                    {

                                    }, null);
                                }
                                else
                                {
                                    // On failure the purchase is cancelled and the faction and
                                    // avatar return to the values held before the change.
                                    PurchaseFlow.Cancel();
                                    UserInterface.CurrentUser.Faction = oldFaction;
                                    UserInterface.CurrentUser.AvatarID = oldAvatarID;
                                }

                                // Runs for both outcomes, so the avatar shows the faction and
                                // avatar ID the user actually ends up with.
                                Avatar.AvatarID = UserInterface.CurrentUser.AvatarID;
                                Avatar.Faction = UserInterface.CurrentUser.Faction;
                                Avatar.ChangeButtonToAvatar();
                            });

                    }, null);

                    // The dialog hides as soon as the purchase starts, without waiting for its
                    // result.
                    dialog.Hide();
                }

                else if (button == (int)DialogBox.ResultOptions.No)
                {
                    // No sends an analytics event with the centre card's faction.
                    SwrveWrapper.sendFactionsChangeEvent(SwrveEventsDictionary.ARMORY_FACTIONS_ENSIGN_CANCEL, Table.GetCellElement(GetCenterFactionIndex(), 0).GetComponent<FactionElement>().faction);
                    dialog.Hide();
                }

            }, DialogBox.ahh.Two, true);
        }
        else if (element.name.StartsWith("FactionShopElement"))
        {
            // A release after less than 0.15 s counts as a tap on a card and moves the table to
            // it; a longer hold counts as a drag and is ignored here.
            if (evt.Type == MenuEventType.Release && pressTime < 0.15f)
            {
                FactionElement faction = element.gameObject.GetComponentInParent<FactionElement>();
                if (faction != null)
                {
                    // The move is queued on the scheduler instead of being run inside this event
                    // handler.
                    Scheduler.Instance.AddTaskAtFrame(0, () =>
                        {
                            // Works only because setFactions places the factions in enum order,
                            // one column per value starting from 1.
                            TargetToFaction((int)faction.faction - 1);
                        });
                }
            }
        }
    }
}
