/*
 * Session data from a subscription request; SessionId is the value GetLongPollingEventsAsync puts
 * in its query.
 */
using System;

namespace CollectorService.Communication.AcsCommunication.Model;

public class EventSessionDto
{
    public EventSessionDto(Guid sessionId, int timeoutInMs)
    {
        this.SessionId = sessionId;
        this.TimeoutInMs = timeoutInMs;
    }

    public Guid SessionId { get; }

    public int TimeoutInMs { get; }
}
