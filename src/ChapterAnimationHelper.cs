/*
 * Animates a chapter marker from the current tab to the next in three position legs: out sideways
 * by offsetX, across to the next tab's height, then back in to defaultX. Meanwhile the outgoing
 * icon fades out and the incoming one fades in. The marker shows its Map child for tabs whose name
 * contains "map" and its Number child otherwise. The final leg is chained from the first list's
 * finish event, and that leg's own finish calls onFinish.
 */
using ST;
using UnityEngine;

public class ChapterAnimationHelper {
    public static void MarkerSwitchPage(GameObject marker, float defaultX, float offsetX, GameObject actualTab, GameObject nextTab, float animTime, ActionDelegate onFinish) {
        Vector3 pos1 = new Vector3(defaultX + offsetX, marker.transform.position.y, marker.transform.position.z);
        Vector3 pos2 = new Vector3(defaultX + offsetX, nextTab.transform.position.y, marker.transform.position.z);
        Vector3 pos3 = new Vector3(defaultX, nextTab.transform.position.y, marker.transform.position.z);
        // The legs take 45%, 10% and 45% of animTime. For example, with animTime 1 the first two
        // legs end at 0.55s, and the last leg runs from 0.65s to 1.1s because of the 0.1s
        // scheduler delay.
        ITransform startm = AcceleratedPositionTransform.CreateWithInitVelocityAndTime(pos1, 0.0f, animTime * 0.45f, false);
        ITransform one = new PositionTransform(pos2, animTime * 0.1f, false);
        ITransform two = AcceleratedPositionTransform.CreateWithInitVelocityAndTime(pos3, 2.0f, animTime * 0.45f, false);
        RecursiveVisibilityTransform fadeOut = new RecursiveVisibilityTransform(0.0f, animTime * 0.2f, true, false);
        RecursiveVisibilityTransform fadeIn = new RecursiveVisibilityTransform(0.0f, 1.0f, animTime * 0.2f, true, false);
        GameObject fadeOut1 = actualTab.name.Contains("map") ? marker.transform.FindChild("Map").gameObject : marker.transform.FindChild("Number").gameObject;
        GameObject fadeIn1 = nextTab.name.Contains("map") ? marker.transform.FindChild("Map").gameObject : marker.transform.FindChild("Number").gameObject;

        // Hides the child that does not match the current tab, so only one icon is visible before
        // the fades start.
        if (actualTab.name.Contains("map"))
        {
            GameObjectHelper.SetVisibility(marker.transform.FindChild("Number").gameObject, 0.0f);
        }
        else
        {
            GameObjectHelper.SetVisibility(marker.transform.FindChild("Map").gameObject, 0.0f);
            // The number is the part after the first underscore, so "chapter_03" shows "3". A name
            // with no underscore or no digits there makes this throw.
            marker.transform.FindChild("Number").GetComponent<TextMesh>().text = "" + int.Parse(actualTab.name.Split('_')[1]);
        }

        TransformManager.Instance.AddTransform(fadeOut1, fadeOut);
        TransformManager.Instance.AddTransform(marker, (int id, GameObject obj, ITransform transform, TransformEventType t) =>
        {
            if (t == TransformEventType.OnListFinished)
            {
                // The fade-in starts 0.3 × animTime after the marker reaches the next tab's
                // height.
                TransformManager.Instance.AddTransform(fadeIn1, new Wait(animTime * 0.3f), fadeIn);
                if (!nextTab.name.Contains("map"))
                {
                    marker.transform.FindChild("Number").GetComponent<TextMesh>().text = "" + int.Parse(nextTab.name.Split('_')[1]);
                }

                Scheduler.Instance.AddTask(0.1f, () =>
                {
                    TransformManager.Instance.AddTransform(marker, (int id1, GameObject obj1, ITransform transform1, TransformEventType t1) =>
                     {
                         if (t1 == TransformEventType.OnListFinished)
                         {
                             // onFinish is optional and is called only after the final leg
                             // finishes.
                             if (onFinish != null)
                             {
                                 onFinish();
                             }
                         }
                     }, two);
                });
            }
        }, startm, one);
    }
}
