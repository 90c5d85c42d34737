/*
 * Turns quest JSON, already decoded into dictionaries and lists, into QuestCollection objects
 * keyed by QuestGroup, and registers them with QuestInterface for the current user. ParseQuests
 * walks the top-level group keys. ParseQuestCollectionJson builds one collection per group,
 * ordered by each quest's seq number. The static ParseQuestJson fills a single QuestData from its
 * fields and its params list. Each parameter entry passes through IsDictionaryContainingParameter
 * and then GetQuestParameter, and negative ids are handled as special settings rather than stored
 * as QuestParameter entries. Errors are logged through TDebug, and parsing carries on wherever the
 * catch blocks allow.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class QuestsParser
{
    public const string JsonKeyRewardId = "rewardId";
    public const string JsonKeyTypeId ="typeId";
    public const string JsonKeySeqNumber ="seq";
    public const string JsonKeyIsGeneric = "isGeneric";
    public const string JsonKeyTextNameId = "googleDocsTitleId";
    public const string JsonKeyTextLongDescriptionId ="googleDocsDescId";
    public const string JsonKeyTextDescriptionId ="shortDescId";
    public const string JsonKeyParams = "params";
    public const string JsonKeyParamId = "paramId";
    public const string JsonKeyDailyQuestParamId = "param";
    public const string JsonKeyValue = "value";
    public const string JsonKeyGroupId = "group";

    public const string JsonKeyEditorTaskId = "taskId";
    public const string JsonKeyEditorQuestId = "questId";
    public const string JsonKeyTaskDescriptionId = "descrTxt";

    /// <summary>
    /// Reserved negative parameter ids: -1 carries the target count that becomes MaxProgress, while
    /// -2, -3 and -4 set a generic quest's initial value, step and arithmetic mode.
    /// </summary>
    public const int NumericParamId = -1;
    public const int GenericParamInitValue = -2;
    public const int GenericParamStep = -3;
    public const int GenericParamArithmeticOp = -4;
    //--------------------------------------------------------------
    public QuestsParser() { }

    //--------------------------------------------------------------
    public Dictionary<QuestGroup, QuestCollection> ParseQuests(Dictionary<string, object> questsJsonData)
    {
        var questCollections = new Dictionary<QuestGroup, QuestCollection>();

        try
        {
            foreach (var groupElement in questsJsonData.Keys)
            {
                // Group keys are numeric strings cast to QuestGroup. A key that fails int.Parse
                // throws to the outer catch, which ends the loop, skips AddQuestsToQuestInterface
                // and returns only the groups parsed so far.
                var group = (QuestGroup)int.Parse(groupElement);

                // A failure inside one group, such as a non-list value or two keys like "1" and
                // "01" that parse to the same group, is logged here and only that group is
                // dropped.
                try
                {
                    var questCollection = ParseQuestCollectionJson((List<object>)questsJsonData[groupElement], group);
                    questCollections.Add(group, questCollection);
                }
                catch (Exception e) 
                {
                    TDebug.LogError("QuestsParser::ParseQuests " + e);
                }
            } // group ends

            // Registration runs once the loop finishes, so QuestInterface receives every
            // collection that parsed.
            AddQuestsToQuestInterface(questCollections);
        }
        catch(Exception e)
        {
            TDebug.LogError("QuestsParser::ParseQuests " + e);
        }

        return questCollections;
    }

    //--------------------------------------------------------------
    private void AddQuestsToQuestInterface(Dictionary<QuestGroup, QuestCollection> questCollectionsFromJson)
    {
        foreach (var group in questCollectionsFromJson.Keys)
        {
            var questCollection = questCollectionsFromJson[group];

            // if group is living in paths, we need to store the new paths with the current state.
            if (QuestInterface.IsQuestGroupStoredAsPath(group) && QuestInterface.GetQuestCollectionForQuestGroup(group) != null)
            {
                // For a path group that already holds a collection, the new path takes over the
                // current one's shuffle list before replacing it, so the user's current quests
                // carry over into the reloaded data. Both casts expect QuestPath instances.
                var currentPath = QuestInterface.GetQuestCollectionForQuestGroup(group) as QuestPath;
                var newPath = questCollection as QuestPath;
                newPath.SetCurrentQuests(currentPath.GetQuestShuffleList());
                QuestInterface.SetQuestCollection(newPath, group, UserInterface.CurrentUser);
            }
            else
            {
                // Non-path groups, and path groups with nothing stored yet, are replaced outright.
                QuestInterface.SetQuestCollection(questCollection, group, UserInterface.CurrentUser);
            }
            
        }
    }


    //--------------------------------------------------------------
    private QuestCollection ParseQuestCollectionJson(List<object> questCollectionJsonData, QuestGroup questGroup)
    {
        bool isPath = QuestInterface.IsQuestGroupStoredAsPath(questGroup);
        // Path groups get a QuestPath so that GenericQuestsIndex can be set below.
        QuestCollection questCollection = isPath ? new QuestPath() : new QuestCollection();

        // int.MaxValue means no generic quest has been seen yet.
        int minGenericSeqNumber = int.MaxValue;
        Dictionary<int, QuestData> questsByIndex = new Dictionary<int, QuestData>();
        List<int> seqNumberSorter = new List<int>();

        foreach (Dictionary<string, object> questJson in questCollectionJsonData)
        {
            int questSeqNumber = 0;
            bool isGeneric = false;
            // A quest without a seq key reports 0 here.
            QuestData questData = ParseQuestJson(questJson, out questSeqNumber, out isGeneric);

            if (isGeneric)
            {
                minGenericSeqNumber = Mathf.Min(questSeqNumber, minGenericSeqNumber);
            }

            // Seq numbers must be unique within a group. A repeat makes Add throw and ParseQuests
            // drops the whole group, so two quests that both lack seq collide at 0.
            questsByIndex.Add(questSeqNumber, questData);
            seqNumberSorter.Add(questSeqNumber);
        }

        // Example: quests arriving with seq 30, 10, 20 are added in the order 10, 20, 30, whatever
        // their JSON order.
        seqNumberSorter.Sort();

        // Sort the quests based on their seq number.
        for (int i = 0; i < seqNumberSorter.Count; i++)
        {
            questCollection.AddQuest(questsByIndex[seqNumberSorter[i]], false);
        }

        if (isPath && minGenericSeqNumber != int.MaxValue)
        {
            // The index is the position of the lowest generic seq in the sorted order. Example:
            // sorted seqs 10, 20, 30 with 20 and 30 generic give index 1.
            int genericQuestIndex = seqNumberSorter.IndexOf(minGenericSeqNumber);
            ((QuestPath)questCollection).GenericQuestsIndex = (short)genericQuestIndex;
        }

        return questCollection;
    }

    //--------------------------------------------------------------
    public static QuestData ParseQuestJson(Dictionary<string, object> questJson, out int questSeqNumber, out bool isGeneric)
    {
        // The outputs are set before the try, so an early failure leaves seq 0 and non-generic.
        // The returned QuestData is null if parsing fails before it is constructed, and may be
        // only partly filled if it fails afterwards.
        QuestData questData = null;
        questSeqNumber = 0;
        isGeneric = false;

        try
        {
            // rewardId defaults to 1 when absent, while typeId is required. Values are read
            // through ToString, so both numbers and numeric strings parse.
            int rewardId = questJson.ContainsKey(QuestsParser.JsonKeyRewardId) ? int.Parse(questJson[QuestsParser.JsonKeyRewardId].ToString()) : 1;
            var questType = (QuestType)int.Parse(questJson[QuestsParser.JsonKeyTypeId].ToString());

            if (questJson.ContainsKey(QuestsParser.JsonKeySeqNumber))
            {
                questSeqNumber = int.Parse(questJson[QuestsParser.JsonKeySeqNumber].ToString());
            }

            if (questJson.ContainsKey(QuestsParser.JsonKeyIsGeneric))
            {
                // Only the value 1 marks a quest as generic.
                isGeneric = int.Parse(questJson[QuestsParser.JsonKeyIsGeneric].ToString()) == 1;
            }

            questData = new QuestData(questType, rewardId);

            if (questJson.ContainsKey(QuestsParser.JsonKeyTextNameId))
            {
                int textNameId = int.Parse(questJson[QuestsParser.JsonKeyTextNameId].ToString());
                questData.TextIdQuestName = textNameId;
            }

            // The short description comes from shortDescId and falls back to descrTxt. The
            // googleDocs keys fill the name and the long description.
            if (questJson.ContainsKey(QuestsParser.JsonKeyTextDescriptionId))
            {
                int textLongDescrId = int.Parse(questJson[QuestsParser.JsonKeyTextDescriptionId].ToString());
                questData.TextIdQuestDescription = textLongDescrId;
            }
            else if (questJson.ContainsKey(QuestsParser.JsonKeyTaskDescriptionId))
            {
                int textLongDescrId = int.Parse(questJson[QuestsParser.JsonKeyTaskDescriptionId].ToString());
                questData.TextIdQuestDescription = textLongDescrId;
            }            

            if (questJson.ContainsKey(QuestsParser.JsonKeyTextLongDescriptionId))
            {
                int textDescrId = int.Parse(questJson[QuestsParser.JsonKeyTextLongDescriptionId].ToString());
                questData.TextIdQuestLongDescription = textDescrId;
            }

            // taskId takes precedence over questId for EditorId.
            if (questJson.ContainsKey(QuestsParser.JsonKeyEditorTaskId))
            {
                questData.EditorId = int.Parse(questJson[QuestsParser.JsonKeyEditorTaskId].ToString());
            }
            else if (questJson.ContainsKey(QuestsParser.JsonKeyEditorQuestId))
            {
                questData.EditorId = int.Parse(questJson[QuestsParser.JsonKeyEditorQuestId].ToString());
            }
                

            //-- Parsing Quest parameters --------------------------
            List<object> parametersJson = (List<object>)questJson[QuestsParser.JsonKeyParams];
            // The params key is required, and a missing key throws into the catch. The generic
            // init value and step collect across entries and are applied after the loop.
            int genericInitValue = 0;
            float genericStep = 0;

            foreach (Dictionary<string, object> oneParamJson in parametersJson)
            {
                int paramKey = 0;
                int paramValue = 0;

                // - Parameter --------
                bool isDictionaryInvalid = IsDictionaryContainingParameter(oneParamJson);

                // isDictionaryInvalid is true when the entry has a non-null id (paramId or param)
                // and a non-null value. The step entry skips int.Parse because it is read as a
                // float further down.
                if (isDictionaryInvalid)
                {
                    paramKey = GetQuestParameter(oneParamJson);
                    paramValue = (paramKey != QuestsParser.GenericParamStep) ? int.Parse(oneParamJson[QuestsParser.JsonKeyValue].ToString()) : 0;
                }

                // When the check fails, paramKey stays 0, matches none of the reserved ids and
                // falls to the final else, where it is only logged.
                if (paramKey == QuestsParser.NumericParamId)
                {
                    questData.MaxProgress = paramValue;
                    // A numeric target sets both MaxProgress and a first numeric parameter with
                    // step 1.
                    questData.ParametersNumeric[0] = new Tuple<int, float>(paramValue, 1f);
                }
                else if (paramKey == QuestsParser.GenericParamInitValue)
                {
                    genericInitValue = paramValue;
                }
                else if (paramKey == QuestsParser.GenericParamStep)
                {
                    float paramStep;
                    // If the step text does not parse as a float, the earlier step is kept
                    // (initially 0).
                    if (float.TryParse(oneParamJson[QuestsParser.JsonKeyValue].ToString(), out paramStep))
                    {
                        genericStep = paramStep;                        
                    }       
                }
                else if (paramKey == QuestsParser.GenericParamArithmeticOp)
                {
                    // An arithmetic-op value of 0 selects multiplication, and any other value
                    // clears the flag.
                    questData.UseMultiplicationIteration = (paramValue == 0);

                }
                else if (isDictionaryInvalid) 
                {
                    // Any other id is stored as a QuestParameter with its integer value.
                    QuestParameter parameter = (QuestParameter)paramKey;
                    questData.Parameters.Add(parameter, paramValue);
                }
                else 
                {
                    TDebug.LogError("QuestsParser::ParseQuestJson no key or value! param=" + paramKey +  " value=" + paramValue + 
                        " questID=" + (int)questData.Type + " " + questData.ToString());
                }
                
                
            } // oneParamJson ends

            if(isGeneric)
            {
                // For generic quests this replaces any tuple set by a numeric target. Example:
                // init 5 with step 1.5 gives (5, 1.5).
                questData.ParametersNumeric[0] = new Tuple<int, float>(genericInitValue, genericStep);
            }

        }
        catch (Exception e) 
        {
            if (questData != null)
            {
                TDebug.LogError("QuestsParser::ParseQuestJson questID=" + (int)questData.Type + " " + questData.ToString());
            }
            TDebug.LogError("QuestsParser::ParseQuestJson " + e);
        }
        
        return questData;
    }
  
    /// <summary>
    /// Discard if either the key or the value were not received.
    /// Some count blind/speed/shield quests don't have a key, only a value
    /// used to adjust the max progress dynamically.
    /// </summary>
    /// <param name="dict"> The attribute dict from the quest json </param>
    /// <returns> True if both key and value existed in the dictionary and were non-null </returns>
    private static bool IsDictionaryContainingParameter(Dictionary<string, object> dict)
    {
        bool hasParamId = dict.ContainsKey(JsonKeyParamId) && dict[JsonKeyParamId] != null;
        bool hasParam = dict.ContainsKey(JsonKeyDailyQuestParamId) && dict[JsonKeyDailyQuestParamId] != null;

        bool hasValue = dict.ContainsKey(QuestsParser.JsonKeyValue) && dict[QuestsParser.JsonKeyValue] != null;
        return (hasParamId || hasParam) && hasValue;
    }


    /// <summary>
    /// Gets the QuestParameter of a dictionary after it has been validated by IsDictionaryContainingParameter
    /// May return as a QuestParameter any of the special QuestsParser parameters such as arithmetic op or initial value.
    /// </summary>
    /// <param name="dict"> A valid dictionary </param>
    /// <returns> A QuestParameter of the question or an special parameter used by the QuestLogic. </returns>
    private static int GetQuestParameter (Dictionary<string, object> dict)
    {
        // paramId wins when it is non-null, and param is used otherwise. After the validation
        // check one of them is present, so the fallback 0 is not reached from ParseQuestJson.
        if (dict.ContainsKey(JsonKeyParamId) && dict[JsonKeyParamId] != null)
        {
            return int.Parse(dict[QuestsParser.JsonKeyParamId].ToString());
        }
        else if (dict.ContainsKey(JsonKeyDailyQuestParamId))
        {
            return int.Parse(dict[QuestsParser.JsonKeyDailyQuestParamId].ToString());
        }

        return 0;
    }
}
