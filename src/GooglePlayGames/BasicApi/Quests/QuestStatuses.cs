namespace GooglePlayGames.BasicApi.Quests
{
    /// <summary>
    /// Result of accepting a quest.
    /// </summary>
    public enum QuestAcceptStatus
    {
        /// <summary>
        /// Success is zero here, unlike QuestState, whose values start at one.
        /// </summary>
        Success,
        BadInput,
        InternalError,
        NotAuthorized,
        Timeout,
        QuestNoLongerAvailable,
        QuestNotStarted,
    }

    /// <summary>
    /// Result of claiming a milestone.
    /// </summary>
    public enum QuestClaimMilestoneStatus
    {
        Success,
        BadInput,
        InternalError,
        NotAuthorized,
        Timeout,
        MilestoneAlreadyClaimed,
        MilestoneClaimFailed,
    }

    /// <summary>
    /// State of a quest.
    /// </summary>
    public enum QuestState
    {
        /// <summary>
        /// Starts at 1, so default(QuestState) is 0, which names no state.
        /// </summary>
        Upcoming = 1,
        Open,
        Accepted,
        Completed,
        Expired,
        Failed,
    }
}
