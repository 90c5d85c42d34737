/// <summary>
/// Two quality levels, each marked with an attribute that carries a directory name.
/// </summary>
public enum AssetQuality
{
	[AssetQualityDirectory("Low")]
	Low,

	[AssetQualityDirectory("High")]
	High
};
