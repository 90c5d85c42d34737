/*
 * Turns server quest data into ordered quest collections, one per quest group, and installs them
 * in QuestInterface. ParseQuests walks the group keys and calls ParseQuestCollectionJson for each
 * group. That method parses every entry with ParseQuestJson, orders the quests by sequence number
 * and, for path groups, records where the generic quests begin. Once all groups are parsed,
 * AddQuestsToQuestInterface replaces each group's collection, and path groups keep the previous
 * path's current-quest list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class QuestsParser
{
	public const string JsonKeyRewardId = "rewardId";
	public const string JsonKeyTypeId = "typeId";
	public const string JsonKeySeqNumber = "seq";
	public const string JsonKeyIsGeneric = "isGeneric";
	public const string JsonKeyTextNameId = "googleDocsTitleId";
	public const string JsonKeyTextLongDescriptionId = "googleDocsDescId";
	public const string JsonKeyTextDescriptionId = "shortDescId";

	public const string JsonKeyParams = "params";
	public const string JsonKeyParamId = "paramId";
	public const string JsonKeyDailyQuestParamId = "param";
	public const string JsonKeyValue = "value";
	public const string JsonKeyGroupId = "group";	

	public const string JsonKeyEditorTaskId = "taskId";
	public const string JsonKeyEditorQuestId = "questId";
	public const string JsonKeyTaskDescriptionId = "descrTxt";

	/// <summary>
	/// Negative parameter ids are reserved, so they are handled by the parser itself and never
	/// become a QuestParameter.
	/// </summary>
	public const int NumericParamId = -1;
	public const int GenericParamInitValue = -2;
	public const int GenericParamStep = -3;
	public const int GenericParamArithmeticOp = -4;

	public QuestsParser()
	{
	
	}

	#region Edited where all quests (by group) are updated/loaded

	/// <summary>
	/// Returns whatever groups parsed successfully. A group that fails to parse is logged and left
	/// out, while the other groups are still kept.
	/// </summary>
	public Dictionary<QuestGroup, QuestCollection> ParseQuests(Dictionary<string, object> questsJsonData)
	{
		Dictionary<QuestGroup, QuestCollection> rez = new Dictionary<QuestGroup, QuestCollection>();

		try
		{
			foreach (string key in questsJsonData.Keys)
			{
				// This parse sits outside the inner try. A non-numeric key therefore jumps to the
				// outer catch, which ends the loop and skips AddQuestsToQuestInterface, and the
				// groups parsed before it are returned without being installed.
				QuestGroup group = (QuestGroup) int.Parse(key);

				try
				{
					QuestCollection questCollection = ParseQuestCollectionJson((List<object>) questsJsonData[key], group);
					rez.Add(group, questCollection);
				}
				catch (Exception e)
				{
					TDebug.LogError("QuestsParser::ParseQuests " + e);
				}
			}

			// Runs only after every group has been parsed, so QuestInterface never holds a mix of
			// old and new collections from this call.
			AddQuestsToQuestInterface(rez);
		}
		catch (Exception e)
		{
			TDebug.LogError("QuestsParser::ParseQuests " + e);
		}

		return rez;
	}

	private void AddQuestsToQuestInterface(Dictionary<QuestGroup, QuestCollection> questCollectionsFromJson)
	{		
		foreach (QuestGroup group in questCollectionsFromJson.Keys)
		{
			QuestCollection newQuestCollection = questCollectionsFromJson[group];

			// Before a path group is replaced, the old path's current-quest list is copied into
			// the new path, so reloading definitions does not change which quests the player is
			// on.
			if (QuestInterface.IsQuestGroupStoredAsPath(group) && QuestInterface.GetQuestCollectionForQuestGroup(group) != null)
			{
				QuestPath oldQuestPath = QuestInterface.GetQuestCollectionForQuestGroup(group) as QuestPath;
				QuestPath newQuestPath = newQuestCollection as QuestPath;
				newQuestPath.SetCurrentQuests(oldQuestPath.GetQuestShuffleList());

				QuestInterface.SetQuestCollection(newQuestPath, group, UserInterface.CurrentUser, false);
			}
			else
			{
				QuestInterface.SetQuestCollection(newQuestCollection, group, UserInterface.CurrentUser, false);		
			}		
		}
	}

	#endregion

	#region Edited where single quest collection is loaded

	/// <summary>
	/// Quests are added in ascending sequence order, whatever order the JSON array uses. A repeated
	/// sequence number makes Dictionary.Add throw, and ParseQuests then drops the whole group. A
	/// missing "seq" counts as 0, so two entries without it also collide.
	/// </summary>
	private QuestCollection ParseQuestCollectionJson(List<object> questCollectionJsonData, QuestGroup questGroup)
	{
		bool isQuestGroupStoredAsPath = QuestInterface.IsQuestGroupStoredAsPath(questGroup);

		QuestCollection questCollection = isQuestGroupStoredAsPath ? new QuestPath() : new QuestCollection();

		int genericIndex = int.MaxValue;
		Dictionary<int, QuestData> tempQuestsList = new Dictionary<int, QuestData>();
		List<int> testSequenceOrder = new List<int>();

		foreach (Dictionary<string, object> item in questCollectionJsonData)
		{
			int seqNumber;
			bool isGeneric;

			QuestData currentQuest = ParseQuestJson(item, out seqNumber, out isGeneric);

			if (isGeneric)
			{
				// Keeps the smallest sequence number seen among generic quests, which is the first
				// generic quest in path order.
				genericIndex = Mathf.Min(seqNumber, genericIndex);
			}
			
			tempQuestsList.Add(seqNumber, currentQuest);

			testSequenceOrder.Add(seqNumber);
		}

		testSequenceOrder.Sort();

		for (int i = 0; i < testSequenceOrder.Count; i++)
		{
			questCollection.AddQuest(tempQuestsList[testSequenceOrder[i]]);
		}

		// Turns the sequence number into a position in the sorted list. For example, seqs 5, 2 and
		// 9 with 5 and 9 generic sort to 2, 5, 9, and the minimum generic seq 5 gives
		// GenericQuestsIndex 1.
		if (isQuestGroupStoredAsPath && genericIndex != int.MaxValue)
		{
			int genericQuestIndex = testSequenceOrder.IndexOf(genericIndex);

			((QuestPath) questCollection).GenericQuestsIndex = (short) (genericQuestIndex);			
		}

		return questCollection;
	}

	/// <summary>
	/// Never throws. On any parse error it logs and returns the quest as far as it was built, or
	/// null if the failure came before construction, for example a missing "typeId".
	/// </summary>
	public static QuestData ParseQuestJson(Dictionary<string, object> questJson, out int questSeqNumber, out bool isGeneric)
	{
		QuestData rez = null;		
		questSeqNumber = 0;
		isGeneric = false;

		try
		{
			int isGenericAsInt = questJson.ContainsKey(JsonKeyRewardId) ? int.Parse(questJson[JsonKeyRewardId].ToString()) : 1;			

			QuestType type = (QuestType) int.Parse(questJson[JsonKeyTypeId].ToString());			

			if (questJson.ContainsKey(JsonKeySeqNumber))
			{
				questSeqNumber = int.Parse(questJson[JsonKeySeqNumber].ToString());
			}

			if (questJson.ContainsKey(JsonKeyIsGeneric))
			{
				isGeneric = int.Parse(questJson[JsonKeyIsGeneric].ToString()) == 1;
			}
			
			rez = new QuestData(type, isGenericAsInt);

			if (questJson.ContainsKey(JsonKeyTextNameId))
			{
				int googleDocsTitleId = int.Parse(questJson[JsonKeyTextNameId].ToString());
				rez.TextIdQuestName = googleDocsTitleId;
			}

			// "shortDescId" takes precedence over "descrTxt". In the same way, further down,
			// "taskId" takes precedence over "questId" for EditorId.
			if (questJson.ContainsKey(JsonKeyTextDescriptionId))
			{
				int googleDocsDescId = int.Parse(questJson[JsonKeyTextDescriptionId].ToString());
				rez.TextIdQuestDescription = googleDocsDescId;
			}
			else if (questJson.ContainsKey(JsonKeyTaskDescriptionId))
			{
				int googleDocsDescId = int.Parse(questJson[JsonKeyTaskDescriptionId].ToString());
				rez.TextIdQuestDescription = googleDocsDescId;
			}

			if (questJson.ContainsKey(JsonKeyTextLongDescriptionId))
			{
				int googleDocsDescId = int.Parse(questJson[JsonKeyTextLongDescriptionId].ToString());				
				rez.TextIdQuestLongDescription = googleDocsDescId;
			}

			if (questJson.ContainsKey(JsonKeyEditorTaskId))
			{				
				rez.EditorId = int.Parse(questJson[JsonKeyEditorTaskId].ToString());
			}
			else if (questJson.ContainsKey(JsonKeyEditorQuestId))
			{				
				rez.EditorId = int.Parse(questJson[JsonKeyEditorQuestId].ToString());
			}			

			// Without a "params" list this cast throws, and the quest is returned without any
			// parameters.
			List<object> paramsDict = (List<object>) questJson[JsonKeyParams];

			int genericParamInitial = 0;
			float genericParamStep = 0f;

			foreach (Dictionary<string, object> paramJson in paramsDict)
			{
				int questParam = 0;
				int questParamValue = 0;

				if (IsDictionaryContainingParameter(paramJson))
				{
					questParam = GetQuestParameter(paramJson);					
					// The step parameter skips int.Parse because its value can be fractional. It
					// is read as a float below instead.
					questParamValue = (questParam != GenericParamStep) ? int.Parse(paramJson[JsonKeyValue].ToString()) : 0;				

					if (NumericParamId == questParam)
					{
						rez.MaxProgress = questParamValue;						
						rez.ParametersNumeric[0] = new Tuple<int, float>(questParamValue, 1f);
					}
					else if (GenericParamInitValue == questParam)
					{
						genericParamInitial = questParamValue;						
					}
					else if (GenericParamStep == questParam)
					{
						float output;
						if (float.TryParse(paramJson[JsonKeyValue].ToString(), out output))
							genericParamStep = output;						
					}
					else if (GenericParamArithmeticOp == questParam)
					{													
						// A value of 0 selects multiplication. Any other value clears
						// UseMultiplicationIteration.
						rez.UseMultiplicationIteration = questParamValue == 0;
					}
					else
					{
						QuestParameter qParam = (QuestParameter) questParam;
						// A parameter id repeated within one quest makes Dictionary.Add throw,
						// which ends parsing of that quest with the catch below.
						rez.Parameters.Add(qParam, questParamValue);
					}
				}
				else
				{
					// Both values logged here are always still 0, because this branch runs before
					// either is read.
					TDebug.LogError("QuestsParser::ParseQuestJson no key or value! param=" + 
					                questParam + " value=" + questParamValue + " questID=" + (int) rez.Type + " " + rez.ToString());
				}
			}

			// For generic quests this replaces any entry set by the numeric parameter -1 with the
			// pair (initial value, step).
			if (isGeneric)
			{
				rez.ParametersNumeric[0] = new Tuple<int, float>(genericParamInitial, genericParamStep);
			}
		}
		catch (Exception exception)
		{
			TDebug.LogError("QuestsParser::ParseQuestJson questID=" + (rez != null ? (int) rez.Type + " " + rez.ToString() : "null"));
			TDebug.LogError("QuestsParser::ParseQuestJson " + exception);
		}

		return rez;
	}

	#endregion

	#region Helper methods

	/// <summary>
	/// A parameter entry is usable when it has a non-null id under either "paramId" or "param" and
	/// also a non-null "value".
	/// </summary>
	private static bool IsDictionaryContainingParameter(Dictionary<string, object> dict)
	{
		bool dictionaryNotNull = dict.ContainsKey(JsonKeyParamId) && dict[JsonKeyParamId] != null;
		bool dictionaryNotNullForDaily = dict.ContainsKey(JsonKeyDailyQuestParamId) && dict[JsonKeyDailyQuestParamId] != null;
		bool valueNotNull = dict.ContainsKey(JsonKeyValue) && dict[JsonKeyValue] != null;

		if ((dictionaryNotNull || dictionaryNotNullForDaily) && valueNotNull)
			return true;
		else
			return false;
	}

	/// <summary>
	/// A non-null "paramId" wins when both id keys are present. The 0 fallback cannot happen after
	/// IsDictionaryContainingParameter has passed.
	/// </summary>
	private static int GetQuestParameter(Dictionary<string, object> dict)
	{
		if (dict.ContainsKey(JsonKeyParamId) && dict[JsonKeyParamId] != null)
		{
			return int.Parse(dict[JsonKeyParamId].ToString());
		}
		else if (dict.ContainsKey(JsonKeyDailyQuestParamId))
		{
			return int.Parse(dict[JsonKeyDailyQuestParamId].ToString());
		}
		else
		{
			return 0;
		}
	}

	#endregion
}
