using Swrve.Messaging;

/// <summary>
/// Reads the game's settings that an in-app message carries in the deep links of its buttons' custom actions,
/// e.g. "game://inapp?timeout=30".
/// </summary>
public static class SwrveWrapperGlobalMessageListener
{
	/// <summary>The value of the key in the first custom action that names it, or null when none does.</summary>
	public static string findValueForActionInDeepLinks(SwrveMessageFormat format, string key)
	{
		foreach (SwrveButton button in format.Buttons)
		{
			if (button.ActionType != SwrveActionType.Custom || string.IsNullOrEmpty(button.Action))
			{
				continue;
			}
			string query = button.Action.Substring(button.Action.IndexOf('?') + 1);
			foreach (string pair in query.Split('&'))
			{
				string[] keyValue = pair.Split('=');
				if (keyValue.Length == 2 && keyValue[0] == key)
				{
					return System.Uri.UnescapeDataString(keyValue[1]);
				}
			}
		}
		return null;
	}
}
