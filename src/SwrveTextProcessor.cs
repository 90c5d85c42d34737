/// <summary>
/// Texts that Swrve's user resources give in place of the game's own.
/// </summary>
public static class SwrveTextProcessor
{
	/// <summary>The value of a resource's text attribute that keeps the game's own text, as "-1" keeps a configuration's items.</summary>
	public const string DEFAULT_TEXT_ID = "-1";
}
