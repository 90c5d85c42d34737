using System;
using System.Collections.Generic;
using Sfs2X.Util;

/// <summary>
/// One quest of a quest group, as the configuration defines it, with the player's state on it.
/// </summary>
public class QuestData
{
	public QuestType Type;
	public QuestGroup Group;
	/// <summary>What the quest asks for beyond its count, such as the GameType of a WinXGamesOfType quest.</summary>
	public Dictionary<QuestParameter, int> Parameters = new Dictionary<QuestParameter, int>();
	/// <summary>The target count and its growth for each iteration of a repeated quest (QuestHelper.GetIterationDefault).</summary>
	public List<Tuple<int, float>> ParametersNumeric = new List<Tuple<int, float>> { new Tuple<int, float>(1, 1f) };
	/// <summary>Whether the target grows by multiplying (else by adding) from one iteration to the next.</summary>
	public bool UseMultiplicationIteration;
	public int MaxProgress = 1;
	public int CurrentProgress;
	/// <summary>Set once the player has claimed the quest's reward, which finishes the quest.</summary>
	public bool IsClaimed;
	/// <summary>The award (AwardsInterface) that claiming the quest gives.</summary>
	public int RewardId;
	/// <summary>The quest's id in the quest editor ("taskId" or "questId").</summary>
	public int EditorId;
	/// <summary>Ids of the quest's texts in the Quests sheet.</summary>
	public int TextIdQuestName;
	public int TextIdQuestDescription;
	public int TextIdQuestLongDescription;
	private bool descriptionDisplayed;

	public QuestData()
	{
	}

	public QuestData(QuestType type, int rewardId)
	{
		Type = type;
		RewardId = rewardId;
	}

	/// <summary>The menu that the quest leads to, from its type.</summary>
	public GoToScreen ScreenToGo
	{
		get { return QuestHelper.GetGoToScreenForQuestType(this); }
	}

	public bool IsCompleted()
	{
		return CurrentProgress >= MaxProgress;
	}

	public bool CheckIfParameterValueEquals(QuestParameter parameter, int value)
	{
		return CheckParameterValue(parameter, parameterValue => parameterValue == value);
	}

	/// <summary>Whether the quest has the parameter and its value passes the check.</summary>
	public bool CheckParameterValue(QuestParameter parameter, Func<int, bool> check)
	{
		return Parameters.ContainsKey(parameter) && check(Parameters[parameter]);
	}

	/// <summary>Whether the player has opened the quest's details (a quest not yet seen is marked new).</summary>
	public bool HadDescriptionDisplayed()
	{
		return descriptionDisplayed;
	}

	public void SetDescriptionWasDisplayed(bool displayed)
	{
		descriptionDisplayed = displayed;
	}

	/// <summary>The quest's X (its target, as in EarnXGold) at the numeric parameter of that index, or 0 when it has none.</summary>
	public void GetParameterXValue(out int value, int index = 0)
	{
		value = index < ParametersNumeric.Count ? ParametersNumeric[index].Item1 : 0;
	}

	public bool CanBeActivated()
	{
		return QuestHelper.CanQuestBeActivated(this);
	}

	/// <summary>Whether the other quest asks for the same thing: same type, group and parameters.</summary>
	public bool IsOfType(QuestData other)
	{
		return other != null && Type == other.Type && Group == other.Group && QuestHelper.IsParametersDictionariesEqual(Parameters, other.Parameters);
	}

	public QuestData Clone()
	{
		QuestData clone = (QuestData)MemberwiseClone();
		clone.Parameters = new Dictionary<QuestParameter, int>(Parameters);
		clone.ParametersNumeric = new List<Tuple<int, float>>(ParametersNumeric);
		return clone;
	}

	public override bool Equals(object obj)
	{
		QuestData other = obj as QuestData;
		return other != null && IsOfType(other) && RewardId == other.RewardId && CurrentProgress == other.CurrentProgress
			&& MaxProgress == other.MaxProgress && IsClaimed == other.IsClaimed && descriptionDisplayed == other.descriptionDisplayed;
	}

	public override int GetHashCode()
	{
		return ((int)Type * 31 + (int)Group) * 31 + RewardId;
	}

	public override string ToString()
	{
		return "[QuestData] type:" + Type + " group:" + Group + " progress:" + CurrentProgress + "/" + MaxProgress + " claimed:" + IsClaimed;
	}

	/// <summary>
	/// The player's state on the quest in bytes: type, group, reward id, progress, target, flags, then the parameters
	/// as (id, value) pairs; the texts and the editor id come from the configuration.
	/// </summary>
	public ByteArray ToByteArrayOptimized()
	{
		ByteArray bytes = new ByteArray();
		bytes.WriteShort((short)Type);
		bytes.WriteByte((byte)Group);
		bytes.WriteInt(RewardId);
		bytes.WriteInt(CurrentProgress);
		bytes.WriteInt(MaxProgress);
		bytes.WriteByte(QuestHelper.SetBit(QuestHelper.SetBit(0, IsClaimed, 0), descriptionDisplayed, 1));
		bytes.WriteByte((byte)Parameters.Count);
		foreach (KeyValuePair<QuestParameter, int> parameter in Parameters)
		{
			bytes.WriteByte((byte)parameter.Key);
			bytes.WriteInt(parameter.Value);
		}
		return bytes;
	}

	public static QuestData newFromByteArrayOptimized(ByteArray bytes)
	{
		QuestData quest = new QuestData((QuestType)bytes.ReadShort(), 0);
		quest.Group = (QuestGroup)bytes.ReadByte();
		quest.RewardId = bytes.ReadInt();
		quest.CurrentProgress = bytes.ReadInt();
		quest.MaxProgress = bytes.ReadInt();
		byte flags = bytes.ReadByte();
		quest.IsClaimed = QuestHelper.GetBit(flags, 0);
		quest.descriptionDisplayed = QuestHelper.GetBit(flags, 1);
		int count = bytes.ReadByte();
		for (int i = 0; i < count; i++)
		{
			QuestParameter parameter = (QuestParameter)bytes.ReadByte();
			quest.Parameters[parameter] = bytes.ReadInt();
		}
		return quest;
	}
}
