namespace GooglePlayGames.BasicApi.SavedGame
{
    /// <summary>
    /// Called when a conflict between saved game versions must be resolved.
    /// </summary>
    public delegate void ConflictCallback(IConflictResolver resolver, ISavedGameMetadata original,
        byte[] originalData, ISavedGameMetadata unmerged, byte[] unmergedData);

    /// <summary>
    /// Automatic strategy for resolving saved game conflicts.
    /// </summary>
    public enum ConflictResolutionStrategy
    {
        /// <summary>
        /// Declared first, so UseLongestPlaytime is zero and the default strategy for an unset
        /// field.
        /// </summary>
        UseLongestPlaytime,
        UseOriginal,
        UseUnmerged,
    }

    /// <summary>
    /// Resolves a conflict by choosing one of the metadata versions.
    /// </summary>
    public interface IConflictResolver
    {
        void ChooseMetadata(ISavedGameMetadata chosenMetadata);
    }
}
