/// <summary>
/// Holds four unsigned 32-bit values named A, B, C and D together as one value-type record.
/// </summary>
internal struct ABCDStruct
{
	public uint A;

	public uint B;

	public uint C;

	public uint D;
}
