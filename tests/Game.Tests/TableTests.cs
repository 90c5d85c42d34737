using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>A menu holding a one-column table of ten text rows, one unit high, four of which are in view at a time.</summary>
public class TableTestMenu : MenuEventCallback
{
    public DynamicTable Table;

    public override void Initialize()
    {
        Table = new GameObject("Table").AddComponent<DynamicTable>();
        Table.transform.parent = transform;
        Table.transform.localPosition = new Vector3(-2f, 2f, 0f);
        Table.VisiblePartWidth = 4f;
        Table.VisiblePartHeight = 4f;
        Table.FitTouchboxToVisiblePart();

        AbstractPool<DynamicTableElement> pool = DynamicTableTextElement.CreatePool(transform);
        List<DynamicTableElementData> rows = new List<DynamicTableElementData>();
        for (int i = 0; i < 10; i++)
        {
            rows.Add(DynamicTableTextData.CreateOneTextData(pool, new Font(), "Row " + i, null));
        }
        Table.StartModify();
        Table.InitializeRegularGrid(1, rows.Count, 4f, 1f);
        DynamicTableHelper.SetCellDataInColumn(Table, 0, rows);
        Table.EndModify();
    }
}

public class TableTests : SceneTest
{
    private static DynamicTable OpenTable()
    {
        StartScene.Create();
        Engine.Frames(10);
        LeaveTutorialBook();
        MainMenuManager.Instance.CreateDynamicMenu("TableTestMenu");
        MainMenuManager.Instance.AddActiveMenu("TableTestMenu");
        return ((TableTestMenu)MainMenuManager.Instance.Menus["TableTestMenu"].EventCallback).Table;
    }

    /// <summary>Drags a finger over the menu camera from one world point to another, then lets the table settle.</summary>
    private static void Drag(Vector3 from, Vector3 to)
    {
        Camera camera = MainMenuManager.Instance.MenuCamera;
        Input.Drag(camera.WorldToScreenPoint(from), camera.WorldToScreenPoint(to), 8);
        while (Input.HasQueuedInput) Engine.Frame();
        Engine.Frames(30);
    }

    private static List<string> ShownTexts(DynamicTable table)
    {
        List<string> texts = new List<string>();
        foreach (DynamicTableElement element in table.GetCurrentlyCreatedElements())
            texts.Add(element.GetComponentInChildren<TextMeshWrapper>().Text);
        return texts;
    }

    [Fact]
    public void ATableShowsTheRowsInViewAndADragScrollsTheOthersIn()
    {
        DynamicTable table = OpenTable();
        Assert.Equal(new[] { "Row 0", "Row 1", "Row 2", "Row 3" }, ShownTexts(table));

        Drag(new Vector3(0f, -1f, 0f), new Vector3(0f, 1f, 0f));

        Assert.Empty(Engine.Exceptions);
        Assert.False(table.IsTargeting);
        // The content follows the finger up by at least the two units dragged; the rows in view then show.
        float scrolled = -table.Position.y;
        Assert.InRange(scrolled, 2f, 6f);
        int first = Mathf.FloorToInt(scrolled);
        List<string> expected = new List<string>();
        for (int row = first; row < 10 && row < scrolled + 4f; row++) expected.Add("Row " + row);
        Assert.Equal(expected, ShownTexts(table));
        Assert.Null(table.GetCellElement(0, 0));
    }

    [Fact]
    public void ADragPastTheEndStopsAtTheLastRowAndReusesThePooledElements()
    {
        DynamicTable table = OpenTable();

        Drag(new Vector3(0f, -1.9f, 0f), new Vector3(0f, 1.9f, 0f));
        Drag(new Vector3(0f, -1.9f, 0f), new Vector3(0f, 1.9f, 0f));

        Assert.Equal(table.MinPosition, table.Position);
        Assert.Equal(new Vector2(0f, -6f), table.Position);
        Assert.Equal(new[] { "Row 6", "Row 7", "Row 8", "Row 9" }, ShownTexts(table));
        // Rows that left the view gave their elements back for reuse: ten rows went by, five elements at most
        // were made (one more than the view holds while rows straddle its edges).
        Assert.InRange(table.transform.parent.GetComponentsInChildren<DynamicTableTextElement>(true).Length, 4, 5);
    }
}
