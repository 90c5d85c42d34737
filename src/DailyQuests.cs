/// <summary>
/// TestQuestsGUI.cs and TestDailyQuestsGUI.cs import the namespace DailyQuests and take no type from it; a namespace exists for the compiler only
/// while some type is declared in it.
/// </summary>
namespace DailyQuests
{
	internal static class NamespaceMarker
	{
	}
}
