/// <summary>
/// NextTierInfo.cs imports the namespace CardGameDef and takes no type from it; a namespace exists for the compiler only
/// while some type is declared in it.
/// </summary>
namespace CardGameDef
{
	internal static class NamespaceMarker
	{
	}
}
