/*
 * Event visibility values and a client contract to fetch all events or one by ID through status
 * callbacks, and to increment an event by a step count.
 */
using System.Collections.Generic;

namespace GooglePlayGames.BasicApi.Events
{
    using System;

    public enum EventVisibility
    {
        Hidden = 1,
        Revealed = 2,
    }

    public interface IEventsClient
    {
        void FetchAllEvents(
            DataSource source, Action<ResponseStatus, List<IEvent>> callback);

        void FetchEvent(DataSource source, string eventId, Action<ResponseStatus, IEvent> callback);

        void IncrementEvent(string eventId, uint stepsToIncrement);
    }
}
