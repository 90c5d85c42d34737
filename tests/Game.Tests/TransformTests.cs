/*
 * Checks the ST motion helpers on bare GameObjects. One test covers the chapter marker moving
 * between two tabs and changing its number. The others cover TransformManager's lists of steps:
 * how each step's easing function shapes the movement, the order of events, a handler that moves
 * the object between steps, and cancelling by owner inside a group. The timings rely on 15 frames
 * being half of a one-second step.
 */
using System.Collections.Generic;
using ST;
using UnityEngine;
using Xunit;

public class TransformTests : SceneTest
{
    /// <summary>
    /// Makes an empty object at height y. Besides the object, the marker helper receives only its
    /// name and position.
    /// </summary>
    private static GameObject Tab(string name, float y)
    {
        GameObject tab = new GameObject(name);
        tab.transform.position = new Vector3(0f, y, 0f);
        return tab;
    }

    [Fact]
    public void TheChapterMarkerTravelsOverFramesToTheNextTabAndShowsItsNumber()
    {
        // The marker needs children named Map and Number, and the number's TextMesh shows the
        // chapter.
        GameObject marker = new GameObject("Marker");
        marker.transform.position = new Vector3(1f, 2f, 0.5f);
        new GameObject("Map").transform.parent = marker.transform;
        GameObject number = new GameObject("Number");
        number.transform.parent = marker.transform;
        TextMesh text = number.AddComponent<TextMesh>();
        bool finished = false;

        // With tabs named chapter_03 and chapter_04 the marker shows 3 first and 4 at the end. It
        // ends at the second tab's height of −1 and keeps its own x and z.
        ChapterAnimationHelper.MarkerSwitchPage(marker, 1f, 0.6f, Tab("chapter_03", 2f), Tab("chapter_04", -1f), 1f, () => finished = true);
        Assert.Equal("3", text.text);

        Engine.Frames(5);
        Vector3 early = marker.transform.position;
        Assert.InRange(early.x, 1.001f, 1.599f); // on its way out sideways, not there yet
        Assert.Equal(2f, early.y, 4);
        Assert.False(finished);

        Engine.Frames(60);
        Assert.True(finished);
        Assert.Equal(new Vector3(1f, -1f, 0.5f), marker.transform.position);
        Assert.Equal("4", text.text);
        Assert.Equal(1f, text.color.a); // the number faded out and back in
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void TheUnitFunctionShapesTheWayAndTheNextStepStartsWhereTheEndEventLeftTheObject()
    {
        GameObject parent = new GameObject("Parent");
        parent.transform.position = new Vector3(100f, 0f, 0f);
        GameObject obj = new GameObject("Moved");
        obj.transform.parent = parent.transform;
        obj.transform.localPosition = Vector3.zero;
        // Both steps take one second. The first eases with t * t; the second is linear.
        var slow = new LinearPositionTransformParam(new Vector3(4f, 0f, 0f), 1f, true, t => t * t);
        var back = new LinearPositionTransformParam(Vector3.zero, 1f, true, t => t);
        var events = new List<TransformEventType>();
        // The handler gets every event and, at the end of the first step, moves the object to x =
        // 2.
        TransformManager.Instance.AddTransform(obj, (id, o, transform, type) =>
        {
            events.Add(type);
            if (type == TransformEventType.OnTransformEnd && transform == slow)
                obj.transform.localPosition = new Vector3(2f, 0f, 0f); // the end handler moves it on
        }, slow, back);

        Engine.Frames(15); // half the time: t * t has covered a quarter of the way
        Assert.Equal(1f, obj.transform.localPosition.x, 3);
        Engine.Frames(15);
        Engine.Frames(15); // the second step left from 2, where the end event put it, and is halfway
        Assert.Equal(1f, obj.transform.localPosition.x, 3);
        // Local x of 1 under a parent at x = 100 gives world x of 101.
        Assert.Equal(101f, obj.transform.position.x, 3);
        Engine.Frames(15);
        // The linear step goes from 2 to 0, passing 1 at the halfway point, and ends exactly at
        // zero.
        Assert.Equal(Vector3.zero, obj.transform.localPosition);
        Assert.Equal(new[] { TransformEventType.OnListBegin, TransformEventType.OnTransformBegin, TransformEventType.OnTransformEnd,
            TransformEventType.OnTransformBegin, TransformEventType.OnTransformEnd, TransformEventType.OnListFinished }, events);
    }

    [Fact]
    public void ACancelledListStopsWhereItIsReportsTheCancelAndHoldsItsGroupBack()
    {
        GameObject owner = new GameObject("Owner");
        GameObject obj = new GameObject("Moved");
        var events = new List<TransformEventType>();
        bool groupFinished = false;
        // The list is added between StartGroup and FinishGroup, so its end decides whether the
        // group callback runs.
        TransformManager.Instance.StartGroup();
        TransformManager.Instance.AddTransform(obj, (id, o, t, type) => events.Add(type), owner, new Wait(0.1f), new LinearPositionTransform(Vector3.one, 1f));
        TransformManager.Instance.FinishGroup(() => groupFinished = true);

        // Ten frames are a third of a second, which covers the 0.1 s wait and part of the
        // one-second move toward (1, 1, 1).
        Engine.Frames(10);
        Vector3 stopped = obj.transform.position;
        // Cancelling by owner stops the list where it is. Forty more frames must not move the
        // object, finish the list or run the group's callback.
        TransformManager.Instance.CancelTransformsFromOwner(owner);
        Engine.Frames(40);

        Assert.InRange(stopped.x, 0.01f, 0.99f);
        Assert.Equal(stopped, obj.transform.position);
        Assert.Equal(TransformEventType.OnTransformCancel, events[events.Count - 1]);
        Assert.DoesNotContain(TransformEventType.OnListFinished, events);
        Assert.False(groupFinished);
    }
}
