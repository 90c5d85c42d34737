/// <summary>
/// A card's two faces, with Front as the default zero value.
/// </summary>
public enum CardSide
{
	Front,
	Back
}
