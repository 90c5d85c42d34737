/*
 * Keeps one current daily quest picked from the base collection's quest list, and remembers the
 * editor ids of quests already shown so that a new draw prefers ones not yet seen. GetCurrentQuest
 * draws lazily through ChangeQuest and GetNextRandomQuest. GetNextRandomQuest filters activatable
 * quests with GetAvailableQuests and wraps the pick with WrapQuestData, so the pick carries this
 * collection's points and currency. The current quest and the seen-id list are the shared state.
 * ToByteArrayOptimized and newFromByteArrayOptimized write and read them in the same order, while
 * Type, Points and the currency fields are not part of the byte format.
 */
using System;
using System.Collections.Generic;
using Sfs2X.Util;
using UnityEngine;

public class DailyQuestCollection : QuestCollection
{
    /// <summary>
    /// Type, Points, CurrencyType and CurrencyValue are copied onto each quest when it is wrapped;
    /// changing them later does not alter a quest already wrapped.
    /// </summary>
    public DailyQuestType Type;
    public int Points;
    public PurchaseCurrency CurrencyType;
    public int CurrencyValue;

    /// <summary>
    /// Null until the first draw or an explicit set; GetCurrentQuest fills it on demand.
    /// </summary>
    private DailyQuestData currentQuest = null;
    /// <summary>
    /// Editor ids of quests already shown in the current rotation; GetNextRandomQuest clears it
    /// when at most one unseen quest is left.
    /// </summary>
    private List<int> questsSeenEditorIds = new List<int>();

    //--------------------------------------------------------------------------
    public DailyQuestData GetCurrentQuest()
    {
        // Reading the quest can change state: even this getter may pick a random quest, and it
        // stays null if nothing can be drawn.
        if (currentQuest == null)
        {
            ChangeQuest();
        }
        return currentQuest;
    }


    //--------------------------------------------------------------------------
    public void ChangeQuest()
    {
        // The current quest is passed in so it comes back unchanged when no candidate can be
        // drawn.
        currentQuest = GetNextRandomQuest(currentQuest);
    }


    //--------------------------------------------------------------------------
    public void SetCurrentDailyQuest(DailyQuestData dailyQuestData)
    {
        if (dailyQuestData == null || dailyQuestData.GetQuestData() == null)
        {
            currentQuest = null;
        }
        else
        {
            // Re-wrapped rather than stored as given, so the quest takes this collection's reward
            // type, points and currency instead of those on the passed object.
            currentQuest = WrapQuestData(dailyQuestData.GetQuestData());
        }
    }

    //--------------------------------------------------------------------------
    public void SetSeenEditorIds(List<int> seenEditorIds)
    {
        if (seenEditorIds != null)
        {
            // Keeps the caller's list object itself, so later changes through either reference
            // affect both.
            questsSeenEditorIds = seenEditorIds;
        }
        else
        {
            // Null empties the existing list in place instead of replacing it.
            questsSeenEditorIds.Clear();
        }
    }

    //--------------------------------------------------------------------------
    public List<int> GetSeenEditorIds()
    {
        // Returns the live list, not a copy.
        return questsSeenEditorIds;
    }


    //--------------------------------------------------------------------------
    public override List<QuestData> GetQuestsToComplete()
    {
        List<QuestData> result = new List<QuestData>();
        // Goes through GetCurrentQuest, so asking for the quests to complete may draw one first;
        // the result holds at most one quest.
        if (GetCurrentQuest()!=null)
        {
            result.Add(GetCurrentQuest().GetQuestData());
        }
        
        return result;
    }



    //==========================================================================
    //
    // BASIC SERIALIZATION
    //
    //==========================================================================

    //--------------------------------------------------------------------------
    public override ByteArray ToByteArrayOptimized()
    {
        // Layout: a short with the quest byte length, the quest bytes, then a short editor id, or
        // a single short 0 when there is no quest. After that comes one byte with the seen-id
        // count and one short per seen id. For example, no quest and seen {4, 9} writes 0, 2, 4, 9
        // in 2+1+2+2 = 7 bytes.
        ByteArray binCollection = new ByteArray();
        
        // SEND QUEST
        if (GetCurrentQuest() != null)
        {
            QuestData quest = GetCurrentQuest().GetQuestData();
            if (quest!=null)
            {
                ByteArray binQuest = quest.ToByteArrayOptimized();
                // These widths must match the reads in newFromByteArrayOptimized: a short length
                // here, a short id after the body, and a byte count for the seen ids.
                binCollection.WriteShort((short)binQuest.Length);
                binCollection.WriteBytes(binQuest.Bytes);
                // The editor id goes after the quest body, so the reader sets it back onto the
                // decoded QuestData separately.
                binCollection.WriteShort((short)quest.EditorId);
            }
        }
        else
        {
            // 0 IS AN INVALID QUEST ID ON DATABASE
            binCollection.WriteShort((short)0);
        }

        // SEND SEEN QUESTS
        binCollection.WriteByte((byte)questsSeenEditorIds.Count);
        for (int n=0; n<questsSeenEditorIds.Count; ++n)
        {
            binCollection.WriteShort((short)questsSeenEditorIds[n]);
        }

        return binCollection;
    }


    //--------------------------------------------------------------------------
    public static DailyQuestCollection newFromByteArrayOptimized(ByteArray byteArray)
    {
        DailyQuestCollection quests = new DailyQuestCollection();

        // On any parse exception the error is logged and the partly filled collection is returned,
        // not null.
        try
        {

            // [1] READ CURRENT QUEST
            short questBytesCount = byteArray.ReadShort();
            // A length of 0, the marker written when there was no quest, skips both the quest body
            // and its id.
            if (questBytesCount>0)
            {
                byte[] questBytes = byteArray.ReadBytes(questBytesCount);
                QuestData questData = QuestData.newFromByteArrayOptimized(new ByteArray(questBytes));

                int questId = byteArray.ReadShort();
                questData.EditorId = questId;

                // Built directly instead of through WrapQuestData, so this quest keeps default
                // Type, Points and currency values.
                DailyQuestData dailyQuestData = new DailyQuestData(questData);
                quests.currentQuest = dailyQuestData;
            }

            // [2] READ SEEN QUESTS
            int questsCount = byteArray.ReadByte();
            List<int> editorIds = new List<int>();
            for (int n=0; n<questsCount; ++n)
            {
                editorIds.Add(byteArray.ReadShort());
            }

            // Assigned only after every id was read; a failure midway leaves the collection's
            // default empty list.
            quests.questsSeenEditorIds = editorIds;

        }
        catch (Exception e)
        {
            TDebug.LogError("DailyQuestCollection::newFromByteArrayOptimized. Exception while parsing data." + e.StackTrace);
        }

        return quests;
    }


    //==========================================================================
    // HELPER
    //==========================================================================

    //--------------------------------------------------------------------------
    public override string ToString()
    {
        string collStr = base.ToString();
        return String.Format(
            "[DailyQuestCollection] type:{0} points:{1} currency:{2} questsCount:{3} currentQuest:{4} coll:{5}",
            Type,
            Points,
            CurrencyValue,
            GetQuestsList().Count,
            (currentQuest==null)? "null" : currentQuest.ToString(),
            collStr
        );
    }


    //==========================================================================
    //
    // PRIVATE HELPER
    //
    //==========================================================================

    //--------------------------------------------------------------------------
    private DailyQuestData GetNextRandomQuest(DailyQuestData currentQuestData)
    {
        // Starts from the passed quest, which is returned when no candidate remains; that quest
        // may be null.
        DailyQuestData nextQuestData = currentQuestData;

        // With exactly one quest in the whole list, that quest is used without checking
        // CanBeActivated or the seen list.
        if (GetQuestsList().Count == 1)
        {            
            QuestData quest = GetQuestsList()[0].Clone();
            return WrapQuestData(quest);
        }

        // Available Quests
        List<QuestData> quests = GetAvailableQuests(false);        
        
        // A single activatable quest is always picked, even if it was seen, and the seen list is
        // left untouched.
        if (quests.Count==1)
        {            
            nextQuestData = WrapQuestData(quests[0].Clone());
            return nextQuestData;
        }


        // Available Unseen Quests
        List<QuestData> unseenAvailableQuests = GetAvailableQuests();
        
        // With at most one unseen quest left, the rotation restarts. Example: activatable A, B and
        // C, seen {A}, current C. Unseen {B, C} has two entries, so there is no reset; C is added
        // and B is picked. On the next call, with current B, unseen {B} triggers the clear, B is
        // re-added, and A or C is drawn.
        if (unseenAvailableQuests.Count <= 1)
        {            
            questsSeenEditorIds.Clear();               
        }
        

        // Reads the field rather than the parameter; marking the current quest as seen keeps it
        // from being drawn again straight away.
        if (currentQuest != null && !questsSeenEditorIds.Contains(currentQuest.GetQuestData().EditorId))
        {
            questsSeenEditorIds.Add(currentQuest.GetQuestData().EditorId);
        }


        unseenAvailableQuests = GetAvailableQuests();
        
        
        // Detect Top Priority Quests
        List<QuestData> topPriorityQuests = new List<QuestData>();
        foreach (QuestData questData in unseenAvailableQuests)
        {
            if (IsQuestDataTopPriority(questData))
            {
                topPriorityQuests.Add(questData);
            }
        }
        // Unseen quests of type EnterDailyTaskFirstTime, if there are any, replace the whole
        // candidate set.
        if (topPriorityQuests.Count > 0)
        {
            unseenAvailableQuests = topPriorityQuests;
        }

        
        // Select Next Random Quest
        if (unseenAvailableQuests.Count > 0)
        {
            // Unity's integer Range excludes the upper bound, so the index falls in 0..Count-1.
            int randomIndex = UnityEngine.Random.Range(0, unseenAvailableQuests.Count);
            QuestData quest = unseenAvailableQuests[randomIndex].Clone();
            DailyQuestData dailyQuest = WrapQuestData(quest);
            nextQuestData = dailyQuest;
        }

        return nextQuestData;
    }


    //--------------------------------------------------------------------------
    private List<QuestData> GetAvailableQuests(bool subtractSeenQuests = true)
    {
        List<QuestData> allQuests = GetQuestsList();
        List<QuestData> availableQuests = new List<QuestData>();
        
        foreach (QuestData questData in allQuests)
        {
            // Only quests whose CanBeActivated is true are candidates in either mode. With
            // subtractSeenQuests false, every such quest is kept; with true, those whose editor id
            // is in the seen list are dropped.
            if (questData.CanBeActivated())
            {                
                if (subtractSeenQuests && !questsSeenEditorIds.Contains(questData.EditorId))
                {                    
                    availableQuests.Add(questData);
                }
                else if (!subtractSeenQuests)
                {
                    availableQuests.Add(questData);
                }
            }
        }
        return availableQuests;
    }


    //--------------------------------------------------------------------------
    private bool IsQuestDataTopPriority(QuestData questData)
    {
        return (questData != null && questData.Type == QuestType.EnterDailyTaskFirstTime);
    }


    //--------------------------------------------------------------------------
    private DailyQuestData WrapQuestData(QuestData questData)
    {
        // Copies the collection's reward fields onto a new wrapper. Every path that sets a current
        // quest uses this, except deserialization.
        DailyQuestData dailyQuest =
        new DailyQuestData(questData) { Points = Points, Type = Type, CurrencyValue = CurrencyValue, CurrencyType = CurrencyType };
        return dailyQuest;
    }


    //--------------------------------------------------------------------------
    private List<QuestData> GetQuestsForDraw(List<int> excludeQuestIds)
    {
        List<QuestData> questsForDraw = new List<QuestData>();

        return questsForDraw;
    }


    //==========================================================================
    //
    // TESTS
    //
    //==========================================================================
    public static bool TestSerialization(int testsCount = 10)
    {
        bool testOk = true;

        for (int n = 0; n < testsCount; ++n)
        {
            // Each round compares only the current quest before and after a byte round trip; the
            // seen ids are not compared.
            DailyQuestCollection coll = DailyQuestInterface.GetRandomDailyQuestCollection(10, false);
            QuestData quest = coll.GetCurrentQuest().GetQuestData();

            // SERIALIZE TO BYTE ARRAY            
            byte[] collArray = coll.ToByteArrayOptimized().Bytes;
            
            // DESERIALIZE
            DailyQuestCollection resultColl = DailyQuestCollection.newFromByteArrayOptimized(new ByteArray(collArray));
            QuestData resultQuest = resultColl.GetCurrentQuest().GetQuestData();

            // TEST
            bool collsAreEqual = quest.Equals(resultQuest);
            if (!collsAreEqual)
            {
                TDebug.LogError(
                    "DailyQuestCollection::TestSerialization serialization.test#" + n + "\n" +
                    "quest:" + quest + "\n" +
                    "qFromBytes:" + resultQuest
                );
            }
       
            // One failing round makes the whole result false.
            testOk &= collsAreEqual;
        }

        // EMPTY QUESTS
        for (int n = 0; n < testsCount; ++n)
        {
            // This loop only runs the empty path (a short 0, then a zero count) through both
            // methods; its output is not checked and does not affect testOk.
            DailyQuestCollection quests = new DailyQuestCollection();

            // SERIALIZE TO BYTE ARRAY            
            byte[] questsArray = quests.ToByteArrayOptimized().Bytes;
            
            // DESERIALIZE
            DailyQuestCollection dQuests = DailyQuestCollection.newFromByteArrayOptimized(new ByteArray(questsArray));
        }


    

        return testOk;
    }


}
