/// <summary>
/// SFSAPIBalanceInternal and SFSAPIServerConfigHelper import the namespace P3 and take no type from it; a namespace
/// exists for the compiler only while some type is declared in it.
/// </summary>
namespace P3
{
	internal static class NamespaceMarker
	{
	}
}
