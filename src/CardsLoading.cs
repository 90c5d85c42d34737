/// <summary>
/// Loading modes kept as integer constants from 0 to 2 rather than as an enum.
/// </summary>
public static class CardsLoading
{
	public const int Invisible = 0;

	public const int UglyLoading = 1;

	public const int SimpleCardLoading = 2;
}
