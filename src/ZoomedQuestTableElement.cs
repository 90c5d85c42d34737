/*
 * Builds the card for the zoomed quest table's single cell. On Awake each element creates its own
 * details page, turns off the page's close and bottom buttons, and hides it. DoInitialize then
 * fills and shows the page for the received quest, and DoClear hides it again, so the same page
 * object is reused.
 */
using System;
using UnityEngine;
using Hashtable = System.Collections.Hashtable;
using Object = System.Object;
using SpriteAlignment = NGUIExt.SpriteAlignmentExt;
using UIExt = NGUIExt.UIExt;
public class ZoomedQuestTableElementData : DynamicTableElementData
{
    public QuestData questData;
}

public class ZoomedQuestTableElement : DynamicTableElement
{
    public GameObject QuestDetailsPrefab;

    public QuestDetailsPage ZoomedQuest;

    public void Awake()
    {
        PrepareQuestDetails();
    }

    protected override void DoInitialize(DynamicTableElementData data)
    {
        var newData = data as ZoomedQuestTableElementData;
        // Data of any other type leaves the page as it was.
        if (newData != null)
        {
            var questData = newData.questData;

            ZoomedQuest.SetQuest(questData);
            ZoomedQuest.FitToResolution();
            ZoomedQuest.Show(null, true, 0.25f);
        }
    }

    protected override void DoClear()
    {
        ZoomedQuest.Hide(null, true, 0.25f);
    }

    private void PrepareQuestDetails()
    {
        var obj = UnityEngine.Object.Instantiate(QuestDetailsPrefab) as GameObject;
        ZoomedQuest = obj.GetComponent<QuestDetailsPage>();
        ZoomedQuest.gameObject.transform.parent = gameObject.transform;
        ZoomedQuest.SetBottomButtonsVisible(false);
        ZoomedQuest.SetCloseButtonVisibility(false);
        ZoomedQuest.Hide(null, true, 0.25f);
    }
}
