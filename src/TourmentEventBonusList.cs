/*
 * Shows an overlay menu that lists a tournament event's point bonuses in a scrolling one-column
 * table framed by lines, together with the event's base value and the player's total points. Show
 * creates the menu, hands it the bonus counter and activates it. FitToResolution lays out every
 * element and writes the bonus item width and height into Parameters. OnLoad fills the texts and
 * builds the table rows from those stored sizes. CreateTableData is public because the description
 * tab uses it to build the same bonus rows, and the menu closes on its close button or a back
 * event.
 */
using System.Collections.Generic;
using UnityEngine;

public class TourmentEventBonusList : MenuEventCallback
{
    public DynamicTable Table;
    public ContentBox Background;

    public Font MetaSerif, MetaSerifLight;

    public TextMeshWrapper TopText, DescriptionText, BaseValueText, TotalPointsText;

    public tk2dSprite TopLine, BaseTopLine, BaseBottomLine, TableTopLine, TableBottomLine;

    public TextMeshWrapper[] TableHeaders;

    public GameObject ItemPrefab, BottomDepthMask, TopDepthMask;

    public SimpleCloseButton Close;
    /// <summary>
    /// Pools for bonus item rows and separator-line sprites; CreateTableData creates them on its
    /// first call and they are reused on later loads.
    /// </summary>
    AbstractPool<DynamicTableElement> pool, spritePool;
    /// <summary>
    /// OnLoad overwrites this with EventHelper.GetEventToShow() before use, so the table and texts
    /// show that event rather than the one passed to Show.
    /// </summary>
    TourmentEventData eventToShow;
    /// <summary>
    /// Passed unchanged to every bonus item and to EventHelper.GetTourmentEventPoints for the total
    /// shown in TotalPointsText.
    /// </summary>
    Dictionary<int, int> bonusCounter;

    /// <summary>
    /// The menu must be created before its callback can be fetched and cast; both fields are
    /// assigned before AddActiveMenu makes the menu active.
    /// </summary>
    public static void Show(TourmentEventData eventData, Dictionary<int, int> bonusCounter)
    {
        MainMenuManager.Instance.CreateDynamicMenu("TourmentEventBonusList");
        TourmentEventBonusList menu = MainMenuManager.Instance.Menus["TourmentEventBonusList"].EventCallback as TourmentEventBonusList;
        menu.eventToShow = eventData;
        menu.bonusCounter = bonusCounter;
        MainMenuManager.Instance.AddActiveMenu("TourmentEventBonusList");
    }

    public void Awake()
    {
        // The background is built in code as an overlay with its stroke renderer hidden and placed
        // at this menu's origin; every later size and position in FitToResolution is measured
        // against it.
        Background = ContentBox.Create();
        Background.SetOverlay(true);
        Background.stroke.GetComponent<Renderer>().enabled = false;
        Background.transform.parent = transform;
        Background.transform.localPosition = Vector3.zero;
        TopDepthMask.GetComponent<Renderer>().material.renderQueue = BottomDepthMask.GetComponent<Renderer>().material.renderQueue = 3000;
        // The close button is created as a child of this menu and pushed to z -0.5.
        Close = SimpleCloseButton.Create(transform, false);
        Close.transform.localPosition = new Vector3(0, 0, -0.5f);
    }

    public override void FitToResolution(bool firstTime)
    {
        Background.Show();
        // Background size is a parameter fraction of the camera's visible size; for example,
        // background_width 0.8 on a camera 10 units wide gives a width of 8.
        Background.SetSize(Parameters.GetFloat("background_width") * PositionHelper.GetSize(MenuCamera).x, Parameters.GetFloat("background_height") * PositionHelper.GetSize(MenuCamera).y);
        PositionHelper.AdjustElement(Background.gameObject, PositionHelper.Center, MenuCamera, PositionHelper.Center, Axis.X, Axis.Y);

        TopText.ScreenCharacterSize = Parameters.GetFloat("top_text_char");
        PositionHelper.AdjustElement(TopText.gameObject, PositionHelper.Center, Background.gameObject, Parameters.GetVector3("top_text_pos"), Axis.X, Axis.Y);
        DescriptionText.ScreenCharacterSize = Parameters.GetFloat("desc_text_char");
        PositionHelper.AdjustElement(DescriptionText.gameObject, PositionHelper.Center, Background.gameObject, Parameters.GetVector3("desc_text_pos"), Axis.X, Axis.Y);

        // Each line keeps its aspect ratio while its width is set to a parameter fraction of the
        // background width, then is placed at a parameter offset inside the background.
        PositionHelper.AdjustSizePerserveAspect(TopLine.gameObject, PositionHelper.GetSizeFromBounds, Background.gameObject, PositionHelper.GetSizeFromBounds, Axis.X, Parameters.GetFloat("top_line_size"), PositionHelper.Resizetk2dSprite, Axis.X, Axis.Y);
        PositionHelper.AdjustElement(TopLine.gameObject, PositionHelper.Center, Background.gameObject, Parameters.GetVector3("top_line_pos"), Axis.X, Axis.Y);

        PositionHelper.AdjustSizePerserveAspect(BaseTopLine.gameObject, PositionHelper.GetSizeFromBounds, Background.gameObject, PositionHelper.GetSizeFromBounds, Axis.X, Parameters.GetFloat("base_line_size"), PositionHelper.Resizetk2dSprite, Axis.X, Axis.Y);
        PositionHelper.AdjustElement(BaseTopLine.gameObject, PositionHelper.Center, Background.gameObject, Parameters.GetVector3("base_top_line_pos"), Axis.X, Axis.Y);
        PositionHelper.AdjustSizePerserveAspect(BaseBottomLine.gameObject, PositionHelper.GetSizeFromBounds, Background.gameObject, PositionHelper.GetSizeFromBounds, Axis.X, Parameters.GetFloat("base_line_size"), PositionHelper.Resizetk2dSprite, Axis.X, Axis.Y);
        PositionHelper.AdjustElement(BaseBottomLine.gameObject, PositionHelper.Center, Background.gameObject, Parameters.GetVector3("base_bottom_line_pos"), Axis.X, Axis.Y);
        PositionHelper.AdjustSizePerserveAspect(TableTopLine.gameObject, PositionHelper.GetSizeFromBounds, Background.gameObject, PositionHelper.GetSizeFromBounds, Axis.X, Parameters.GetFloat("base_line_size"), PositionHelper.Resizetk2dSprite, Axis.X, Axis.Y);
        PositionHelper.AdjustElement(TableTopLine.gameObject, PositionHelper.Center, Background.gameObject, Parameters.GetVector3("table_top_line_pos"), Axis.X, Axis.Y);
        PositionHelper.AdjustSizePerserveAspect(TableBottomLine.gameObject, PositionHelper.GetSizeFromBounds, Background.gameObject, PositionHelper.GetSizeFromBounds, Axis.X, Parameters.GetFloat("base_line_size"), PositionHelper.Resizetk2dSprite, Axis.X, Axis.Y);
        PositionHelper.AdjustElement(TableBottomLine.gameObject, PositionHelper.Center, Background.gameObject, Parameters.GetVector3("table_bottom_line_pos"), Axis.X, Axis.Y);

        // Each header i reads its own x from "header_text_pos_x_" + i but shares one y and one
        // character size; OnLoad writes text to headers 0 to 3, so the array needs at least four
        // entries.
        for (int i = 0; i < TableHeaders.Length; i++)
        {
            TableHeaders[i].ScreenCharacterSize = Parameters.GetFloat("header_text_char");
            PositionHelper.AdjustElement(TableHeaders[i].gameObject, PositionHelper.Center, Background.gameObject, new Vector3(Parameters.GetFloat("header_text_pos_x_" + i), Parameters.GetFloat("header_text_pos_y"), 0), Axis.X, Axis.Y);
        }

        // Item width is a fraction of the background width and height follows from the aspect; for
        // example, 0.9 of a background 8 wide gives 7.2, and aspect 6 gives height 1.2.
        float elementWidth = Parameters.GetFloat("tourment_bonus_item_percent_size") * PositionHelper.GetSize(Background.gameObject).x;
        float elementHeight = elementWidth / Parameters.GetFloat("tourment_bonus_item_aspect");
        // Stored so that OnLoad can read the sizes back when it builds the grid; the description
        // tab writes the same keys into its own menu's parameters.
        Parameters.Data[0]._float.Set("tourment_bonus_item_width", elementWidth);
        Parameters.Data[0]._float.Set("tourment_bonus_item_height", elementHeight);
        // The visible part is one item wide and as tall as the vertical gap between the two table
        // lines, then centred on their midpoint, so rows scroll only between those lines.
        PositionHelper.AdjustSize(Table.gameObject, DynamicTable.GetSizeFromVisiblePart, Table.gameObject, o => new Vector3(elementWidth, TableTopLine.transform.position.y - TableBottomLine.transform.position.y), Vector3.one, DynamicTable.ResizeVisiblePart, Axis.X, Axis.Y);
        PositionHelper.AdjustElement(Table.gameObject, PositionHelper.Center, DynamicTable.GetSizeFromVisiblePart, DynamicTable.GetCenterFromVisiblePart, Background.gameObject, PositionHelper.Center, PositionHelper.GetUnitSize, o => Vector3.Lerp(TableTopLine.transform.position, TableBottomLine.transform.position, 0.5f), PositionHelper.Move, Axis.X, Axis.Y);
        Table.FitTouchboxToVisiblePart();

        // The top mask is 1.3 times the table's touchbox width and half the camera height. The
        // bottom mask copies its scale, and the masks sit with their inner edges on the top and
        // bottom table lines.
        PositionHelper.AdjustSize(TopDepthMask, PositionHelper.GetSizeFromBounds, Table.gameObject, PositionHelper.GetSizeFromTouchbox, new Vector3(1.3f, 1, 0), PositionHelper.Resize, Axis.X);
        PositionHelper.AdjustSize(TopDepthMask, MenuCamera, 0.5f * Vector3.one, Axis.Y);
        BottomDepthMask.transform.localScale = TopDepthMask.transform.localScale;
        PositionHelper.AdjustElement(TopDepthMask, PositionHelper.Bottom, TableTopLine.gameObject, PositionHelper.Center, Axis.X, Axis.Y);
        PositionHelper.AdjustElement(BottomDepthMask, PositionHelper.Top, TableBottomLine.gameObject, PositionHelper.Center, Axis.X, Axis.Y);
        Close.SetScale(0.63f * Vector3.one);
        // The close button is scaled to 0.63, and its compound bounds are then aligned to the
        // background's (1, 1) anchor point.
        PositionHelper.AdjustElement(Close.gameObject, new Vector3(0.63f, 0.63f, 0), PositionHelper.GetCompoundSize, PositionHelper.GetCompoundCenter, Background.gameObject, new Vector3(1, 1, 0), PositionHelper.GetSizeFromBounds, PositionHelper.GetCenterFromBounds, PositionHelper.Move, Axis.X, Axis.Y);
    }

    public override void OnLoad()
    {
        // The displayed event always comes from EventHelper, while bonusCounter still comes from
        // Show.
        eventToShow = EventHelper.GetEventToShow();
        PositionHelper.AdjustElement(gameObject, PositionHelper.Center, MenuCamera, PositionHelper.Center, Axis.X, Axis.Y);

        TopText.Text = LanguageManager.Instance.Text[Sheet.Events, 62];
        DescriptionText.Text = LanguageManager.Instance.Text[Sheet.Events, 50];

        // The "[X]" placeholder in the localized template is replaced by the number; the total is
        // computed from the event and the player's bonus counter.
        BaseValueText.Text = LanguageManager.Instance.Text[Sheet.Events, 27].Replace("[X]", eventToShow.BaseValue.ToString());
        TotalPointsText.Text = LanguageManager.Instance.Text[Sheet.Events, 55].Replace("[X]", EventHelper.GetTourmentEventPoints(eventToShow, bonusCounter).ToString());

        TableHeaders[0].Text = LanguageManager.Instance.Text[Sheet.Events, 51];
        TableHeaders[1].Text = LanguageManager.Instance.Text[Sheet.Events, 52];
        TableHeaders[2].Text = LanguageManager.Instance.Text[Sheet.Events, 53];
        TableHeaders[3].Text = LanguageManager.Instance.Text[Sheet.Events, 54];

        BaseValueText.ScreenCharacterSize = Parameters.GetFloat("base_value_text_char");
        PositionHelper.AdjustElement(BaseValueText.gameObject, PositionHelper.Right, Background.gameObject, Parameters.GetVector3("base_value_text_pos"), Axis.X, Axis.Y);

        TotalPointsText.ScreenCharacterSize = Parameters.GetFloat("total_points_text_char");
        PositionHelper.AdjustElement(TotalPointsText.gameObject, PositionHelper.Right, Background.gameObject, Parameters.GetVector3("total_points_text_pos"), Axis.X, Axis.Y);

        // Pools are passed by ref so that the ones created on the first load remain in the fields
        // for reuse.
        List<DynamicTableElementData> data = CreateTableData(eventToShow.Bonus, bonusCounter, ref pool, ref spritePool);

        Table.StartModify();
        // One column with one row per entry; each cell uses the item size that FitToResolution
        // stored.
        Table.InitializeRegularGrid(1, data.Count, Parameters.GetFloat("tourment_bonus_item_width"), Parameters.GetFloat("tourment_bonus_item_height"));
        DynamicTableHelper.SetCellDataInColumn(Table, 0, data);
        // Odd rows hold the separator lines from CreateTableData, and setting their height to 0
        // lets each line sit between items without taking up space. With 3 bonuses there are 5
        // rows, and rows 1 and 3 get height 0.
        for (int i = 1; i < Table.RowsCount; i += 2)
            Table.GetRowData(i).Height = 0;
        Table.EndModify();
    }

    public override void OnMenuEvent(MenuElement element, MenuEvent evt)
    {
        // Only a special event with value 2 from the close button closes the menu; all other
        // events are ignored.
        if (element == Close && evt.Type == MenuEventType.Special && evt.SpecialValue == 2)
            MainMenuManager.Instance.CloseMenu(name);
    }

    public override void OnUncaughtEvent(MenuEvent evt)
    {
        if (evt.Type == MenuEventType.Back)
        {
            // A back event that no element handled also closes the menu.
            MainMenuManager.Instance.CloseMenu(name);
        }
    }

    /// <summary>
    /// Builds 2n-1 entries for n bonuses, alternating bonus items and separator sprites. Existing
    /// pools are kept and missing ones are created, and they are handed back through ref.
    /// </summary>
    public List<DynamicTableElementData> CreateTableData(List<TourmentEventBonus> bonusList, Dictionary<int, int> bonusCounter, ref AbstractPool<DynamicTableElement> pool, ref AbstractPool<DynamicTableElement> spritePool)
    {
        pool = pool ?? new PrefabComponentPool<DynamicTableElement>(ItemPrefab, transform, null);
        spritePool = spritePool ?? tk2dDynamicTableElement.GetPool(transform);

        List<DynamicTableElementData> data = new List<DynamicTableElementData>();

        // c = 2n-1, so for 3 bonuses i runs 0 to 4: even i gives bonusList[i/2] (0, 1, 2) and odd
        // i gives a line. An empty list gives c = -1, and the method returns an empty list.
        for (int i = 0, c = 2 * bonusList.Count - 1; i < c; i++)
            if (i % 2 == 0)
            {
                TourmentEvnetBonusItemData item = new TourmentEvnetBonusItemData();
                item.Pool = pool;
                item.Data = bonusList[i / 2];
                item.PositionZ = -0.2f;
                item.BonusCounter = bonusCounter;
                data.Add(item);
            }
            else
            {
                tk2dDynamicTableElementData line = new tk2dDynamicTableElementData();
                line.Pool = spritePool;
                line.Layer = "Menu";
                // The line sprite comes from TopLine's collection, so TopLine must be assigned
                // even when another menu calls this method.
                line.Atlas = TopLine.Collection;
                line.SpriteName = "box_linia";
                line.SizePolicy = tk2dDynamicTableElementData.SizeMode.FillWidth;
                line.PositionZ = -0.22f;
                data.Add(line);
            }
        return data;
    }
}
