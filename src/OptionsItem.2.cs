/*
 * Lays out the options screen as a dynamic table element: separator lines, buttons, sound
 * switches, localized texts, a social login icon, the embedded language grid and a three-piece
 * bottom gradient. DoInitialize records the instance and calls Initialize. Initialize moves the
 * object onto the menu camera so that camera-relative positions resolve there, then restores it;
 * most of those positions are interpolated between 3:4 and 9:16 aspect values. Texts come from the
 * Interface sheet of LanguageManager, and switch states from SoundManager. UpdateSocialLoginText
 * rewrites the login line from Initialize and on resume, and Update repeats Initialize every frame
 * while update is set.
 */
using UnityEngine;

public class OptionsItem : DynamicTableElement
{
    /// <summary>
    /// Set to the most recently initialized element in DoInitialize.
    /// </summary>
    static OptionsItem instance;

    /// <summary>
    /// Each time the table element is initialized it records itself, marks itself shown and runs
    /// the full layout.
    /// </summary>
    protected override void DoInitialize(DynamicTableElementData data)
    {
        base.DoInitialize(data);
        {
            instance = this;
            isShown = true;
            Initialize();
        }
    }

    protected override void DoClear()
    {
        base.DoClear();
        isShown = false;
    }

    /// <summary>
    /// True between DoInitialize and DoClear.
    /// </summary>
    bool isShown;
    /// <summary>
    /// While true, Update reruns the whole layout every frame.
    /// </summary>
    bool update;
    bool doneThat;
    /// <summary>
    /// Initialize reads Texts[12] and indexes textPositions, which has 13 entries, by every text
    /// index, so this array needs exactly 13 elements.
    /// </summary>
    public TextMeshWrapper[] Texts;
    /// <summary>
    /// At least two are needed: Lines[0]'s width drives text wrapping and the language grid size,
    /// and the grid hangs from Lines[1].
    /// </summary>
    public tk2dSprite[] Lines;
    public ProcedurallyAnimatedButton[] Buttons;
    /// <summary>
    /// Switches[0] shows the music state and Switches[1] the sound state.
    /// </summary>
    public OptionsSwitch[] Switches;
    public LanguageOptionsItem LanguageOptions;
    public GameObject SocialLoginIcon;

    [SerializeField]
    GameObject BottomGradientLeft;
    [SerializeField]
    GameObject BottomGradientMiddle;
    [SerializeField]
    GameObject BottomGradientRight;

    float socialLoginIconScaleX = 0.09f;

    /// <summary>
    /// This and the other LerpBetween values are interpolated between a 3:4 and a 9:16 aspect
    /// value. Properties recompute on each access, while field initializers such as textScale1 are
    /// evaluated once when the component is created.
    /// </summary>
    float lineScale
    {
        get
        {
            return ConvertHelper.LerpBetween(0.71f, 0.63f, ConvertHelper.AspectRatio.ar3_4, ConvertHelper.AspectRatio.ar9_16);
        }
    }
    /// <summary>
    /// Vertical step between consecutive lines, buttons and switches, in the same units as the
    /// camera-relative positions; also the unit of the touch boxes, e.g. height 0.124*3.7 = 0.4588
    /// and width 0.124*19 = 2.356.
    /// </summary>
    float elementOffset = 0.124f;
    /// <summary>
    /// Extra gap below Lines[1] that leaves room for the language grid; see the line loop in
    /// Initialize.
    /// </summary>
    float lineBelowLanguagesOffsetY
    {
        get
        {
            return ConvertHelper.LerpBetween(0.16f, 0.19f, ConvertHelper.AspectRatio.ar3_4, ConvertHelper.AspectRatio.ar9_16);
        }
    }
    float textScale1 = ConvertHelper.LerpBetween(2.05f, 1.73f, ConvertHelper.AspectRatio.ar3_4, ConvertHelper.AspectRatio.ar9_16);
    float textScale2 = 3.73f;

    /// <summary>
    /// Touch box factors: width and height are multiples of elementOffset, and tX is the box's X
    /// offset.
    /// </summary>
    float wS = 19f;
    float hS = 3.7f;
    float tX = -0.7f;
    Color TextColor = new Color(0.18f, 0.094f, 0.02f);


    Vector3 languageButtonsPos
    {
        get
        {
            return new Vector3(0.5f, 1.02f, 0.5f);
        }
    }

    Vector3 linesStartPosition
    {
        get
        {
            return ConvertHelper.LerpBetween(new Vector3(0.5f, 0.717f, 1f), new Vector3(0.5f, 0.71f, 1f), ConvertHelper.AspectRatio.ar3_4, ConvertHelper.AspectRatio.ar9_16);
        }
    }
    /// <summary>
    /// One camera-relative anchor per text, in Texts order; a new array is built on each read.
    /// </summary>
    Vector3[] textPositions
    {
        get
        {
            return new Vector3[]{

ConvertHelper.LerpBetween(new Vector3(0.18f, 0.787f, 1f), new Vector3(0.225f, 0.787f,  1f), ConvertHelper.AspectRatio.ar3_4, ConvertHelper.AspectRatio.ar9_16),
ConvertHelper.LerpBetween(new Vector3(0.18f, 0.756f, 1f), new Vector3(0.225f, 0.756f, 1f), ConvertHelper.AspectRatio.ar3_4, ConvertHelper.AspectRatio.ar9_16),
ConvertHelper.LerpBetween(new Vector3(0.18f, 0.664f, 1f), new Vector3(0.225f, 0.664f, 1f), ConvertHelper.AspectRatio.ar3_4, ConvertHelper.AspectRatio.ar9_16),
ConvertHelper.LerpBetween(new Vector3(0.18f, 0.632f, 1f), new Vector3(0.225f, 0.632f, 1f), ConvertHelper.AspectRatio.ar3_4, ConvertHelper.AspectRatio.ar9_16),
ConvertHelper.LerpBetween(new Vector3(0.18f, -0.128f, 1f), new Vector3(0.225f, -0.165f, 1f), ConvertHelper.AspectRatio.ar3_4, ConvertHelper.AspectRatio.ar9_16),
ConvertHelper.LerpBetween(new Vector3(0.18f, -0.251f, 1f), new Vector3(0.225f, -0.2875f, 1f), ConvertHelper.AspectRatio.ar3_4, ConvertHelper.AspectRatio.ar9_16),
ConvertHelper.LerpBetween(new Vector3(0.18f, -0.374f, 1f), new Vector3(0.225f, -0.4101f, 1f), ConvertHelper.AspectRatio.ar3_4, ConvertHelper.AspectRatio.ar9_16),
ConvertHelper.LerpBetween(new Vector3(0.18f, 0.39f, 1f),  new Vector3(0.225f, 0.345f, 1f), ConvertHelper.AspectRatio.ar3_4, ConvertHelper.AspectRatio.ar9_16),
ConvertHelper.LerpBetween(new Vector3(0.18f, 0.346f, 1f), new Vector3(0.225f, 0.311f ,1f), ConvertHelper.AspectRatio.ar3_4, ConvertHelper.AspectRatio.ar9_16),
ConvertHelper.LerpBetween(new Vector3(0.18f, 0.12f, 1f),  new Vector3(0.225f, 0.08f, 1f), ConvertHelper.AspectRatio.ar3_4, ConvertHelper.AspectRatio.ar9_16),
ConvertHelper.LerpBetween(new Vector3(0.18f, 0.26f, 1f), new Vector3(0.225f, 0.22f, 1f), ConvertHelper.AspectRatio.ar3_4, ConvertHelper.AspectRatio.ar9_16),
ConvertHelper.LerpBetween(new Vector3(0.18f, 0.229f, 1f), new Vector3(0.225f, 0.189f, 1f), ConvertHelper.AspectRatio.ar3_4, ConvertHelper.AspectRatio.ar9_16),
ConvertHelper.LerpBetween(new Vector3(0.18f, -0.005f, 1f), new Vector3(0.225f, -0.0425f, 1f), ConvertHelper.AspectRatio.ar3_4, ConvertHelper.AspectRatio.ar9_16),
            };
        }
    }

    Vector3 SocialLoginIconPosition
    {
        get
        {
            return ConvertHelper.LerpBetween(new Vector3(0.767f, 0.37f), new Vector3(0.7365f, 0.33f), ConvertHelper.AspectRatio.ar3_4, ConvertHelper.AspectRatio.ar9_16);
        }
    }

    Vector3 buttonsStartPosition
    {
        get
        {
            return ConvertHelper.LerpBetween(new Vector3(0.76f, 0.242f, 1f), new Vector3(0.744f, 0.205f, 1f), ConvertHelper.AspectRatio.ar3_4, ConvertHelper.AspectRatio.ar9_16);
        }
    }
    Vector3 switchesStartPosition
    {
        get
        {
            return ConvertHelper.LerpBetween(new Vector3(0.77f, 0.775f, 1f), new Vector3(0.75f, 0.775f, 1f), ConvertHelper.AspectRatio.ar3_4, ConvertHelper.AspectRatio.ar9_16);
        }
    }

    float switchScale1
    {
        get
        {
            return ConvertHelper.LerpBetween(0.12f, 0.10f, ConvertHelper.AspectRatio.ar3_4, ConvertHelper.AspectRatio.ar9_16);
        }
    }
    float switchScale2
    {
        get
        {
            return ConvertHelper.LerpBetween(0.048f, 0.042f, ConvertHelper.AspectRatio.ar3_4, ConvertHelper.AspectRatio.ar9_16);
        }
    }

    float buttonScale
    {
        get
        {

            return ConvertHelper.LerpBetween(0.084f, 0.06f, ConvertHelper.AspectRatio.ar3_4, ConvertHelper.AspectRatio.ar9_16);
        }
    }

    float bookScale
    {
        get
        {
            return ConvertHelper.LerpBetween(0.1344f, 0.096f, ConvertHelper.AspectRatio.ar3_4, ConvertHelper.AspectRatio.ar9_16);
        }
    }

    /// <summary>
    /// Unity passes false on resume, so the social login text is refreshed with the current user
    /// name.
    /// </summary>
    public void OnApplicationPause(bool pause)
    {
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
    /// <summary>
    /// The camera-relative part runs with the object moved onto the menu camera's position and ends
    /// by restoring the saved position; the bottom gradients are placed afterwards relative to
    /// other objects.
    /// </summary>
    public void Initialize()
    {
        Vector3 backup = gameObject.transform.position;
        gameObject.transform.position = MainMenuManager.Instance.MenuCamera.transform.position;
        for (int i = 0; i < Lines.Length; i++)
        {
            PositionHelper.AdjustSizePerserveAspect(Lines[i].gameObject, MainMenuManager.Instance.MenuCamera, Axis.X, lineScale);


            // Line y: the first two lines are one elementOffset apart; from index 2 on, one step
            // is dropped and lineBelowLanguagesOffsetY is added instead. At 3:4 this gives 0.717,
            // 0.593, 0.433, 0.309.
            int firstHalf = 2;
            float yPos = i < firstHalf
                ? linesStartPosition.y - elementOffset * i
                : linesStartPosition.y - elementOffset * (i - 1) - lineBelowLanguagesOffsetY;

            PositionHelper.AdjustElement(Lines[i].gameObject, PositionHelper.Top, MainMenuManager.Instance.MenuCamera, new Vector3(linesStartPosition.x, yPos, linesStartPosition.z));
        }
        for (int i = 0; i < Buttons.Length; i++)
        {
            // Button 1 uses bookScale and the rest use buttonScale; each button sits one
            // elementOffset lower than the previous.
            PositionHelper.AdjustSizePerserveAspect(Buttons[i].gameObject, MainMenuManager.Instance.MenuCamera, Axis.X, i == 1 ? bookScale : buttonScale);
            PositionHelper.AdjustElement(Buttons[i].gameObject, PositionHelper.Center, MainMenuManager.Instance.MenuCamera, new Vector3(buttonsStartPosition.x, buttonsStartPosition.y - elementOffset * i, buttonsStartPosition.z));
            Buttons[i].GetComponent<ProcedurallyAnimatedButton>().TouchBoxHeight = elementOffset * hS;
            Buttons[i].GetComponent<ProcedurallyAnimatedButton>().TouchBoxWidth = elementOffset * wS;
            Buttons[i].GetComponent<ProcedurallyAnimatedButton>().TouchBoxX = tX;

        }
        for (int i = 0; i < Switches.Length; i++)
        {
            PositionHelper.AdjustSizePerserveAspect(Switches[i].On.gameObject, MainMenuManager.Instance.MenuCamera, Axis.X, switchScale1);
            PositionHelper.AdjustSizePerserveAspect(Switches[i].Off.gameObject, MainMenuManager.Instance.MenuCamera, Axis.X, switchScale1);
            PositionHelper.AdjustSizePerserveAspect(Switches[i].Switch.gameObject, MainMenuManager.Instance.MenuCamera, Axis.X, switchScale2);
            // Only the On sprite is anchored; the switch root is then moved onto it, and its touch
            // box is 0.3 of the button width, 0.7068.
            PositionHelper.AdjustElement(Switches[i].On.gameObject, PositionHelper.Center, MainMenuManager.Instance.MenuCamera, new Vector3(switchesStartPosition.x, switchesStartPosition.y - elementOffset * i, switchesStartPosition.z));
            Switches[i].GetComponent<ProcedurallyAnimatedButton>().TouchBoxHeight = elementOffset * hS;
            Switches[i].GetComponent<ProcedurallyAnimatedButton>().TouchBoxWidth = elementOffset * wS * 0.3f;
            Switches[i].transform.position = Switches[i].On.transform.position;
        }
        for (int i = 0; i < Texts.Length; i++)
        {
            PositionHelper.AdjustElement(Texts[i].gameObject, PositionHelper.Left, MainMenuManager.Instance.MenuCamera, textPositions[i]);
            // Texts 0 to 6 take consecutive Interface keys 435 to 441.
            if (i < 7)
            {
                Texts[i].Text = LanguageManager.Instance.Text[Sheet.Interface, 435 + i];
            }

            // With music or sound off, Texts[1] or Texts[3] get keys 456 or 457 instead of their
            // consecutive key.
            if (!SoundManager.Instance.MusicEnabled)
            {
                Texts[1].Text = LanguageManager.Instance.Text[Sheet.Interface, 456];
            }
            if (!SoundManager.Instance.SoundEnabled)
                Texts[3].Text = LanguageManager.Instance.Text[Sheet.Interface, 457];
            // Texts 1, 3, 8 and 11 use textScale1, all others textScale2.
            if (i == 1 || i == 3 || i == 8 || i == 11)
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


        // Texts[11] is wrapped to at most two lines within 70% of Lines[0]'s width, then
        // re-anchored because wrapping changes its size.
        TextHelper.WrapLines(Texts[11].gameObject.GetComponent<TextMesh>(), PositionHelper.GetSize(Lines[0].gameObject).x * 0.7f, 2);
        PositionHelper.AdjustElement(Texts[11].gameObject, PositionHelper.Left, MainMenuManager.Instance.MenuCamera, textPositions[11]);
        UpdateSocialLoginText();
        SocialLoginIcon.GetComponent<tk2dSprite>().SetSprite("ui_google_play_icon");
        // The icon is sized to socialLoginIconScaleX of the camera width and given the same touch
        // box as the buttons.
        PositionHelper.AdjustSizePerserveAspect(SocialLoginIcon, MainMenuManager.Instance.MenuCamera, Axis.X, socialLoginIconScaleX);
        PositionHelper.AdjustElement(SocialLoginIcon, PositionHelper.Center, MainMenuManager.Instance.MenuCamera, SocialLoginIconPosition);
        SocialLoginIcon.GetComponent<ProcedurallyAnimatedButton>().TouchBoxHeight = elementOffset * hS;
        SocialLoginIcon.GetComponent<ProcedurallyAnimatedButton>().TouchBoxWidth = elementOffset * wS;
        SocialLoginIcon.GetComponent<ProcedurallyAnimatedButton>().TouchBoxX = tX;

        // The language grid is sized to Lines[0]'s width, then moved so that its children's bounds
        // anchor at languageButtonsPos against the top of Lines[1]'s bounds.
        LanguageOptions.FitToOptionsRow(PositionHelper.GetSize(Lines[0].gameObject).x);
        PositionHelper.AdjustElement(LanguageOptions.gameObject, languageButtonsPos,
                                     PositionHelper.GetSizeFromChildren, PositionHelper.GetCenterFromChildren,
                                     Lines[1].gameObject, PositionHelper.Top,
                                     PositionHelper.GetSizeFromBounds, PositionHelper.GetCenterFromBounds, PositionHelper.Move);
        // Restores the position saved before the camera-relative layout; the gradients below are
        // placed relative to the player bar and each other, not the camera.
        gameObject.transform.position = backup;

        // The middle gradient is sized to 0.4 of the player bar background along X, every piece
        // gets Y scale 10, and the left and right pieces are attached to the middle one's edges.
        PositionHelper.AdjustSizePerserveAspect(BottomGradientMiddle, PlayerBar.Instance.Background.gameObject, Axis.X, 0.4f, new Axis[1]);
        BottomGradientMiddle.transform.localScale = BottomGradientMiddle.transform.localScale.getWithY(10);
        BottomGradientMiddle.transform.localPosition = new Vector3(0, 0, 0.0001f);
        BottomGradientLeft.transform.localScale = BottomGradientLeft.transform.localScale.getWithY(10);
        BottomGradientLeft.transform.localPosition = BottomGradientLeft.transform.localPosition.getWithZ(0.0001f);
        PositionHelper.AdjustElement(BottomGradientLeft, PositionHelper.Right, BottomGradientMiddle, PositionHelper.Left, new Axis[1]);
        BottomGradientRight.transform.localScale = BottomGradientRight.transform.localScale.getWithY(10);
        BottomGradientRight.transform.localPosition = BottomGradientRight.transform.localPosition.getWithZ(0.0001f);
        PositionHelper.AdjustElement(BottomGradientRight, PositionHelper.Left, BottomGradientMiddle, PositionHelper.Right, new Axis[1]);

        // Switches reflect the current SoundManager settings after each layout.
        Switches[0].SetState(SoundManager.Instance.MusicEnabled);
        Switches[1].SetState(SoundManager.Instance.SoundEnabled);
    }

    /// <summary>
    /// If social login is available, key 479 with [NICK] replaced by the local user's name is
    /// shown, otherwise key 480. The text is wrapped to two lines within 70% of Lines[0]'s width
    /// and trimmed of trailing whitespace.
    /// </summary>
    public void UpdateSocialLoginText()
    {
        Texts[8].Text = UserInterface.IsSocialLoginAvailable()
				? LanguageManager.Instance.Text[Sheet.Interface, 479].Replace("[NICK]", Social.localUser.userName)
				: LanguageManager.Instance.Text[Sheet.Interface, 480];
        TextHelper.WrapLines(Texts[8].gameObject.GetComponent<TextMesh>(), PositionHelper.GetSize(Lines[0].gameObject).x * 0.7f, 2);
        Texts[8].Text = Texts[8].Text.TrimEnd();
        // Re-anchored against the camera, as in Initialize, because wrapping changes its extent.
        Vector3 backup = gameObject.transform.position;
        gameObject.transform.position = MainMenuManager.Instance.MenuCamera.transform.position;
        PositionHelper.AdjustElement(Texts[8].gameObject, PositionHelper.Left, MainMenuManager.Instance.MenuCamera, textPositions[8]);
        gameObject.transform.position = backup;
    }

    /// <summary>
    /// Moves the last element to indexToSwapTo and shifts the elements from there on one slot
    /// right. Example: [a,b,c,d] with index 1: slot 1 takes d, then b and c move to slots 2 and 3,
    /// giving [a,d,b,c].
    /// </summary>
    void TableShift<T>(ref T[] tableToChange, int indexToSwapTo)
    {
        T memory = tableToChange[indexToSwapTo];
        T swap = memory;
        tableToChange[indexToSwapTo] = tableToChange[tableToChange.Length - 1];
        for (int i = indexToSwapTo + 1; i < tableToChange.Length; i++)
        {
            swap = tableToChange[i];
            tableToChange[i] = memory;
            memory = swap;
        }
    }
	void OnScreenShow(){
	}
}
