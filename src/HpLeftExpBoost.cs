/// <summary>
/// An experience boost for the health left at the end of a won match, one entry of Balance's ranked and casual
/// health boost lists.
/// </summary>
public class HpLeftExpBoost
{
}
