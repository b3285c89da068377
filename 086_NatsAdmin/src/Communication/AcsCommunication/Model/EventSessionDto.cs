/*
 * Carries the session id and timeout in milliseconds parsed when an event subscription session
 * opens.
 */
using System;

namespace NatsAdmin.Communication.AcsCommunication.Model;

public class EventSessionDto
{
    public EventSessionDto(Guid sessionId, int timeoutInMs)
    {
        SessionId = sessionId;
        TimeoutInMs = timeoutInMs;
    }

    public Guid SessionId { get; }
    public int TimeoutInMs { get; }
}
