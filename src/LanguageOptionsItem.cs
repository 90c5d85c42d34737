/*
 * Builds a grid of language flag buttons with divider lines, sizes it to a width given by its
 * owner, and lets the player switch the game language after a confirmation dialog. Awake creates
 * the pooled buttons and zero-length lines once. FitToOptionsRow must then be called, as
 * OptionsItem.Initialize does, to place them, stretch their shadow textures and pick each flag
 * sprite. Buttons share their index with SelectableLanguages, and OnMenuEvent and
 * GetButtonForLanguage use that index to map between a tapped object and a language. Each button's
 * Shadow child marks the current language and its ShadowPressed child shows a held touch; after
 * fitting, both are toggled by alpha rather than by activation.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


public class LanguageOptionsItem : MonoBehaviour
{
    /// <summary>
    /// Buttons are renamed to this prefix plus the enum name, e.g. Language.German gives
    /// "LangButton-German".
    /// </summary>
    public const string langButtonNamePrefix = "LangButton-";
    /// <summary>
    /// Order matters: button i, its flag sprite and its language all use index i. Rows are counted
    /// as Length / flagsPerRow with integer division, so 8 languages give 2 rows.
    /// </summary>
    public Language[] SelectableLanguages;
    public GameObject LinePrefab;
    public GameObject LanguageButtonPrefab;

    private List<GameObject> languageButtons;  // All Language Buttons
    private List<GameObject> linesHorizontal;  // Horizontal lines in background grid
    private List<GameObject> linesVertical;    // Vertical lines in background grid

    private PrefabPool buttonsPool;
    private PrefabPool linePool;

    private float tileWidth;        // Width (X size) of one flag button
    private float tileHeight;       // Height (Y size) of one flag button

    /// <summary>
    /// Column count of the grid; each tile's width is the given row width divided by this.
    /// </summary>
    private int flagsPerRow = 4;

    private Color quickMenuLineColor = ColorExtender.fromARGB(new Color(), 113, 67, 15, 64);
    /// <summary>
    /// Flag width as a fraction of the button's ShadowPressed width: 0.65 on iPhone, 0.55
    /// elsewhere.
    /// </summary>
    private float flagScaleX { get { return CardDynamicAssets.IsThisIPhone() ? 0.65f : 0.55f; } }

    #region Initialization and translation
    /// <summary>
    /// MonoBehaviour.Awake
    /// </summary>
    public void Awake()
    {
        // Both pools parent their instances under this object. The grid is built only once here,
        // so later resizes reuse the same buttons and lines.
        this.linePool = new PrefabPool(this.LinePrefab, this.transform, null);
        this.buttonsPool = new PrefabPool(this.LanguageButtonPrefab, this.transform, null);

        this.languageButtons = new List<GameObject>();
        this.linesHorizontal = new List<GameObject>();
        this.linesVertical = new List<GameObject>();

        // Init runs after the lists exist because CreateButtons and CreateLines add to them.
        Init();
    }
    /// <summary>
    /// Computes positions of Language Flag buttons and adjusts number of quick menu lines between them.
    /// Gets called when resizing is needed, eg. aspect ratio change.
    /// </summary>
    /// <param name="optionsWidth"></param>
	public void FitToOptionsRow(float optionsWidth)
    {
        Camera camera = MainMenuManager.Instance.MenuCamera;
        Vector3 cameraSize = PositionHelper.GetSize(camera);

        // With 8 languages and 4 per row this is 2; all vertical offsets below are measured from
        // the middle of these rows.
        int noOfRows = SelectableLanguages.Length / flagsPerRow;

        // Example: optionsWidth 4 gives tiles 1 wide and 0.4 high: the grid's height is a fifth of
        // its width, shared by its rows, so it fits the gap that OptionsItem leaves below the line.
        tileWidth = optionsWidth / (float)flagsPerRow;;
        tileHeight = optionsWidth * 0.2f / noOfRows;

        Vector3 buttonPositionDelta = new Vector3();

        for (int i = 0; i < languageButtons.Count; i++) // set new positions for language buttons
        {
            // Centres the grid on x = 0: with tileWidth 1 the four columns land at -1.5, -0.5, 0.5
            // and 1.5.
            float xPos = ((i % flagsPerRow) * tileWidth) - (tileWidth * flagsPerRow * 0.5f) + (tileWidth * 0.5f);
            // Row 0 is at the top: with tileHeight 0.4 and 2 rows, row 0 sits at y = 0.2 and row 1
            // at y = -0.2.
            float yPos = -(i / flagsPerRow) * tileHeight + tileHeight * noOfRows * 0.5f - tileHeight * 0.5f;
            languageButtons[i].transform.localPosition = new Vector3(xPos, yPos, 0);
            ProcedurallyAnimatedButton anim = languageButtons[i].GetComponent<ProcedurallyAnimatedButton>();
            // The touch area covers the whole tile, so taps in the space around a flag still hit
            // its button.
            anim.TouchBoxWidth = tileWidth;
            anim.TouchBoxHeight = tileHeight;

            // Set shadows
            Transform child = languageButtons[i].transform.FindChild("Shadow");
            // CreateButtons left the shadows inactive. From here on they stay active and are shown
            // or hidden only through alpha.
            child.gameObject.SetActive(true);
            GridTexture texture = child.GetComponent<GridTexture>();
            // Only the middle column and row stretch: the outer widths keep their size and the
            // middle takes the rest of the tile, after which the UVs and the mesh are rebuilt to
            // match.
            texture.ColumnWidths[1] = tileWidth - texture.ColumnWidths[0] - texture.ColumnWidths[2];
            texture.RowHeights[1] = tileHeight - texture.RowHeights[0] - texture.RowHeights[2];
            texture.CalculateUVsFromColumnWidths();
            texture.CalculateUVsFromRowHeights();
            texture.Recreate();
            // The resting shadow is visible only on the current language's button.
            GameObjectHelper.SetVisibility(child.gameObject, SelectableLanguages[i] == LanguageManager.Instance.CurrentLanguage ? 1 : 0);

            child = languageButtons[i].transform.FindChild("ShadowPressed");
            child.gameObject.SetActive(true);
            texture = child.GetComponent<GridTexture>();
            texture.ColumnWidths[1] = tileWidth - texture.ColumnWidths[0] - texture.ColumnWidths[2];
            texture.RowHeights[1] = tileHeight - texture.RowHeights[0] - texture.RowHeights[2];
            texture.CalculateUVsFromColumnWidths();
            texture.CalculateUVsFromRowHeights();
            texture.Recreate();
            // The pressed shadow starts hidden; OnMenuEvent shows it during a touch.
            GameObjectHelper.SetVisibility(child.gameObject, 0);
            
            // Position language flag inside button by aspect ratio
            tk2dSprite spr = languageButtons[i].transform.GetComponentInChildren<tk2dSprite>();
            if (spr != null)
            {
                // Chooses the flag for the language at the same index; languages without a case
                // fall back to the English flag.
                spr.spriteId = spr.GetSpriteIdByName(GetSpriteNameForLanguage(SelectableLanguages[i]));
                
                // Sizes the flag against child, which at this point is ShadowPressed, so the
                // flag's width follows the tile width.
                PositionHelper.AdjustSizePerserveAspect(spr.gameObject, child.gameObject, Axis.X, flagScaleX, Axis.X, Axis.Y);
                PositionHelper.AdjustElement(spr.gameObject, PositionHelper.Center, languageButtons[i].gameObject, PositionHelper.Center, Axis.X, Axis.Y);
            }
        }

        for (int i = 0; i < linesVertical.Count; i++) // set new positions for vertical lines
        {
            LineRenderer L = linesVertical[i].GetComponent<LineRenderer>();
            // Each vertical line runs from its origin straight down through all rows, a length of
            // tileHeight times the row count.
            L.SetPosition(1, new Vector3(0, -tileHeight * noOfRows, 0));

            // Lines sit on column borders: with tileWidth 1 the three lines land at x = -1, 0 and
            // 1, starting at the grid's top edge. A z of -0.01 puts them at a different depth from
            // the buttons, which are at z 0.
            linesVertical[i].transform.localPosition = new Vector3
                (
                    (i+1)*tileWidth - tileWidth*flagsPerRow*0.5f,
                    tileHeight * noOfRows * 0.5f,
                    -0.01f
                );
        }

        for (int i = 0; i < linesHorizontal.Count; i++) // set new positions for horizontal lines
        {
            LineRenderer L = linesHorizontal[i].GetComponent<LineRenderer>();
            // Each horizontal line spans all columns, starting from the grid's left edge.
            L.SetPosition(1, new Vector3(tileWidth*flagsPerRow, 0, 0));

            // With 2 rows of height 0.4, the single horizontal line lands at y = 0, between the
            // rows.
            linesHorizontal[i].transform.localPosition = new Vector3(
                -tileWidth * flagsPerRow * 0.5f,
                (i + 1) * tileHeight - tileHeight * noOfRows * 0.5f,
                -0.01f
                );
        }
    }
    #endregion

    #region Private methods

    // Change the language
    private void ChangeLanguage(Language language)
    {
        // The language is set first so that the Translate calls below already read text in the new
        // language.
        LanguageManager.Instance.CurrentLanguage = language;
        foreach (TouchMenuManager menu in MainMenuManager.Instance.Menus.Values)
        {
            // Inactive menus are not retranslated here.
            if (menu.IsActive)
            {
                menu.Translate(true);
            }
        }

        if (Loading.Instance != null)
        {
            // Loading is told about the new language only when an instance is present.
            Loading.Instance.AfterTranslation(language);
        }
    }

    // Creates the object structure of quick menu link item.
    private void Init()
    {
        CreateButtons();
        CreateLines();
    }

    private void CreateButtons()
    {
        for (int i = 0; i < SelectableLanguages.Length; i++) // instantiate language buttons
        {
            GameObject button = buttonsPool.Pop();
            button.transform.parent = transform;
            button.transform.name = langButtonNamePrefix + SelectableLanguages[i].ToString();

            // Shadows stay inactive until FitToOptionsRow has sized their textures.
            button.transform.FindChild("Shadow").gameObject.SetActive(false);
            button.transform.FindChild("ShadowPressed").gameObject.SetActive(false);

            languageButtons.Add(button);
        }
    }

    private void CreateLines()
    {
        // Vertical lines are created only when there is at least one full row. With 8 languages
        // this gives 3 vertical lines and 1 horizontal line.
        int noOfRows = SelectableLanguages.Length / flagsPerRow;
        for (int i = 0; i < flagsPerRow - 1 && noOfRows > 0; i++)
        {
            GameObject line = linePool.Pop();
            line.transform.parent = transform;
            // Both ends start at the origin, so the line shows nothing until FitToOptionsRow sets
            // its far end.
            line.GetComponent<LineRenderer>().SetPosition(0, Vector3.zero);
            line.GetComponent<LineRenderer>().SetPosition(1, Vector3.zero);
            line.SetColor(quickMenuLineColor);
            linesVertical.Add(line);
        }

        for (int i = 0; i < noOfRows - 1; i++)
        {
            GameObject line = linePool.Pop();
            line.transform.parent = transform;
            line.GetComponent<LineRenderer>().SetPosition(0, Vector3.zero);
            line.GetComponent<LineRenderer>().SetPosition(1, Vector3.zero);
            line.SetColor(quickMenuLineColor);
            linesHorizontal.Add(line);
        }
    }
    #endregion

    #region Events
    public void OnMenuEvent(MenuElement element, MenuEvent evt)
    {
        for (int i = 0; i < languageButtons.Count; i++)
        {
            // The tapped object is matched by reference against the pooled buttons, and its index
            // gives the language.
            if (languageButtons[i] == element.gameObject)
            {
                // Language Button by this index
                Language selectedLanguage = SelectableLanguages[i];
                GameObject selectedLangButton = languageButtons[i];
                // Null when the current language is not in SelectableLanguages.
                GameObject currentLangButton = GetButtonForLanguage(LanguageManager.Instance.CurrentLanguage);

                // If button not already pressed:
                if (selectedLangButton != currentLangButton)
                {
                    // Touch shows both shadows while the finger is down, TouchBoxExit hides both
                    // when it slides off, and Press opens the confirmation. Events on the current
                    // language's button are ignored entirely.
                    if (evt.SpecialValue == (int)ProcedurallyAnimatedButton.ButtonEvents.Touch && (evt.Type == MenuEventType.Special || evt.Type == MenuEventType.Touch))
                    {
                        SetShadowsForButton(selectedLangButton, true, true);
                    }
                    else if (evt.SpecialValue == (int)ProcedurallyAnimatedButton.ButtonEvents.TouchBoxExit)
                    {
                        SetShadowsForButton(selectedLangButton, false, false);
                    }
                    else if (evt.SpecialValue == (int)ProcedurallyAnimatedButton.ButtonEvents.Press)
                    {
                        // Uses the shared dialog at index 1 as a two-button DialogBox. The
                        // callback runs later, so it captures the selected and previous buttons as
                        // they were at press time.
                        DialogWindow dialogWindow = MainMenuManager.Instance.dialogs[1];
                        DialogBox dialog = dialogWindow as DialogBox;
                        dialog.Show(
                            LanguageManager.Instance.Text[Sheet.Interface, 191], // confirmation
                            LanguageManager.Instance.Text[Sheet.Interface, 485],
                            delegate(DialogWindow d, int button)
                            {
                                dialog.Hide();
                                // Button 1 shows the loading screen around the switch, moves the
                                // highlight from the old button to the new one, and passes only
                                // the language's short name to the sync, leaving the other
                                // arguments null.
                                if (button == 1) // OK
                                {
                                    Loading.Instance.Show(this);

                                    // change language
                                    ChangeLanguage(selectedLanguage);
                                    SetShadowsForButton(selectedLangButton, true, false);
                                    if (currentLangButton != null)
                                    {
                                        SetShadowsForButton(currentLangButton, false, false);
                                    }

                                    // save
                                    SFSAPIRequests.SynchronizeOptions(null, null, null, LanguageManager.GetLanguageShortName(selectedLanguage), false);

                                    // Hide runs right after the synchronous calls above, with the
                                    // same owner that was passed to Show.
                                    Loading.Instance.Hide(this);
                                }
                                else if (button == 2) // Cancel
                                {
                                    // Cancel clears the touch highlight on the new button and
                                    // restores the resting shadow on the current language.
                                    SetShadowsForButton(selectedLangButton, false, false);
                                    if (currentLangButton != null)
                                    {
                                        SetShadowsForButton(currentLangButton, true, false);
                                    }
                                }
                            },
                            DialogBox.ahh.Two
                            );
                    }
                }
            }
        }
    }
    #endregion

    #region Flag translations ;)
    /// <summary>
    /// Maps a language to its flag sprite name in the sprite collection; any unmapped language
    /// shows the English flag.
    /// </summary>
    private string GetSpriteNameForLanguage(Language language)
    {
        switch (language)
        {
            case Language.English: return "ui_flag_EN 1";
            case Language.German: return "ui_flag_DE 1";
            case Language.Polish: return "ui_flag_PL 1";
            case Language.French: return "ui_flag_FR 1";
            case Language.Brazilian: return "ui_flag_BR 1";
            case Language.Italian: return "ui_flag_IT 1";
            case Language.Russian: return "ui_flag_RU 1";
            case Language.Spanish: return "ui_flag_ES 1";

            default:
                return "ui_flag_EN 1";
        }
    }
    private GameObject GetButtonForLanguage(Language language)
    {
        // Returns null when the language is absent. It relies on languageButtons having been
        // filled in SelectableLanguages order.
        GameObject result = null;
        for (int i = 0; i < SelectableLanguages.Length; i++)
        {
            if (SelectableLanguages[i] == language)
            {
                result = languageButtons[i];
            }
        }
        return result;
    }
    /// <summary>
    /// Sets the alpha of both shadow children to 1 or 0; the objects stay active, so their fitted
    /// sizes are kept.
    /// </summary>
    private void SetShadowsForButton(GameObject button, bool shadowVisible, bool shadowPressedVisible)
    {
        float shadowAlpha = shadowVisible ? 1 : 0;
        float shadowPressedAlpha = shadowPressedVisible ? 1 : 0;
        GameObjectHelper.SetVisibility(button.transform.FindChild("Shadow").gameObject, shadowAlpha);
        GameObjectHelper.SetVisibility(button.transform.FindChild("ShadowPressed").gameObject, shadowPressedAlpha);
    }
    #endregion

}
