/*
 * Shows one quest as an enlarged details card in a one-cell table. SetContent clears the table and
 * sizes its visible area from the menu camera. It then builds a one-by-one grid and gives that
 * cell the quest along with a lazily created element pool. GetZoomedQuestDetails later reads back
 * the page the cell holds. Layout values come from getters that each pass
 * ConvertHelper.LerpBetween one number for the 3:4 aspect ratio and one for 9:16.
 */
using System;
using UnityEngine;
using Hashtable = System.Collections.Hashtable;
using Object = System.Object;
using SpriteAlignment = NGUIExt.SpriteAlignmentExt;
using UIExt = NGUIExt.UIExt;
public class ZoomedQuestTable : DynamicTable
{
    public Transform PoolObjectRoot;

    public GameObject ZoomedQuestElement;

    private AbstractPool<DynamicTableElement> pool;

    /// <summary>
    /// Each layout getter calls LerpBetween again on every read; none of them stores its value.
    /// </summary>
    private float rowHeight
    {
        get
        {
            return ConvertHelper.LerpBetween(
                       1.05f, 1.0f,
                       ConvertHelper.AspectRatio.ar3_4,
                       ConvertHelper.AspectRatio.ar9_16);
        }
    }

    private float columnWidth
    {
        get
        {
            return ConvertHelper.LerpBetween(
                       0.25f, 0.39f,
                       ConvertHelper.AspectRatio.ar3_4,
                       ConvertHelper.AspectRatio.ar9_16);
        }
    }

    private float tableElementPaddingVertical
    {
        get
        {
            return ConvertHelper.LerpBetween(
                       0.076f, 0.076f,
                       ConvertHelper.AspectRatio.ar3_4,
                       ConvertHelper.AspectRatio.ar9_16);
        }
    }

    private float tableElementPaddingHorizontal
    {
        get
        {
            return ConvertHelper.LerpBetween(
                       0.35f, 0.405f,
                       ConvertHelper.AspectRatio.ar3_4,
                       ConvertHelper.AspectRatio.ar9_16);
        }
    }

    public float tableVisiblePartHeight
    {
        get
        {
            return ConvertHelper.LerpBetween(
                       0.737f, 0.70f,
                       ConvertHelper.AspectRatio.ar3_4,
                       ConvertHelper.AspectRatio.ar9_16);
        }
    }

    private float tableVisiblePartWidth
    {
        get
        {
            return ConvertHelper.LerpBetween(
                       0.84f, 0.80f,
                       ConvertHelper.AspectRatio.ar3_4,
                       ConvertHelper.AspectRatio.ar9_16);
        }
    }

    private float topPaddingFactor
    {
        get
        {
            return ConvertHelper.LerpBetween(
                       2.43f, 1.95f,
                       ConvertHelper.AspectRatio.ar3_4,
                       ConvertHelper.AspectRatio.ar9_16);
        }
    }

    private float bottomPaddingFactor
    {
        get
        {
            return ConvertHelper.LerpBetween(
                       1.395f, 3.5f,
                       ConvertHelper.AspectRatio.ar3_4,
                       ConvertHelper.AspectRatio.ar9_16);
        }
    }

    public void SetContent(QuestData questData)
    {
        // Clearing first means SetContent can be called again for another quest without the old
        // cell's element staying in place.
        Clear();

        StartModify();
        {
            // The visible area is a fraction of the menu camera's size, for example 0.84 of its
            // width and 0.737 of its height at the 3:4 end.
            VisiblePartWidth = tableVisiblePartWidth * PositionHelper.GetSize(MenuCamera).x;
            VisiblePartHeight = tableVisiblePartHeight * PositionHelper.GetSize(MenuCamera).y;
            FitTouchboxToVisiblePart();

            // One column spans the whole visible width and one row has height 2.5, with zero
            // padding on both axes.
            SetRegularGridWithPadding(1, 1,
                                      VisiblePartWidth,
                                      2.5f,
                                      0, 0);

            // The pool is created on the first call only. Later calls reuse it, so every
            // SetContent shares one pool of ZoomedQuestElement instances under PoolObjectRoot.
            pool = pool ?? new PrefabComponentPool<DynamicTableElement>(ZoomedQuestElement, PoolObjectRoot);

            var data = new ZoomedQuestTableElementData();
            data.questData = questData;
            data.Pool = pool;

            // Cell (0, 0) is the grid's only cell, and its data carries both the quest and the
            // pool its element is taken from.
            SetCellData(0, 0, data);

            var topPadding = GetRowData(0);
            topPadding.TopPadding = tableElementPaddingVertical * topPaddingFactor;
            SetRowData(0, topPadding);

            var bottomPadding = GetRowData(0);
            bottomPadding.BottomPadding = tableElementPaddingVertical * bottomPaddingFactor;
            SetRowData(0, bottomPadding);
        }
        EndModify();
    }

    public QuestDetailsPage GetZoomedQuestDetails()
    {
        // Yields null when the cell is empty or holds an element of another type, because the as
        // cast then gives null.
        var zoomedQuest = GetCellElement(0, 0) as ZoomedQuestTableElement;

        if (zoomedQuest != null)
        {
            return zoomedQuest.ZoomedQuest;
        }
        return null;
    }

    /// <summary>
    /// SetDimension runs first, so the loops that follow read the new RowsCount and ColumnsCount.
    /// Each row and column record is read, changed and written back.
    /// </summary>
    private void SetRegularGridWithPadding(int columsCount, int rowsCount,
                                           float columnWidth, float rowHeight,
                                           float horizontalPadding, float verticalPadding)
    {
        SetDimension(columsCount, rowsCount);

        for (int rowIndex = 0; rowIndex < RowsCount; rowIndex++)
        {
            var rowData = GetRowData(rowIndex);
            rowData.Height = rowHeight;
            rowData.TopPadding = rowData.BottomPadding = verticalPadding;
            SetRowData(rowIndex, rowData);
        }

        for (int columnIndex = 0; columnIndex < ColumnsCount; columnIndex++)
        {
            var columnData = GetColumnData(columnIndex);
            columnData.Width = columnWidth;
            columnData.LeftPadding = columnData.RightPadding = horizontalPadding;
            SetColumnData(columnIndex, columnData);
        }
    }

    public static bool CanQuestBeAddedToTable(QuestData quest)
    {
        // A non-secret quest always passes. A secret quest passes only once IsCompleted() is true,
        // so an unfinished secret quest is kept out.
        return quest.Group != QuestGroup.Secret || (quest.Group == QuestGroup.Secret && quest.IsCompleted());
    }

    public static QuestData CreateTestQuest()
    {
        // Unity's integer Random.Range excludes its upper bound, so with 5 award keys this gives 1
        // to 4.
        var awardsCount = UnityEngine.Random.Range(1, AwardsInterface.GetAllAwards().Keys.Count);

        var data = new QuestData(QuestType.ArenaDiscovered, awardsCount);
        {
            // Name text ids fall in 1..9 and description ids in 11..19.
            data.TextIdQuestName = UnityEngine.Random.Range(1, 10);
            data.TextIdQuestDescription = UnityEngine.Random.Range(11, 20);
            data.MaxProgress = UnityEngine.Random.Range(10, 100);
            // MaxProgress is 10..99 and CurrentProgress is drawn below it, so a test quest never
            // reaches full progress.
            data.CurrentProgress = UnityEngine.Random.Range(0, data.MaxProgress);
        }

        return data;
    }
}
