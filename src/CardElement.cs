/// <summary>
/// Four elements, with underlying values running from Ash at 0 to Wood at 3.
/// </summary>
public enum CardElement
{
	Ash,
	Fire,
	Water,
	Wood
}
