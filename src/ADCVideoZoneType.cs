/// <summary>
/// Three zone kinds, with None as the enum's default zero value.
/// </summary>
public enum ADCVideoZoneType
{
	None,
	Interstitial,
	V4VC
}
