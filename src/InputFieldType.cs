/// <summary>
/// Eight input field kinds, from Default at zero to EmailAddress at seven.
/// </summary>
public enum InputFieldType
{
	Default,
	ASCIICapable,
	NumbersAndPunctuation,
	URL,
	NumberPad,
	PhonePad,
	NamePhonePad,
	EmailAddress
}
