/*
 * Builds and drives a carousel of daily quest cards on a DynamicTable, one column per quest: Easy,
 * Normal and Hard, or Easy alone. Press duration is tracked so a short tap on a card scrolls it to
 * the centre, while button clicks claim a finished quest, open the quest's target screen or report
 * an unsuitable deck. The centred card is in the foreground and the rest in the background, and a
 * table listener pushes the centred card back on press and brings it forward on finish. The owning
 * tab passes its claim callback through SetOnClaimDelegate.
 */
using System;
using UnityEngine;

public class DailyTaskScroll : MonoBehaviour
{
    [SerializeField]
    private GameObject TaskScrollElementPrefab;
    /// <summary>
    /// Replaced on every CreateCarousel call and shared by all cells.
    /// </summary>
    private AbstractPool<DynamicTableElement> elementsPool;
    private bool isPressedNow;
    /// <summary>
    /// Grows each frame while a press is held and drops to 0 on any frame without one.
    /// </summary>
    private float pressTime;

    private DynamicTable Table;

    private ActionDelegate onClaim;

    public void Awake()
    {
        // All other methods assume the DynamicTable sits on this same GameObject.
        Table = GetComponent<DynamicTable>();
    }

    public void CreateCarousel(bool buttons = true, bool onlyEasy = false)
    {
        Table.Clear();
        Table.StartModify();
        // One row, with three columns or one when onlyEasy is set; each quest becomes one column.
        Table.SetDimension(onlyEasy ? 1 : 3, 1);

        DynamicTable.RowData rowData = Table.GetRowData(0);
        rowData.Height = 1.5f;
        rowData.TopPadding = rowData.BottomPadding = 0;
        Table.SetRowData(0, rowData);

        // A new pool is built for each carousel under the table's root.
        elementsPool = new PrefabComponentPool<DynamicTableElement>(TaskScrollElementPrefab, Table.Root);

        DailyQuestData[] dailyQuests;
        if (onlyEasy)
        {
            dailyQuests = new DailyQuestData[1] { DailyQuestInterface.GetCurrentDailyQuest(DailyQuestType.Easy)};
        }
        else
        {
            dailyQuests = new DailyQuestData[3] { DailyQuestInterface.GetCurrentDailyQuest(DailyQuestType.Easy),
                                                DailyQuestInterface.GetCurrentDailyQuest(DailyQuestType.Normal),
                                                DailyQuestInterface.GetCurrentDailyQuest(DailyQuestType.Hard) };
        }

        for (int i = 0; i < dailyQuests.Length; ++i)
        {
            DynamicTable.ColumnData columnData = Table.GetColumnData(i);
            columnData.Width = 0.8F;
            columnData.LeftPadding = columnData.RightPadding = 0;
            Table.SetColumnData(i, columnData);

            DailyQuestTableElementData data = new DailyQuestTableElementData();
            data.dailyQuestData = dailyQuests[i];
            data.HasButtons = buttons;
            data.Pool = elementsPool;

            Table.SetCellData(i, 0, data);
        }
        Table.EndModify();


        // The listener makes press and finish toggle the centred card between background and
        // foreground.
        Table.AddListener(new DailyQuestElementListener(onPressDelegate, onFinishDelegate));
    }

    public void Update()
    {
        if(isPressedNow)
        {
            pressTime += Time.deltaTime;
        }
        else
        {
            pressTime = 0;
        }
    }

    public void OnMenuEvent(MenuElement element, MenuEvent evt)
    {
        // Release clears the flag but pressTime keeps its value until the next Update, so the tap
        // check below still sees how long the press lasted.
        if (evt.Type == MenuEventType.Press && !isPressedNow)
        {
            isPressedNow = true;
        }
        else if (evt.Type == MenuEventType.Release && isPressedNow)
        {
            isPressedNow = false;
        }

        // A release under 0.15 s counts as a tap on the card.
        if (element.name.StartsWith("DailyTaskCarouselElement") && evt.Type == MenuEventType.Release && pressTime < 0.15f)
        {
            DailyQuestElement ele = element.gameObject.GetComponentInParent<DailyQuestElement>();
            if (ele != null)
            {
                int col;
                bool dis1;
                int dis2;
                // Finds the column holding the tapped element's data; the scroll is scheduled
                // through the scheduler rather than run inline.
                Table.FindCellData(d => d == ele.Data, out dis1, out col, out dis2);
                Scheduler.Instance.AddTaskAtFrame(0, () =>
                    {
                        TargetToQuest(col);
                    });
            }
            
        }
        if (element is RectangleButton && evt.Type == MenuEventType.Special && evt.SpecialValue == 2)
        {
            DailyQuestElement ele = element.transform.GetComponentInParent<DailyQuestElement>();
            if (ele != null)
            {
                DailyQuestTableElementData data = ele.Data as DailyQuestTableElementData;
                // A quest counts as finished when its progress equals its maximum.
                if (data.dailyQuestData.GetCurrentProgress() == data.dailyQuestData.GetMaxProgress())
                {
                    DailyQuestInterface.ClaimDailyQuest(data.dailyQuestData);
                    // Posts an event tagged with the quest difficulty and the current reward cycle
                    // id.
                    SwrveEventsDictionary.TAVERN_DAILY_QUESTS_TASK_CLAIMED.post(new Tuple<string, string>("difficulty", data.dailyQuestData.Type.ToString()), new Tuple<string, string>("cycle", DailyQuestInterface.GetCurrentRewardsCycle().Id.ToString()));
                    if (onClaim != null)
                    {
                        onClaim();
                    }
                }
                else if (QuestHelper.CanGoToQuestScreenWithCurrentDeck(data.dailyQuestData.GetQuestData()))
                {
                    QuestHelper.GoToQuestTargetScreen(data.dailyQuestData.GetQuestData());
                }
                else
                {
                    CardMenuHelper.InformAboutIncorrectDeck();
                }
            }
        }
    }

    /// <summary>
    /// Every other created element goes to the background before the scroll starts, and the target
    /// comes to the foreground.
    /// </summary>
    public void TargetToQuest(int index)
    {
        DailyQuestElement el = Table.GetCellElement(index, 0) as DailyQuestElement;
        foreach (DynamicTableElement ele in Table.GetCurrentlyCreatedElements())
        {
            if (ele != el)
            {
                (ele as DailyQuestElement).MakeInBackground();
            }
        }
        Table.TargetToPosition(Table.GetCellPosition(index, 0));
        el.MakeInForeground();
    }

    public void TargetToQuestImmediately(int index)
    {
        // Snaps the table's x onto the cell first, so the TargetToQuest call that follows has no
        // distance left to scroll.
        Table.Position = new Vector2(Table.GetCellPosition(index, 0).x, Table.Position.y);
        TargetToQuest(index);
    }

    public void SetOnClaimDelegate(ActionDelegate onClaim)
    {
        this.onClaim = onClaim;
    }

    public int GetCenterQuestIndex()
    {
        int i, j;
        bool d;
        // Finds the cell nearest the root offset by the table's x scroll and returns its column.
        Table.GetNearestCell(Table.Root.position + new Vector3(Table.Position.x, 0, 0), out i, out j, out d);
        return i;
    }

    private void onPressDelegate()
    {
        (Table.GetCellElement(GetCenterQuestIndex(), 0) as DailyQuestElement).MakeInBackground();
    }
    private void onFinishDelegate()
    {
        (Table.GetCellElement(GetCenterQuestIndex(), 0) as DailyQuestElement).MakeInForeground();
    }
}
