/// <summary>
/// CacheAllOnStart is the default, being the zero member.
/// </summary>
public enum CacheMode
{
	CacheAllOnStart,
	CacheWhenRequire
}
