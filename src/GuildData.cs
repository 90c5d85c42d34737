/// <summary>
/// DailyQuestsParser.cs imports the namespace GuildData and take no type from it; a namespace exists for the compiler only
/// while some type is declared in it.
/// </summary>
namespace GuildData
{
	internal static class NamespaceMarker
	{
	}
}
