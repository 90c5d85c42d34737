/// <summary>
/// String constants naming resolution modes, each value equal to its own constant name.
/// </summary>
public static class AssetResolutionMode
{
	public const string IPAD_RETINA = "IPAD_RETINA";

	public const string IPAD_MINI = "IPAD_MINI";

	public const string ANDROID_03 = "ANDROID_03";
}
