namespace GooglePlayGames
{
    /// <summary>
    /// Reports progress for the given id and notifies the callback of the outcome.
    /// </summary>
    internal delegate void ReportProgress(string id, double progress, System.Action<bool> callback);
}
