/*
 * Builds and manages a grid of flag buttons for picking the interface language. Awake creates
 * pools for buttons and separator lines. Through Init it pops one button per entry of
 * SelectableLanguages and the lines needed between full rows. Nothing is positioned until
 * FitToOptionsRow is called with the row width; it places buttons, sizes their shadow textures,
 * picks flag sprites and stretches the lines. Button index i pairs with SelectableLanguages[i]. A
 * visible Shadow child marks the current language and ShadowPressed a pending choice; OnMenuEvent
 * drives both through a confirm dialog, and on confirmation ChangeLanguage retranslates active
 * menus.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class LanguageOptionsItem : MonoBehaviour
{
	/// <summary>
	/// Button names are this prefix plus the enum name, e.g. "LangButton-German" for
	/// Language.German, set in CreateButtons.
	/// </summary>
	public const string langButtonNamePrefix = "LangButton-";
	
	/// <summary>
	/// Order defines the grid: the button and flag at list index i belong to
	/// SelectableLanguages[i], and OnMenuEvent, FitToOptionsRow and GetButtonForLanguage all rely
	/// on that pairing.
	/// </summary>
	public Language[] SelectableLanguages;
	
	List<GameObject> languageButtons;
	List<GameObject> linesHorizontal;
	List<GameObject> linesVertical;

	public GameObject LinePrefab;
	public GameObject LanguageButtonPrefab;
	PrefabPool buttonsPool;
	PrefabPool linePool;
	/// <summary>
	/// Columns in the grid; rows are counted as SelectableLanguages.Length / flagsPerRow with
	/// integer division, so only full rows count toward centering and separator lines.
	/// </summary>
	int flagsPerRow = 4;
	/// <summary>
	/// Set by FitToOptionsRow, together with tileHeight; both stay zero until it runs.
	/// </summary>
	float tileWidth;
	float tileHeight;
	Color quickMenuLineColor = ColorExtender.fromARGB(new Color(), 113, 67, 15, 64);
	
    /// <summary>
    /// Fraction of the pressed-shadow width that a flag fills along X in FitToOptionsRow: 0.65 on
    /// iPhone, 0.55 otherwise.
    /// </summary>
    float flagScaleX
    {
        get
        {
            if (CardDynamicAssets.IsThisIPhone())
            {
                return 0.65f;
            }
            return 0.55f;
        }
    }
	
	/// <summary>
	/// Pools and lists must exist before Init, since CreateButtons and CreateLines pop from the
	/// pools and append to the lists; layout waits for FitToOptionsRow.
	/// </summary>
	public void Awake()
	{
		linePool = new PrefabPool(LinePrefab, transform);
		buttonsPool = new PrefabPool(LanguageButtonPrefab, transform);
		languageButtons = new List<GameObject>();
		linesHorizontal = new List<GameObject>();
		linesVertical = new List<GameObject>();
		Init();
	}
	
	/// <summary>
	/// Finds the pressed button by matching element.gameObject against languageButtons, then maps
	/// its index to a language. Events on the current language's button are ignored. SpecialValue 0
	/// on Special or ButtonUp only shows the pressed shadow; 1 clears both shadows; 2 opens a
	/// two-button dialog.
	/// </summary>
	public void OnMenuEvent(MenuElement element, MenuEvent evt)
	{
		for(int i=0;i<languageButtons.Count;++i)
		{
			if(languageButtons[i] == element.gameObject)
			{
				Language selectedLanguage = SelectableLanguages[i];
				GameObject selectedLangButton = languageButtons[i];
				// May be null when the current language is not in SelectableLanguages, hence the
				// null checks in the dialog callback.
				GameObject currentLangButton = GetButtonForLanguage(LanguageManager.Instance.CurrentLanguage);
				
				if(selectedLangButton != currentLangButton)
				{
					if(evt.SpecialValue == 0
						&& (evt.Type == MenuEventType.Special || evt.Type == MenuEventType.ButtonUp))
					{
						SetShadowsForButton(selectedLangButton, true, true);
						continue;
					}
					if(evt.SpecialValue == 1)
					{
                        SetShadowsForButton(selectedLangButton, false, false);
					}
					else if(evt.SpecialValue == 2)
					{
						DialogBox dialog = MainMenuManager.Instance.dialogs[1] as DialogBox;
						// The callback runs later, with the language and both buttons captured at
						// the time of this event. Button 1 applies the change, moves the plain
						// shadow from the old button to the new one and sends the language short
						// name through SFSAPIRequests; button 2 clears the new button and restores
						// the shadow on the current one.
						dialog.Show(LanguageManager.Instance.Text[Sheet.Interface, 191], LanguageManager.Instance.Text[Sheet.Interface, 485], delegate(DialogWindow d, int button)
						{
							dialog.Hide();
							if(button == 1)
							{
								// Loading is shown before and hidden after the change, keyed to
								// this component.
								Loading.Instance.Show(this);
								ChangeLanguage(selectedLanguage);
								SetShadowsForButton(selectedLangButton, true, false);
								if(currentLangButton != null)
								{
									SetShadowsForButton(currentLangButton, false, false);
								}
								SFSAPIRequests.SynchronizeOptions(null, null, null, LanguageManager.GetLanguageShortName(selectedLanguage));
								Loading.Instance.Hide(this);
							}
							else if(button == 2)
							{
								SetShadowsForButton(selectedLangButton, false, false);
								if(currentLangButton != null)
								{
									SetShadowsForButton(currentLangButton, true, false);
								}
							}
						}, DialogBox.ab.Two);
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Lays out the grid centered on the local origin, optionsWidth wide; tiles are
	/// optionsWidth/flagsPerRow wide and 0.2*optionsWidth tall. Example: width 8 with 8 languages
	/// gives tiles 2 by 1.6 and rowsTotal 2; button 5 sits in column 1, row 1, at x = 2 - 4 + 1 =
	/// -1 and y = -1.6 + 1.6 - 0.8 = -0.8.
	/// </summary>
	public void FitToOptionsRow(float optionsWidth)
	{
		Vector3 menuCamSize = PositionHelper.GetSize(MainMenuManager.Instance.MenuCamera);
		
		// Integer division: 6 languages with 4 per row give 1, so a partial last row is left out
		// of the vertical centering and the lines.
		int rowsTotal = SelectableLanguages.Length/flagsPerRow;
		tileWidth = optionsWidth*1f/flagsPerRow;
		tileHeight = optionsWidth*0.2f;
		for(int i=0;i<languageButtons.Count;++i)
		{
			// arrange buttons
			languageButtons[i].transform.localPosition = new Vector3((i%flagsPerRow)*tileWidth - tileWidth*flagsPerRow*0.5f + tileWidth*0.5f,
			                                                         -(i/flagsPerRow)*tileHeight + tileHeight*rowsTotal*0.5f - tileHeight*0.5f, // '0.5f' for halving the size
			                                               	  	 0);
			// adjust button textures
            ProcedurallyAnimatedButton btnin = languageButtons[i].GetComponent<ProcedurallyAnimatedButton>();
            btnin.TouchBoxWidth = tileWidth;
            btnin.TouchBoxHeight = tileHeight;
			
			Transform shadow = languageButtons[i].transform.FindChild("Shadow");
			shadow.gameObject.SetActive(true);
			GridTexture grid = shadow.GetComponent<GridTexture>();
			// Stretches only the middle cell of the nine-slice so the three columns total
			// tileWidth, e.g. tileWidth 2 with 0.3 edges gives 1.4; rows work the same way with
			// tileHeight.
			grid.ColumnWidths[1] = tileWidth - grid.ColumnWidths[0] - grid.ColumnWidths[2];
			grid.RowHeights[1] = tileHeight - grid.RowHeights[0] - grid.RowHeights[2];
			grid.CalculateUVsFromColumnWidths();
			grid.CalculateUVsFromRowHeights();
			grid.Recreate();
			// The plain shadow stays visible only on the current language's button; the pressed
			// one below starts hidden.
			GameObjectHelper.SetVisibility(shadow.gameObject, SelectableLanguages[i] == LanguageManager.Instance.CurrentLanguage ? 1 : 0);
			
			shadow = languageButtons[i].transform.FindChild("ShadowPressed");
			shadow.gameObject.SetActive(true);
			grid = shadow.GetComponent<GridTexture>();
			grid.ColumnWidths[1] = tileWidth - grid.ColumnWidths[0] - grid.ColumnWidths[2];
			grid.RowHeights[1] = tileHeight - grid.RowHeights[0] - grid.RowHeights[2];
			grid.CalculateUVsFromColumnWidths();
			grid.CalculateUVsFromRowHeights();
			grid.Recreate();
			GameObjectHelper.SetVisibility(shadow.gameObject, 0);
			
			// adjust flags textures
			tk2dSprite flag = languageButtons[i].transform.GetComponentInChildren<tk2dSprite>();
			if(flag != null)
			{
				flag.spriteId = flag.GetSpriteIdByName(GetSpriteNameForLanguage(SelectableLanguages[i]));
				// At this point shadow refers to ShadowPressed, so the flag width is flagScaleX of
				// that tile-sized texture; the flag is then centered on its button.
				PositionHelper.AdjustSizePerserveAspect(flag.gameObject, shadow.gameObject, Axis.X, flagScaleX);
				PositionHelper.AdjustElement(flag.gameObject, PositionHelper.Center, 
				                             languageButtons[i].gameObject, PositionHelper.Center);
			}
		}
		
		// arrange and stretch vertical lines
		for(int i=0;i<linesVertical.Count;++i)
		{
			// Each vertical line runs from the top of the full rows down tileHeight*rowsTotal;
			// line i sits on the boundary after column i, e.g. x = -2, 0, 2 for four columns of
			// width 2.
			linesVertical[i].GetComponent<LineRenderer>().SetPosition(1, new Vector3(0, -tileHeight*rowsTotal, 0));
			linesVertical[i].transform.localPosition = new Vector3((i+1)*tileWidth - tileWidth*flagsPerRow*0.5f, tileHeight*rowsTotal*0.5f, -0.01f);
		}
		for(int i=0;i<linesHorizontal.Count;++i)
		{
			// Horizontal lines span all columns from the left edge; line i sits on the boundary
			// below row i, e.g. y = 0 for two rows of height 1.6. Both kinds of line share the
			// -0.01 z offset.
			linesHorizontal[i].GetComponent<LineRenderer>().SetPosition(1, new Vector3(tileWidth*flagsPerRow, 0, 0));
			linesHorizontal[i].transform.localPosition = new Vector3(-tileWidth*flagsPerRow*0.5f, (i+1)*tileHeight- tileHeight*rowsTotal*0.5f, -0.01f);
		}
	}
	
	/// <summary>
	/// Sets the language, retranslates only menus that are active, then notifies Loading if an
	/// instance exists.
	/// </summary>
	void ChangeLanguage(Language language)
	{
		LanguageManager.Instance.CurrentLanguage = language;
		
		foreach(var menu in MainMenuManager.Instance.Menus.Values)
		{
			if(menu.IsActive)
			{
				menu.Translate(true);
			}
		}
		
		if(Loading.Instance != null)
		{
			Loading.Instance.AfterTranslation(language);
		}
	}
	
	void Init()
	{
		CreateButtons();
		CreateLines();
	}
	
	/// <summary>
	/// One pooled button per selectable language, added in the same order; both shadows are
	/// deactivated until FitToOptionsRow activates and sizes them.
	/// </summary>
	void CreateButtons()
	{
		for(int i=0;i<SelectableLanguages.Length;++i)
		{
			GameObject go = buttonsPool.Pop();
			go.transform.parent = transform;
			go.transform.name = langButtonNamePrefix + SelectableLanguages[i].ToString();
			
			Transform shadow = go.transform.FindChild("Shadow");
			shadow.gameObject.SetActive(false);
			
			Transform shadowPressed = go.transform.FindChild("ShadowPressed");
			shadowPressed.gameObject.SetActive(false);
			
			languageButtons.Add(go);
		}
	}
	
	/// <summary>
	/// Separators between cells: flagsPerRow - 1 vertical lines, but only when there is at least
	/// one full row, and rowsTotal - 1 horizontal lines; 8 languages in rows of 4 give 3 and 1.
	/// Both endpoints start at zero and are set in FitToOptionsRow.
	/// </summary>
	void CreateLines()
	{
		int rowsTotal = SelectableLanguages.Length/flagsPerRow;
		for(int i=0;i<flagsPerRow-1 && rowsTotal>0;++i)
		{
			GameObject go = linePool.Pop();
			go.transform.parent = transform;
			go.GetComponent<LineRenderer>().SetPosition(0, Vector3.zero);
			go.GetComponent<LineRenderer>().SetPosition(1, Vector3.zero);
			go.SetColor(quickMenuLineColor);
			linesVertical.Add(go);
		}
		for(int i=0;i<rowsTotal-1;++i)
		{
			GameObject go = linePool.Pop();
			go.transform.parent = transform;
			go.GetComponent<LineRenderer>().SetPosition(0, Vector3.zero);
			go.GetComponent<LineRenderer>().SetPosition(1, Vector3.zero);
			go.SetColor(quickMenuLineColor);
			linesHorizontal.Add(go);
		}
	}
	
	/// <summary>
	/// Languages without a case fall back to the English flag sprite name.
	/// </summary>
	string GetSpriteNameForLanguage(Language language)
	{
		string returnValue;
		switch(language)
		{
			case Language.English:
				returnValue = "ui_flag_EN 1";
				break;
			case Language.German:
				returnValue = "ui_flag_DE 1";
				break;
			case Language.Polish:
				returnValue = "ui_flag_PL 1";
				break;
			case Language.French:
				returnValue = "ui_flag_FR 1";
				break;
			case Language.Brazilian:
				returnValue = "ui_flag_BR 1";
				break;
			case Language.Italian:
				returnValue = "ui_flag_IT 1";
				break;
			case Language.Russian:
				returnValue = "ui_flag_RU 1";
				break;
			case Language.Spanish:
				returnValue = "ui_flag_ES 1";
				break;
			default:
				returnValue = "ui_flag_EN 1";
				break;
		}
		return returnValue;
	}
	
	/// <summary>
	/// Returns the button of the last matching entry, or null when the language is not selectable.
	/// </summary>
	GameObject GetButtonForLanguage(Language language)
	{
		GameObject returnValue = null;
		for(int i=0;i<SelectableLanguages.Length;++i)
		{
			if(SelectableLanguages[i] == language)
			{
				returnValue = languageButtons[i];
			}
		}
		return returnValue;
	}
	
	void SetShadowsForButton(GameObject button, bool shadowVisible, bool shadowPressedVisible)
	{
		// Visibility is passed to GameObjectHelper as 1 or 0.
		float shadowFloat = (shadowVisible ? 1 : 0);
		float shadowPressedFloat = (shadowPressedVisible ? 1 : 0);
		
		GameObjectHelper.SetVisibility(button.transform.FindChild("Shadow").gameObject, shadowFloat);
		GameObjectHelper.SetVisibility(button.transform.FindChild("ShadowPressed").gameObject, shadowPressedFloat);
	}
}
