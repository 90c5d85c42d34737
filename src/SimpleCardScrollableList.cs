/*
 * Fills a one-row DynamicTable with one SimpleCardElement cell per card, draws the element objects
 * from a pool parented to this transform, and keeps an array of the cards for the zoom view. A tap
 * on a card's button cancels any swipe and touch and dims the screen. Two frames later it opens
 * ZoomMenu at that card's index, unless the table is still moving to a target. When anchoring is
 * on, ConstraintPosition snaps each scroll target to the nearest cell, and
 * UpdatePositionConstraints shifts the scroll limits by the same anchor offset.
 */
using UnityEngine;
using System.Collections.Generic;

public class SimpleCardScrollableList : DynamicTable
{
    private AbstractPool<DynamicTableElement> pool;

    private float cardWidth = 1.0f;
    private float distanceBetweenCards = 0.2f;
    private float sliderPosition = -1.0f;
    private float sliderSize = 0.02f;

    private bool anchorEnabled = false;
    private float anchorPosition = 0.0f;
    private string zoomTitle = string.Empty;

    private CardData[] allCards;

    public tk2dSprite Slider;
    public tk2dSprite ShadowPrefab;

    public float CardWidth
    {
        get { return cardWidth; }
        set { cardWidth = value; }
    }

    public float DistanceBetweenCards
    {
        get { return distanceBetweenCards; }
        set { distanceBetweenCards = value; }
    }

    public float SliderPosition
    {
        get { return sliderPosition; }
        set { sliderPosition = value; }
    }

    public float SliderSize
    {
        get { return sliderSize; }
        set { sliderSize = value; }
    }

    public bool AnchorEnabled
    {
        get { return anchorEnabled; }
        set
        {
            anchorEnabled = value;
            // The scroll limits are recomputed as soon as the flag changes, so they always match
            // the current anchor settings.
            UpdatePositionConstraints();
        }
    }

    public float AnchorPosition
    {
        get { return anchorPosition; }
        set
        {
            anchorPosition = value;
            UpdatePositionConstraints();
        }
    }

    public string ZoomTitle
    {
        get { return zoomTitle; }
        set { zoomTitle = value; }
    }

    public void Awake()
    {
        // The pool is built here because SetContent hands it to every cell's logic data.
        this.pool = new GameObjectWithScriptPool<DynamicTableElement, SimpleCardElement>(this.transform);
        this.SetTargetPositionConstraint(ConstraintPosition);
    }

    public override void OnMenuEvent(MenuElement element, MenuEvent evt)
    {
        // Only special value 2 from a ProcedurallyAnimatedButton opens the zoom view; every other
        // event is ignored.
        if (element is ProcedurallyAnimatedButton && evt.Type == MenuEventType.Special && evt.SpecialValue == 2)
        {
            SimpleCardElement cardElement = GameObjectHelper.GetComponentInAncestor<SimpleCardElement>(element.gameObject);
            if (cardElement != null)
            {
                CancelSwipe();
                CancelTouch(); 

                Loading.Instance.Show(this, LoadingMode.Dim);
                // The zoom waits two frames after the dim overlay appears. The overlay is hidden
                // whether or not the zoom then opens.
                Scheduler.Instance.AddTaskAtFrame(2, () =>
                {
                    Loading.Instance.Hide(this);
                    // If the table is still scrolling toward a target when the task runs, the zoom
                    // is skipped.
                    if (!this.IsTargeting)
                    {
                        SimpleCardElement.LogicData logic = (cardElement.Data as SimpleCardElement.LogicData);
                        CardData cardToZoom = logic.Card;
                        // The card is matched by equality against the array stored by the last
                        // SetContent, and FindIndex gives -1 when there is no match.
                        int cardPosition = System.Array.FindIndex(allCards, c => c == cardToZoom);
                        cardToZoom = null;

                        ZoomMenu.Instance.StartZoom(ZoomTitle, allCards, cardPosition, CardSpecialAction.None);
                    }
                });
            }
        }
    }

    public void SetContent(List<CardData> cards)
    {
        this.StartModify();
        // The grid has one column per card, and each column is CardWidth plus DistanceBetweenCards
        // wide; the defaults give 1.2 per card.
        this.InitializeRegularGrid(cards.Count, 1, CardWidth + DistanceBetweenCards, VisiblePartHeight);
        for (int i = 0; i < cards.Count; i++)
        {
            SimpleCardElement.LogicData logic = new SimpleCardElement.LogicData();
            logic.Card = cards[i];
            logic.Width = CardWidth;
            logic.Pool = this.pool;
            logic.ShadowPrefab = ShadowPrefab;
            this.SetCellData(i, 0, logic);
        }
        this.EndModify();

        if( Slider != null )
        {
            // The scroll bar is placed only after EndModify, once the grid has been rebuilt.
            SetScrollBarX(Slider.gameObject, 0.02f, 0.98f, sliderPosition, SliderSize);
        }
        // ToArray copies the list, so later changes to the caller's list don't change what the
        // zoom view browses.
        allCards = cards.ToArray();
    }

    private Vector2 ConstraintPosition(DynamicTable table, Vector2 position)
    {
        if (!anchorEnabled)
        {
            return position;
        }
        int CellX, CellY;
        bool Out;
        // With anchorPosition 0.5 and position.x 2.0, the cell nearest Root plus 2.5 in x is
        // found, and that cell's position minus 0.5 is returned with y unchanged.
        table.GetNearestCell(table.Root.position + new Vector3(position.x + anchorPosition, 0, 0), out CellX, out CellY, out Out);
        Vector3 target = table.GetCellPosition(CellX, 0) - new Vector2(anchorPosition, 0);
        target.y = position.y;
        return target;
    }

    private void UpdatePositionConstraints()
    {
        if (anchorEnabled)
        {
            MinPositionCorrect = new Vector2(-anchorPosition, 0);
            // With anchor 0.5 and VisiblePartWidth 4, the minimum becomes -0.5 and the maximum
            // 3.5.
            MaxPositionCorrect = new Vector2(VisiblePartWidth - anchorPosition, 0);
        }
        else
        {
            MinPositionCorrect = Vector2.zero;
            MaxPositionCorrect = Vector2.zero;
        }
    }
}
