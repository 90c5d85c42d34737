using System;
using System.Collections.Generic;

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
}
