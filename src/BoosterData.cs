/// <summary>
/// DailyQuestsParser.cs and DailyQuestRewardsTier.cs import the namespace BoosterData and take no type from it; a namespace exists for the compiler only
/// while some type is declared in it.
/// </summary>
namespace BoosterData
{
	internal static class NamespaceMarker
	{
	}
}
