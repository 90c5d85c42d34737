namespace GooglePlayGames.BasicApi.Quests
{
    /// <summary>
    /// State of a milestone. Possible values are not started, not completed,
    /// completed not claimed, and claimed.
    /// </summary>
    public enum MilestoneState
    {
        /// <summary>
        /// Milestone is not started.
        /// </summary>
        NotStarted = 1,

        /// <summary>
        /// Milestone is not completed.
        /// </summary>
        NotCompleted,

        /// <summary>
        /// Milestone is completed but not claimed.
        /// </summary>
        CompletedNotClaimed,

        /// <summary>
        /// Milestone is claimed.
        /// </summary>
        Claimed,
    }
}
