/// <summary>
/// Two extrapolation modes: hold a constant value, or extrapolate linearly.
/// </summary>
public enum ExtrapolationMode
{
	ConstantsValue,
	LinearExtrapolation
}
