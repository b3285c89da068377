using System;
using Telvonex.Core.Logging;

namespace Server.Common.Private
{
    /// <summary>
    /// Startup events written to the log, for a server that runs without a console.
    /// </summary>
    internal sealed class LogStartupEventPublisher : IServerStartupEventPublisher
    {
        public Guid NewEvent(string message)
        {
            var eventId = Guid.NewGuid();
            Log.Info("{0} [{1}]", message, eventId);
            return eventId;
        }

        public void EventStatus(Guid eventId, EventStatus status, string message = null)
        {
            Log.Info("{0} [{1}] {2}", status, eventId, message);
        }

        public void ClearEventStatus(Guid eventId)
        {
        }
    }
}
