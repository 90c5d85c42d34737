/// <summary>
/// Holds string keys for the win, lose and startup placements, a launch-counter key, and a minimum
/// launch count.
/// </summary>
public class ChartboostConst {

    public const string LAUNCH_COUNTER = "launch_counter";
    public const string WIN_PLACEMENT = "Win";
    public const string LOSE_PLACEMENT = "Lose";
    public const string LAUNCH_PLACEMENT = "Startup";

    public const int MIN_LAUNCHES = 1;
}
