/*
 * Lays out the main menu's options panel in camera-relative coordinates and fills it with
 * translated text. Every size and position is a LerpBetween value between a 3:4 and a 9:16 layout,
 * and Initialize applies them all. It moves the panel to the menu camera's position, then places
 * the lines, buttons, switches, texts and social login icon. Next it hands the header line's width
 * to LanguageOptionsItem to build the flag grid, moves the panel back and stretches the bottom
 * gradient. Initialize runs from DoInitialize, and again every frame while update is true. Start
 * drops the last line and the fifth button from the inspector lists, and resuming the app rebuilds
 * the nickname text.
 */
using System;
using System.Collections.Generic;
using UnityEngine;



public class OptionsItem : DynamicTableElement
{   //is element auto updating - to update elements changed
    /// <summary>
    /// True between DoInitialize and DoClear.
    /// </summary>
    bool isShown = false;
    /// <summary>
    /// While true, Update reruns the whole layout every frame.
    /// </summary>
    bool update = false;

    //option wigdets
    //positions of text's and wigdets have to be edited in specific order
    // LANGUAGE PANEL IS ON THE BOTTOM OF THE LIST, except the flag images
    public List<TextMeshWrapper> Texts;             //all texts - header ones and menu items included
    /// <summary>
    /// Initialize places indices 0 and 1 with a plain elementOffset step and pushes the rest down
    /// by lineBelowLanguagesOffsetY. Index 0's width also sets the flag grid width and the text
    /// wrap width, and index 1's top edge anchors the flag grid.
    /// </summary>
    public List<tk2dSprite> Lines;                  //all lines - first is header, next are element's background )except language panel ones - there are special flags on the last position)
    /// <summary>
    /// Index 1 is scaled with bookScale; all others use buttonScale.
    /// </summary>
    public List<ProcedurallyAnimatedButton> Buttons;//play and rate button
    /// <summary>
    /// Index 0 shows the music state and index 1 the sound state, both read from SoundManager at
    /// the end of Initialize.
    /// </summary>
    public OptionsSwitch[] Switches;
    public LanguageOptionsItem LanguageOptions;
    public GameObject SocialLoginIcon;
    //additional texts on background
    public TextMeshWrapper RetrivePurchases;
    //gradient on bottom
    [SerializeField]
    private GameObject BottomGradientLeft;
    [SerializeField]
    private GameObject BottomGradientMiddle;
    [SerializeField]
    private GameObject BottomGradientRight;

    //icon size
    private float socialLoginIconScaleX = 0.09f;

    /// <summary>
    /// Holds the most recently initialized panel.
    /// </summary>
    private static OptionsItem instance;

    //////////////////////////////////////////////////////////////////
    //size and position relative to screen resolution
    float lineScale { get { return ConvertHelper.LerpBetween(0.71f, 0.63f, ConvertHelper.AspectRatio.ar3_4, ConvertHelper.AspectRatio.ar9_16); } }

    /// <summary>
    /// Extra gap below the second line: 0.16 at 3:4 and 0.19 at 9:16. It replaces elementOffset for
    /// that one gap and shifts every later line down.
    /// </summary>
    float lineBelowLanguagesOffsetY { get { return ConvertHelper.LerpBetween(0.16f, 0.19f, ConvertHelper.AspectRatio.ar3_4, ConvertHelper.AspectRatio.ar9_16); } }

    /// <summary>
    /// Both ends are equal, so this stays (0.5, 0.763, 0.5) at every aspect ratio.
    /// </summary>
    Vector3 languageButtonsPos { get { return ConvertHelper.LerpBetween(new Vector3(0.5f, 0.763f, 0.5f), new Vector3(0.5f, 0.763f, 0.5f), ConvertHelper.AspectRatio.ar3_4, ConvertHelper.AspectRatio.ar9_16); } }

    /// <summary>
    /// Top of the first line in camera-relative units; an x of 0.5 centres the lines horizontally.
    /// </summary>
    Vector3 linesStartPosition { get { return ConvertHelper.LerpBetween(new Vector3(0.5f, 0.717f, 1), new Vector3(0.5f, 0.71f, 1), ConvertHelper.AspectRatio.ar3_4, ConvertHelper.AspectRatio.ar9_16); }   }

    /// <summary>
    /// Entry i is the left anchor of Texts[i], so Texts must hold no more than 13 entries. The
    /// array is rebuilt on every read, so it follows the current aspect ratio.
    /// </summary>
    Vector3[] textPositions
    {
        get
        {
         return  new Vector3[]{
        ConvertHelper.LerpBetween(new Vector3(0.18f, 0.787f, 1), new Vector3(0.225f, 0.787f, 1), ConvertHelper.AspectRatio.ar3_4, ConvertHelper.AspectRatio.ar9_16),                            //header
        ConvertHelper.LerpBetween(new Vector3(0.18f, 0.756f, 1), new Vector3(0.225f, 0.756f, 1), ConvertHelper.AspectRatio.ar3_4, ConvertHelper.AspectRatio.ar9_16),                            //music switch text
        ConvertHelper.LerpBetween(new Vector3(0.18f, 0.664f, 1), new Vector3(0.225f, 0.664f, 1), ConvertHelper.AspectRatio.ar3_4, ConvertHelper.AspectRatio.ar9_16),                            //language panel text
        ConvertHelper.LerpBetween(new Vector3(0.18f, 0.632f, 1), new Vector3(0.225f, 0.632f, 1), ConvertHelper.AspectRatio.ar3_4, ConvertHelper.AspectRatio.ar9_16),                            //sound switch text
        ConvertHelper.LerpBetween(new Vector3(0.18f, -0.128f, 1), new Vector3(0.225f, -0.165f, 1), ConvertHelper.AspectRatio.ar3_4, ConvertHelper.AspectRatio.ar9_16),                        //shop text
        ConvertHelper.LerpBetween(new Vector3(0.18f, -0.251f, 1), new Vector3(0.225f, -0.2875f, 1), ConvertHelper.AspectRatio.ar3_4, ConvertHelper.AspectRatio.ar9_16),                       //garage text
        ConvertHelper.LerpBetween(new Vector3(0.18f, -0.374f, 1), new Vector3(0.225f, -0.4101f, 1), ConvertHelper.AspectRatio.ar3_4, ConvertHelper.AspectRatio.ar9_16),                       //socialization text
        ConvertHelper.LerpBetween(new Vector3(0.18f, 0.39f, 1), new Vector3(0.225f, 0.345f, 1), ConvertHelper.AspectRatio.ar3_4, ConvertHelper.AspectRatio.ar9_16),                            //connect wit FB text
        ConvertHelper.LerpBetween(new Vector3(0.18f, 0.346f, 1), new Vector3(0.225f, 0.311f, 1), ConvertHelper.AspectRatio.ar3_4, ConvertHelper.AspectRatio.ar9_16),                           //FB helper text (connected or not)
        ConvertHelper.LerpBetween(new Vector3(0.18f, 0.12f, 1), new Vector3(0.225f, 0.08f, 1), ConvertHelper.AspectRatio.ar3_4, ConvertHelper.AspectRatio.ar9_16),                            //like text
        ConvertHelper.LerpBetween(new Vector3(0.18f, 0.26f, 1), new Vector3(0.225f, 0.22f, 1), ConvertHelper.AspectRatio.ar3_4, ConvertHelper.AspectRatio.ar9_16),                            //rate text
        ConvertHelper.LerpBetween(new Vector3(0.18f, 0.229f, 1), new Vector3(0.225f, 0.189f, 1), ConvertHelper.AspectRatio.ar3_4, ConvertHelper.AspectRatio.ar9_16),                           //rate helper text
        ConvertHelper.LerpBetween(new Vector3(0.18f, -0.005f, 1), new Vector3(0.225f, -0.0425f, 1), ConvertHelper.AspectRatio.ar3_4, ConvertHelper.AspectRatio.ar9_16)                           //version text
        };
        }

    }

    /// <summary>
    /// Under entry 5 of textPositions (the purchases text), a line of its size lower.
    /// </summary>
    Vector3 retrivePurcheseTextPos { get { return ConvertHelper.LerpBetween(new Vector3(0.18f, -0.296f, 1), new Vector3(0.225f, -0.3325f, 1), ConvertHelper.AspectRatio.ar3_4, ConvertHelper.AspectRatio.ar9_16); } }

    /// <summary>
    /// Centre of the social login icon; z stays 0 because the Vector3 is given only two arguments.
    /// </summary>
    Vector3 SocialLoginIconPosition { get { return ConvertHelper.LerpBetween(new Vector3(0.767f, 0.370f), new Vector3(0.7365f, 0.33f), ConvertHelper.AspectRatio.ar3_4, ConvertHelper.AspectRatio.ar9_16); } }

    /// <summary>
    /// Centre of Buttons[0]; each later button steps down by elementOffset.
    /// </summary>
    Vector3 buttonsStartPosition { get { return ConvertHelper.LerpBetween(new Vector3(0.76f, 0.242f, 1f), new Vector3(0.744f, 0.205f, 1), ConvertHelper.AspectRatio.ar3_4, ConvertHelper.AspectRatio.ar9_16); } }

    /// <summary>
    /// Centre of the first switch's On sprite; the second switch sits elementOffset lower.
    /// </summary>
    Vector3 switchesStartPosition { get { return ConvertHelper.LerpBetween(new Vector3(0.77f, 0.775f, 1f), new Vector3(0.75f, 0.775f, 1f), ConvertHelper.AspectRatio.ar3_4, ConvertHelper.AspectRatio.ar9_16); } }

    float switchScale1 { get { return ConvertHelper.LerpBetween(0.12f, 0.1f, ConvertHelper.AspectRatio.ar3_4, ConvertHelper.AspectRatio.ar9_16); } }  //background and on/of shapes
    float switchScale2 { get { return ConvertHelper.LerpBetween(0.048f, 0.042f, ConvertHelper.AspectRatio.ar3_4, ConvertHelper.AspectRatio.ar9_16); } }  //switch ball shape

    /// <summary>
    /// Vertical step between rows in camera-relative units, and the base for every touch box. Boxes
    /// are 0.124 × 3.7 ≈ 0.459 high and 0.124 × 19 = 2.356 wide; switches use 0.3 of that width,
    /// about 0.707.
    /// </summary>
    float elementOffset = 0.124f;

    float buttonScale { get { return ConvertHelper.LerpBetween(0.084f, 0.06f, ConvertHelper.AspectRatio.ar3_4, ConvertHelper.AspectRatio.ar9_16); } }

    float bookScale { get { return ConvertHelper.LerpBetween(0.1344f, 0.096f, ConvertHelper.AspectRatio.ar3_4, ConvertHelper.AspectRatio.ar9_16); } }

    /// <summary>
    /// A field initializer, so unlike the properties around it, this is evaluated once when the
    /// component is created.
    /// </summary>
    float textScale1 = ConvertHelper.LerpBetween(2.05f, 1.73f, ConvertHelper.AspectRatio.ar3_4, ConvertHelper.AspectRatio.ar9_16);

    /// <summary>
    /// Fixed character size for every text outside the smaller set.
    /// </summary>
    float textScale2 = 3.73f;

    Color TextColor = new Color(0.18f, 0.094f, 0.02f);

    //button's boxs size
    float wS = 19f;

    float hS = 3.7f;

    /// <summary>
    /// Horizontal offset applied to the touch boxes of the buttons and the social login icon.
    /// </summary>
    float tX = -0.7f;

    ///////////////////////////////////////////////////////////////

    bool doneThat = false;

    protected override void DoInitialize(DynamicTableElementData data)
    {
        base.DoInitialize(data);

        instance = this;

        isShown = true;

        // Lays out the panel every time the table element is initialized.
        Initialize();
    }

    protected override void DoClear()
    {
        base.DoClear();

        isShown = false;
    }

    public void Start() //for deleting unused elements - adjusting structure to game needs
    {
        // Removes the last inspector line, so the line loop in Initialize never places it.
        Lines.RemoveAt(Lines.Count - 1); //1 quick menu line style
        // Hides the fifth button's parent and removes the button, so Buttons.Count, and with it
        // the number of button rows laid out, drops by one.
        Buttons[4].transform.parent.gameObject.SetActive(false);
        Buttons.RemoveAt(4); //hide rate button, rate panel has one button

    }

    public void OnApplicationPause(bool pause)
    {
        // On resume (pause is false) only the social login text is rebuilt, picking up the current
        // nickname or the not-connected text.
        if (!pause)
        {
            UpdateSocialLoginText();         
        }
    }

    public void Update()
    {
        if (update)
        {
            Initialize();
        }
    }

    public void Initialize() //update positions and scales
    {

        // Every AdjustElement call places against the camera, so the panel is parked at the
        // camera's position while its children are placed and is moved back at the end. The
        // children then keep their offsets from the panel's own position.
        Vector3 restorePos = gameObject.transform.position;
        gameObject.transform.position = MainMenuManager.Instance.MenuCamera.transform.position;

        for (int i = 0; i < Lines.Count; i++)  //all lines
        {
            // Each line's width is the share lineScale of the camera view, with its height kept in
            // proportion.
            PositionHelper.AdjustSizePerserveAspect(Lines[i].gameObject, MainMenuManager.Instance.MenuCamera, Axis.X, lineScale, Axis.X, Axis.Y);

            int languagesRows = 2;
            // Example at 3:4, where the start y is 0.717: the lines land at 0.717, 0.593, 0.433
            // and 0.309. After index 1 the gap becomes lineBelowLanguagesOffsetY (0.16) instead of
            // 0.124, which leaves room for the flags.
            float offsetY = i < languagesRows ? linesStartPosition.y - elementOffset * i : linesStartPosition.y - elementOffset * (i - 1) - lineBelowLanguagesOffsetY;

            PositionHelper.AdjustElement(Lines[i].gameObject, PositionHelper.Top, MainMenuManager.Instance.MenuCamera, new Vector3(linesStartPosition.x, offsetY, linesStartPosition.z), Axis.X, Axis.Y);
        }

        for (int i = 0; i < Buttons.Count; i++)  //play and rate
        {
            PositionHelper.AdjustSizePerserveAspect(Buttons[i].gameObject, MainMenuManager.Instance.MenuCamera, Axis.X, i == 1 ? bookScale : buttonScale, Axis.X, Axis.Y);

            // Buttons are centred on one column and step down by elementOffset: at 3:4 the first
            // is at y 0.242 and the second at 0.118.
            PositionHelper.AdjustElement(Buttons[i].gameObject, PositionHelper.Center, MainMenuManager.Instance.MenuCamera, new Vector3(buttonsStartPosition.x, buttonsStartPosition.y - elementOffset * i, buttonsStartPosition.z), Axis.X, Axis.Y);

            Buttons[i].GetComponent<ProcedurallyAnimatedButton>().TouchBoxHeight = elementOffset * hS;
            Buttons[i].GetComponent<ProcedurallyAnimatedButton>().TouchBoxWidth = elementOffset * wS;
            // Each button gets the shared 2.356 × 0.459 touch box, shifted by tX on x.
            Buttons[i].GetComponent<ProcedurallyAnimatedButton>().TouchBoxX = tX;
        }

        for (int i = 0; i < Switches.Length; i++)   //switches
        {
            PositionHelper.AdjustSizePerserveAspect(Switches[i].On.gameObject, MainMenuManager.Instance.MenuCamera, Axis.X, switchScale1, Axis.X, Axis.Y);
            PositionHelper.AdjustSizePerserveAspect(Switches[i].Off.gameObject, MainMenuManager.Instance.MenuCamera, Axis.X, switchScale1, Axis.X, Axis.Y);
            PositionHelper.AdjustSizePerserveAspect(Switches[i].Switch.gameObject, MainMenuManager.Instance.MenuCamera, Axis.X, switchScale2, Axis.X, Axis.Y);

            // Only the On sprite is positioned here; the switch root is moved onto it afterwards.
            PositionHelper.AdjustElement(Switches[i].On.gameObject, PositionHelper.Center, MainMenuManager.Instance.MenuCamera, new Vector3(switchesStartPosition.x, switchesStartPosition.y - elementOffset * i, switchesStartPosition.z), Axis.X, Axis.Y);

            Switches[i].GetComponent<ProcedurallyAnimatedButton>().TouchBoxHeight = elementOffset * hS;
            Switches[i].GetComponent<ProcedurallyAnimatedButton>().TouchBoxWidth = elementOffset * wS * 0.3f;

            // Moving the switch root onto the placed On sprite keeps the root and its sprites
            // together.
            Switches[i].transform.position = Switches[i].On.transform.position;
        }

        for (int i = 0; i < Texts.Count; i++) //Texts
        {
            PositionHelper.AdjustElement(Texts[i].gameObject, PositionHelper.Left, MainMenuManager.Instance.MenuCamera, textPositions[i], Axis.X, Axis.Y);

            // Texts[i] reads interface entry 435 + i for each of the first seven texts.
            if (i < 7) //translate contents
                Texts[i].Text = LanguageManager.Instance.Text[Sheet.Interface, 435 + i];

            // These checks run on every pass of the loop, so the off-state text written here
            // outlasts the entry set for index 1 or 3 above.
            if (!SoundManager.Instance.MusicEnabled)
                Texts[1].Text = LanguageManager.Instance.Text[Sheet.Interface, 456];

            if (!SoundManager.Instance.SoundEnabled)
                Texts[3].Text = LanguageManager.Instance.Text[Sheet.Interface, 457];

            if (i == 1 || i == 3 || i == 8 || i == 11) // all texts are rendered with certain sizes to prevent visible changes, these ones are a little smaller then others to disable text going outside panel
                Texts[i].ScreenCharacterSize = textScale1;
            else
                Texts[i].ScreenCharacterSize = textScale2;

            Texts[i].Color = TextColor;
            Texts[7].Text = LanguageManager.Instance.Text[Sheet.Interface, 749];
        }

        Texts[9].Text = LanguageManager.Instance.Text[Sheet.Interface, 653];

        Texts[10].Text = LanguageManager.Instance.Text[Sheet.Interface, 735];
        Texts[11].Text = LanguageManager.Instance.Text[Sheet.Interface, 736];
        Texts[12].Text = LanguageManager.Instance.Text[Sheet.Interface, 754];
          
        // This text comes from the currency sheet, not the interface sheet.
        RetrivePurchases.Text = LanguageManager.Instance.Text[Sheet.Currency, 38];
        RetrivePurchases.ScreenCharacterSize = textScale2;


        // The wrap width is 70% of the header line, so it shrinks along with lineScale.
        TextHelper.WrapLines(Texts[11].gameObject.GetComponent<TextMesh>(), PositionHelper.GetSize(Lines[0].gameObject).x * 0.7f, 2, 100f); // wrap the last one
        PositionHelper.AdjustElement(Texts[11].gameObject, PositionHelper.Left, MainMenuManager.Instance.MenuCamera, textPositions[11], Axis.X, Axis.Y); //readjust pos to text length

        PositionHelper.AdjustElement(RetrivePurchases.gameObject, PositionHelper.Left, MainMenuManager.Instance.MenuCamera, retrivePurcheseTextPos, Axis.X, Axis.Y);

        //Socialization text
        UpdateSocialLoginText();

        //icon
        SocialLoginIcon.GetComponent<tk2dSprite>().SetSprite("ui_google_play_icon");
        // The icon's width is 0.09 of the camera view, and its touch box matches the buttons'.
        PositionHelper.AdjustSizePerserveAspect(SocialLoginIcon, MainMenuManager.Instance.MenuCamera, Axis.X, socialLoginIconScaleX, Axis.X, Axis.Y);

        PositionHelper.AdjustElement(SocialLoginIcon, PositionHelper.Center, MainMenuManager.Instance.MenuCamera, SocialLoginIconPosition, Axis.X, Axis.Y);

        //hit box
        SocialLoginIcon.GetComponent<ProcedurallyAnimatedButton>().TouchBoxHeight = elementOffset * hS;
        SocialLoginIcon.GetComponent<ProcedurallyAnimatedButton>().TouchBoxWidth = elementOffset * wS;
        SocialLoginIcon.GetComponent<ProcedurallyAnimatedButton>().TouchBoxX = tX;

        // This must follow the line layout above. The flag grid is made as wide as Lines[0], and
        // the next call aligns the grid's child-based bounds to the top of Lines[1] at
        // languageButtonsPos, moving it on both axes.
        LanguageOptions.FitToOptionsRow(PositionHelper.GetSize(Lines[0].gameObject).x);
        PositionHelper.AdjustElement(LanguageOptions.gameObject, languageButtonsPos, PositionHelper.GetSizeFromChildren, PositionHelper.GetCenterFromChildren, Lines[1].gameObject, PositionHelper.Top, PositionHelper.GetSizeFromBounds, PositionHelper.GetCenterFromBounds, PositionHelper.Move, Axis.X, Axis.Y);

        // reset
        gameObject.transform.position = restorePos;

        //gradient
        PositionHelper.AdjustSizePerserveAspect(BottomGradientMiddle, PlayerBar.Instance.Background.gameObject, Axis.X, 0.4f); //special scale - is more near edges of screen 
        // The width fit keeps the aspect ratio; the Y scale is then forced to 10, which stretches
        // the gradient vertically.
        BottomGradientMiddle.transform.localScale = BottomGradientMiddle.transform.localScale.getWithY(10f);
        BottomGradientMiddle.transform.localPosition = new Vector3(0f, 0f, 0.0001f);  //to initiaize x pos with screens center and z with non-zero (is under panels)

        BottomGradientLeft.transform.localScale = BottomGradientLeft.transform.localScale.getWithY(10f);
        BottomGradientLeft.transform.localPosition = BottomGradientLeft.transform.localPosition.getWithZ(0.0001f);
        // The side pieces are butted against the middle piece's left and right edges, so they must
        // be placed after it.
        PositionHelper.AdjustElement(BottomGradientLeft, PositionHelper.Right, BottomGradientMiddle, PositionHelper.Left, Axis.X);

        BottomGradientRight.transform.localScale = BottomGradientRight.transform.localScale.getWithY(10f);
        BottomGradientRight.transform.localPosition = BottomGradientRight.transform.localPosition.getWithZ(0.0001f);
        PositionHelper.AdjustElement(BottomGradientRight, PositionHelper.Left, BottomGradientMiddle, PositionHelper.Right, Axis.X);


        // The switches show the stored sound settings each time the layout runs.
        Switches[0].SetState((SoundManager.Instance.MusicEnabled) ? true : false);
        Switches[1].SetState((SoundManager.Instance.SoundEnabled) ? true : false);
    }

    public void UpdateSocialLoginText()
    {
        // When social login is available, the [NICK] placeholder in entry 479 is replaced by the
        // local user's name; otherwise entry 480 is shown.
        Texts[8].Text = UserInterface.IsSocialLoginAvailable() ? LanguageManager.Instance.Text[Sheet.Interface, 479].Replace("[NICK]", UnityEngine.Social.localUser.userName) : LanguageManager.Instance.Text[Sheet.Interface, 480];
        // Wrapped to 70% of the header line's width, the same as Texts[11].
        TextHelper.WrapLines(Texts[8].gameObject.GetComponent<TextMesh>(), PositionHelper.GetSize(Lines[0].gameObject).x * 0.7f, 2, 100f);
        // Trims the trailing whitespace left by wrapping.
        Texts[8].Text = Texts[8].Text.TrimEnd();
        Vector3 restorePos = gameObject.transform.position;
        gameObject.transform.position = MainMenuManager.Instance.MenuCamera.transform.position;
        PositionHelper.AdjustElement(Texts[8].gameObject, PositionHelper.Left, MainMenuManager.Instance.MenuCamera, textPositions[8], Axis.X, Axis.Y); //readjust pos to text length
        gameObject.transform.position = restorePos;
    }

    /// <summary>
    /// Rotates the tail right by one from indexToSwapTo: the last element moves to that index and
    /// the others shift up. For example, [a, b, c, d] with index 1 becomes [a, d, b, c].
    /// </summary>
    void TableShift<T>(ref T[] tableToChange, int indexToSwapTo) // moves all elements to right
    {
        T tmpElementBefore = tableToChange[indexToSwapTo];
        T tmpElementCurrent = tmpElementBefore;

        tableToChange[indexToSwapTo] = tableToChange[tableToChange.Length - 1];

        for (int i = indexToSwapTo + 1; i < tableToChange.Length; i++)
        {
            tmpElementCurrent = tableToChange[i];
            tableToChange[i] = tmpElementBefore;

            tmpElementBefore = tmpElementCurrent;
        }
    }

    void OnScreenShow()
    {
    }
}
