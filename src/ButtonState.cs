/// <summary>
/// Four button states, with Active as the enum's zero value.
/// </summary>
public enum ButtonState
{
	Active,
	HiperActive,
	Nonactive,
	Pressed
}
