/*
 * Builds a tavern submenu tab that describes the current tournament event in one scrolling column.
 * The column holds the title and separator lines, then, when the event uses bonuses, a bonus
 * heading, the base value, a two-label header and the bonus rows, and finally the description
 * text. The bonus rows come from the TourmentEventBonusList menu's CreateTableData, so Awake
 * creates that menu hidden and OnDestroy removes it. FitToResolution sizes the table to the space
 * between the parent's papers and stores the item size in the grandparent's Parameters, where
 * GetDescriptionData reads it back.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TourmentEventDescriptionTab : TavernSubmenuTab
{
    public DynamicTable Table;

    public Font MetaSerif, MetaSerifLight;

    public tk2dSprite LineObject;

    /// <summary>
    /// Created on first use in GetDescriptionData and reused on every rebuild.
    /// </summary>
    AbstractPool<DynamicTableElement> textPool, spritePool, bonusElementPool;

    public override string GetName()
    {
        return LanguageManager.Instance.Text[Sheet.Interface, 687];
    }

    /// <summary>
    /// Hides the base property with a cast; every member that reads TopPaper, BottomPaper or the
    /// grandparent's Parameters needs the parent to be a TemporaryEventMenu.
    /// </summary>
    TemporaryEventMenu ParentMenu
    {
        get
        {
            return base.ParentMenu as TemporaryEventMenu;
        }
    }

    Vector3 DescriptionTablePosition
    {
        get
        {
            // ConvertHelper.LerpBetween chooses between the two positions according to where the
            // screen aspect falls between 3:4 and 9:16; only the y value differs.
            return ConvertHelper.LerpBetween(new Vector3(-1.2f, 1.067f, -0.05f), new Vector3(-1.2f, 1.07f, -0.05f), ConvertHelper.AspectRatio.ar3_4, ConvertHelper.AspectRatio.ar9_16);
        }
    }

    float tableVisiblePartWidth
    {
        get
        {
            return ConvertHelper.LerpBetween(0.83f, 0.73f, ConvertHelper.AspectRatio.ar3_4, ConvertHelper.AspectRatio.ar9_16);
        }
    }

    public void Awake()
    {
        // The bonus list menu is created so that its CreateTableData can be called, then
        // deactivated so it is not shown with the tab.
        MainMenuManager.Instance.CreateDynamicMenu("TourmentEventBonusList");
        MainMenuManager.Instance.Menus["TourmentEventBonusList"].gameObject.SetActive(false);
    }

    public void OnDestroy()
    {
        // Removes the menu that Awake created; it expects that menu to still be registered under
        // this name.
        MainMenuManager.Instance.RemoveMenu(MainMenuManager.Instance.Menus["TourmentEventBonusList"]);
    }

    public override void FitToResolution()
    {
        // The available height is the gap from the top paper's bottom edge down to the bottom
        // paper's top edge.
        float containerHeight = PositionHelper.GetPosition(ParentMenu.TopPaper.gameObject, PositionHelper.Bottom).y - PositionHelper.GetPosition(ParentMenu.BottomPaper.gameObject, PositionHelper.Top).y;
        Table.VisiblePartHeight = containerHeight;
        Table.transform.localPosition = DescriptionTablePosition;
        // After the local position sets x and z, y is replaced in world space so that the table
        // starts at the top paper's bottom edge.
        float newposY = PositionHelper.GetPosition(ParentMenu.TopPaper.gameObject, PositionHelper.Bottom).y;
        Table.transform.position = Table.transform.position.getWithY(newposY);

        Table.VisiblePartWidth = tableVisiblePartWidth * PositionHelper.GetSize(MainMenuManager.Instance.MenuCamera).x;
        Table.FitTouchboxToVisiblePart();

        // The table is centred horizontally on the top paper; only the X axis is adjusted, so the
        // vertical placement above is kept.
        PositionHelper.AdjustElement(Table.gameObject, PositionHelper.Center, PositionHelper.GetSizeFromTouchbox, PositionHelper.GetCenterFromTouchbox, ParentMenu.TopPaper.gameObject, PositionHelper.Center, PositionHelper.GetUnitSize, PositionHelper.GetCenterFromBounds, PositionHelper.Move, Axis.X);

        // Item size is based on the table's touchbox width here, not on a background; height
        // follows from the aspect parameter.
        float elementWidth = ParentMenu.ParentMenu.Parameters.GetFloat("tourment_bonus_item_percent_size") * PositionHelper.GetSizeFromTouchbox(Table.gameObject).x;
        float elementHeight = elementWidth / ParentMenu.ParentMenu.Parameters.GetFloat("tourment_bonus_item_aspect");
        ParentMenu.ParentMenu.Parameters.Data[0]._float.Set("tourment_bonus_item_width", elementWidth);
        ParentMenu.ParentMenu.Parameters.Data[0]._float.Set("tourment_bonus_item_height", elementHeight);
    }

    public override void OnLoad()
    {
        // Content is built only after the SmartFox scheduler synchronises, not immediately on
        // load.
        SmartfoxScheduler.Instance.OnSynchronize(delegate ()
        {
            SetTableContent();
        });
    }

    /// <summary>
    /// Rebuilds every row so the localized strings and their measured heights match the new
    /// language.
    /// </summary>
    public override void AfterTranslation()
    {
        SetTableContent();
    }

    public void Start()
    {
    }

    public void Update()
    {
    }

    void SetTableContent()
    {
        List<DynamicTableElementData> descriptionData;
        List<float> height;

        // The data and height lists are parallel, so entry i of height is the height of row i.
        GetDescriptionData(out descriptionData, out height, EventHelper.GetEventToShow());

        Table.StartModify();
        Table.SetDimension(1, descriptionData.Count);
        Table.GetColumnData(0).Width = Table.VisiblePartWidth;
        for (int i = 0; i < descriptionData.Count; i++)
        {
            Table.GetRowData(i).Height = height[i];
            Table.SetCellData(0, i, descriptionData[i]);
        }
        Table.EndModify();
    }

    void GetDescriptionData(out List<DynamicTableElementData> data, out List<float> height, TourmentEventData eventData)
    {
        data = new List<DynamicTableElementData>();
        height = new List<float>();

        textPool = textPool ?? DynamicTableTextElement.CreatePool(transform);
        spritePool = spritePool ?? tk2dDynamicTableElement.GetPool(transform);

        CreateTextElement(ref data, ref height, LanguageManager.Instance.Text[Sheet.Events, eventData.TitleTextID], 4, 1.5f);
        CreateLine(ref data, ref height, 0.7f);
        // The bonus section is added when the event uses bonuses for either ranking or
        // participation.
        if (eventData.UseBonusForRanking || eventData.UseBonusForParticipation)
        {
            CreateTextElement(ref data, ref height, LanguageManager.Instance.Text[Sheet.Events, 26], 3, 1.3f);
            CreateLine(ref data, ref height, 0.8f);
            CreateTextElement(ref data, ref height, LanguageManager.Instance.Text[Sheet.Events, 27].Replace("[X]", eventData.BaseValue.ToString()), 4, 1.8f);
            CreateLine(ref data, ref height, 0.8f);
            CreateTableHeader(ref data, ref height);
            List<TourmentEventBonus> bonusList = EventHelper.GetEventToShow().Bonus;
            // An empty dictionary is passed as the counter, so the rows carry no player bonus
            // counts.
            List<DynamicTableElementData> bonusData = (MainMenuManager.Instance.Menus["TourmentEventBonusList"].EventCallback as TourmentEventBonusList).CreateTableData(bonusList, new Dictionary<int, int>(), ref bonusElementPool, ref spritePool);

            // Bonus items get the stored item height and are switched to OnlyBonus. Lines get
            // height 0 and are narrowed to 0.84 of the width, which keeps the height list aligned
            // with the data.
            for (int i = 0; i < bonusData.Count; i++)
            {
                TourmentEvnetBonusItemData item = bonusData[i] as TourmentEvnetBonusItemData;
                if (item != null)
                {
                    item.OnlyBonus = true;
                    height.Add(ParentMenu.ParentMenu.Parameters.GetFloat("tourment_bonus_item_height"));
                }
                tk2dDynamicTableElementData line = bonusData[i] as tk2dDynamicTableElementData;
                if (line != null)
                {
                    line.SizeFactor = 0.84f;
                    height.Add(0);
                }
                data.Add(bonusData[i]);
            }
            CreateLine(ref data, ref height, 0.8f);
        }
        // The description is always the last row, whether or not the bonus section was added.
        CreateTextElement(ref data, ref height, LanguageManager.Instance.Text[Sheet.Events, eventData.DescriptionTextID], 2, 1);
    }

    private void CreateTextElement(ref List<DynamicTableElementData> data, ref List<float> height, string text, float charSize, float rowSizeFactor)
    {
        // Text wraps at the table's visible width, so FitToResolution must set that width before
        // content is built.
        DynamicTableTextData tableData = DynamicTableTextData.CreateOneTextData(textPool, MetaSerif, text, input =>
        {
            input.TextColor = TextMeshWrapper.GetColorFromTable(TextMeshWrapper.ColorTable.Brown);
            input.CharaterSize = charSize;
            input.MaxWidth = Table.VisiblePartWidth;
        });
        data.Add(tableData);
        // Row height is the measured text height times the factor; for example, text 0.4 high with
        // factor 1.5 gives a row of 0.6.
        height.Add(rowSizeFactor * DynamicTableHelper.CheckSize(tableData, PositionHelper.GetCompoundSize).y);
    }

    /// <summary>
    /// Width is a fraction of the row width, through SizeFactor; the line's row gets height 0, so
    /// it adds no vertical space.
    /// </summary>
    private void CreateLine(ref List<DynamicTableElementData> data, ref List<float> height, float width)
    {
        tk2dDynamicTableElementData line = new tk2dDynamicTableElementData();
        line.Pool = spritePool;
        line.Layer = "Menu";
        line.Atlas = LineObject.Collection;
        line.SpriteName = "ui_button_line";
        line.SizePolicy = tk2dDynamicTableElementData.SizeMode.FillWidth;
        line.PositionZ = -0.22f;
        line.SizeFactor = width;
        data.Add(line);
        height.Add(0);
    }

    private void CreateTableHeader(ref List<DynamicTableElementData> data, ref List<float> height)
    {
        DynamicTableTextData tableData = new DynamicTableTextData();
        List<DynamicTableTextData.TextItem> items = new List<DynamicTableTextData.TextItem>();
        // Two labels in one row, placed at 15% and 85% across the cell and at mid-height, under
        // the "normal" state.
        DynamicTableTextData.TextItem typeItem = new DynamicTableTextData.TextItem("type", MetaSerif, 1.5f, PositionHelper.Center, new Vector3(0.15f, 0.5f, 0f), TextMeshWrapper.GetColorFromTable(TextMeshWrapper.ColorTable.Brown), "Menu");
        DynamicTableTextData.TextItem bonusItem = new DynamicTableTextData.TextItem("bonus", MetaSerif, 1.5f, PositionHelper.Center, new Vector3(0.85f, 0.5f, 0f), TextMeshWrapper.GetColorFromTable(TextMeshWrapper.ColorTable.Brown), "Menu");
        items.Add(typeItem); items.Add(bonusItem);
        tableData.Items.Add("normal", items);
        tableData.State = "normal";
        tableData.Pool = textPool;
        tableData.Texts.Add("type", LanguageManager.Instance.Text[Sheet.Events, 28]);
        tableData.Texts.Add("bonus", LanguageManager.Instance.Text[Sheet.Events, 29]);
        data.Add(tableData);
        // The header row is 1.3 times the measured height of the two labels.
        height.Add(1.3f * DynamicTableHelper.CheckSize(tableData, PositionHelper.GetCompoundSize).y);
    }
}
