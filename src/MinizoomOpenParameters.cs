/// <summary>
/// What the mini zoom opens for a card under a screen position (see GetCardOnPositionDelegate).
/// </summary>
public class MinizoomOpenParameters
{
}
