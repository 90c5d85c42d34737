/*
 * Reads all events or one by id from a chosen data source, answering through callbacks, and
 * increments an event.
 */
namespace GooglePlayGames.BasicApi.Events
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Client for fetching and incrementing events.
    /// </summary>
    public interface IEventsClient
    {
        void FetchAllEvents(DataSource source, Action<ResponseStatus, List<IEvent>> callback);

        void FetchEvent(DataSource source, string eventId, Action<ResponseStatus, IEvent> callback);

        /// <summary>
        /// The step count is unsigned, so a decrement cannot be expressed.
        /// </summary>
        void IncrementEvent(string eventId, uint stepsToIncrement);
    }
}
