namespace GooglePlayGames.BasicApi.Nearby
{
    /// <summary>
    /// Listener notified when endpoints are found or lost.
    /// </summary>
    public interface IDiscoveryListener
    {
        void OnEndpointFound(EndpointDetails discoveredEndpoint);

        /// <summary>
        /// Loss reports only the id, so any details must come from the earlier found callback.
        /// </summary>
        void OnEndpointLost(string lostEndpointId);
    }

    /// <summary>
    /// Listener notified of incoming messages and remote disconnections.
    /// </summary>
    public interface IMessageListener
    {
        void OnMessageReceived(string remoteEndpointId, byte[] data, bool isReliableMessage);

        void OnRemoteEndpointDisconnected(string remoteEndpointId);
    }

    /// <summary>
    /// Result of initializing the nearby connections client.
    /// </summary>
    public enum InitializationStatus
    {
        /// <summary>
        /// Success is zero and thus the default of an unset status.
        /// </summary>
        Success,
        VersionUpdateRequired,
        InternalError,
    }
}
