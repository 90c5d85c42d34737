/// <summary>
/// Ids of texts in the Notifications sheet that local notifications show: the two reminders of a running starter
/// offer, each a title (MSG) and a message (START), the same texts as the special offers' reminders.
/// </summary>
public static class LanguageNotificationsName
{
	public const int STARTER_OFFER_FIRST_MSG = 7;
	public const int STARTER_OFFER_FIRST_START = 8;
	public const int STARTER_OFFER_SECOND_MSG = 9;
	public const int STARTER_OFFER_SECOND_START = 10;
}
