/*
 * Wraps one QuestData and exposes its progress, claim and completion state, plus reward fields
 * that DailyQuestCollection sets when it wraps a quest. GetQuestDescription looks up the localized
 * description in the Quests sheet through the I2 Localization LanguageManager, then has
 * QuestInterface fill it with this quest's values.
 */
using System;
using Sfs2X.Util;
using I2.Loc;

public class DailyQuestData
{
    /// <summary>
    /// Fixed at construction; every getter below reads through it.
    /// </summary>
    private readonly QuestData questData;

    /// <summary>
    /// The constructor does not set these four fields; they keep their defaults unless whoever
    /// creates the object assigns them.
    /// </summary>
    public DailyQuestType Type;
    public int Points;
    public int CurrencyValue;
    public PurchaseCurrency CurrencyType;

    //--------------------------------------------------------------------------
    public DailyQuestData(QuestData questData)
    {
        this.questData = questData;
    }

    //--------------------------------------------------------------------------
    public int GetCurrentProgress()
    {
        return questData.CurrentProgress;
    }


    //--------------------------------------------------------------------------
    public int GetMaxProgress()
    {
        return questData.MaxProgress;
    }


    //--------------------------------------------------------------------------
    public bool IsClaimed()
    {
        return questData.IsClaimed;
    }


    //--------------------------------------------------------------------------
    public bool IsCompleted()
    {
        return questData.IsCompleted();
    }


    //--------------------------------------------------------------------------
    public QuestData GetQuestData()
    {
        return questData;
    }

    //--------------------------------------------------------------------------
    public string GetQuestDescription()
    {
        return QuestInterface.FillQuestText(
                    questData,
                    LanguageManager.Instance.Text[Sheet.Quests, questData.TextIdQuestDescription]
               );
    }

    //--------------------------------------------------------------------------
    public override string ToString()
    {
        string questStr = questData.ToString();
        return String.Format("[DailyQuestData] questData:{0}", questStr);
    }

}
