using System;
using System.Collections.Generic;

/// <summary>
/// Reads the named parameters of tutorial triggers and actions, and keeps the cards that a trigger
/// names for its actions (role cards such as TRIGGERED_CARD) per game.
/// </summary>
public static class FUF_Parameters
{
	private static GameManager roleGame;
	private static Dictionary<string, int> roleCards = new Dictionary<string, int>();

	/// <summary>The parameter as T (numbers and enums converted), or defaultValue when it is missing.</summary>
	public static T GetParameter<T>(Dictionary<string, object> parameters, string name, T defaultValue)
	{
		object value;
		if (parameters == null || !parameters.TryGetValue(name, out value) || value == null)
			return defaultValue;
		if (value is T)
			return (T)value;
		if (typeof(T).IsEnum)
			return (T)Enum.ToObject(typeof(T), Convert.ToInt32(value));
		return (T)Convert.ChangeType(value, typeof(T));
	}

	/// <summary>Remembers the card under the role name for the game.</summary>
	public static void SaveRoleCard(GameManager game, string role, int cardId)
	{
		if (roleGame != game)
		{
			roleGame = game;
			roleCards.Clear();
		}
		roleCards[role] = cardId;
	}

	/// <summary>
	/// The action's text: TEXT, or the text TEXT_ID of sheet TEXT_SHEET; $ROLE$ in it becomes the
	/// name of the card saved under ROLE.
	/// </summary>
	public static string DecodeText(GameManager game, Dictionary<string, object> parameters)
	{
		string text = GetParameter<string>(parameters, "TEXT", null);
		if (text == null && parameters.ContainsKey("TEXT_ID"))
			text = LanguageManager.Instance.Text[GetParameter<Sheet>(parameters, "TEXT_SHEET", Sheet.TalkingHeads), GetParameter<int>(parameters, "TEXT_ID", 0)];
		if (text == null)
			return string.Empty;
		if (roleGame == game)
		{
			foreach (KeyValuePair<string, int> role in roleCards)
			{
				if (role.Value >= 0)
					text = text.Replace("$" + role.Key + "$", game.Data.GetCardDataForLocalId(role.Value).Name);
			}
		}
		return text;
	}
}
