namespace GooglePlayGames.BasicApi.Events
{
    /// <summary>
    /// Visibility of an event. Possible values are hidden and revealed.
    /// </summary>
    public enum EventVisibility
    {
        /// <summary>
        /// Event should be hidden.
        /// </summary>
        Hidden = 1,

        /// <summary>
        /// Event should be visible.
        /// </summary>
        Revealed = 2,
    }
}
