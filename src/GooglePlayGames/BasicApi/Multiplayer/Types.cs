namespace GooglePlayGames.BasicApi.Multiplayer
{
    using GooglePlayGames.BasicApi.Multiplayer;

    /// <summary>
    /// Delegate for a turn-based match event.
    /// </summary>
    public delegate void MatchDelegate(TurnBasedMatch match, bool shouldAutoLaunch);
}
