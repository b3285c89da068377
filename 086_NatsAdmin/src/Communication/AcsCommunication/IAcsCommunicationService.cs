/*
 * Contract for talking to the ACS API: getting an event subscription session id for named events,
 * long-polling events for a session with a timeout, and fetching server telemetry settings, each
 * wrapped in an ApiResponse.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using NatsAdmin.Communication.AcsCommunication.Model;

namespace NatsAdmin.Communication.AcsCommunication;

public interface IAcsCommunicationService
{
    Task<ApiResponse<Guid>> GetEventSubscriptionSessionIdAsync(ICollection<string> namesOfEventsToSubscribeTo, CancellationToken ct);

    Task<ApiResponse<IList<EventDto>>> GetLongPollingEventsAsync(Guid sessionId, TimeSpan timeout, CancellationToken ct);

    Task<ApiResponse<TelemetrySettingsDto>> GetServerTelemetrySettingsAsync(CancellationToken ct);
}
