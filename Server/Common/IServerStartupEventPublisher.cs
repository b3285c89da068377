using System;

namespace Server.Common
{
    /// <summary>
    /// Receives the server's startup events: a new event, then its status.
    /// </summary>
    public interface IServerStartupEventPublisher
    {
        Guid NewEvent(string message);

        void EventStatus(Guid eventId, EventStatus status, string message = null);

        void ClearEventStatus(Guid eventId);
    }
}
