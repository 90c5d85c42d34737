/// <summary>
/// CacheAllOnStart is the default, being the zero member.
/// </summary>
public enum CacheMode
{
	CacheAllOnStart,
	CacheWhenRequire,
	/// <summary>Loaded when its owner is initialized, before it is first shown, and kept.</summary>
	CachePreload
}
