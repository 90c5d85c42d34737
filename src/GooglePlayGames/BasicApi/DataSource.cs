namespace GooglePlayGames.BasicApi
{
    /// <summary>
    /// Data source to use. Used to make explicit whether to read data from the local cache,
    /// or go to the network, or to fetch data from local cache if it exists, otherwise from
    /// the network.
    /// </summary>
    public enum DataSource
    {
        /// <summary>
        /// Data source is the local cache if it exist, otherwise from the network.
        /// </summary>
        ReadCacheOrNetwork = 0,

        /// <summary>
        /// Data source is only from the network, skip the local cache.
        /// </summary>
        ReadNetworkOnly = 1,
    }
}
