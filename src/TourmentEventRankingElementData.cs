/// <summary>
/// Holds a ranking row's tournament user data, whether that position went up, went down or stayed
/// stable, and a special-mode flag.
/// </summary>
public class TourmentEventRankingElementData : UserElementData
{
    public enum PositionStatus
    {
        Up,
        Down,
        Stable
    }
    public PositionStatus Status;
    public TourmentEventUser TourmentData;
    public bool SpecialMode;
}
