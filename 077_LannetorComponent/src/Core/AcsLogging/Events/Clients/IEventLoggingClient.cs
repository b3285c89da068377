/*
 * Sends one event log DTO and returns a bool result, cancellable by token.
 */
using Lannetor.Component.Core.AcsLogging.Events.Dtos;

namespace Lannetor.Component.Core.AcsLogging.Events.Clients;

public interface IEventLoggingClient
{
    Task<bool> SendEventLogAsync(EventLogDto eventLog, CancellationToken ct);
}
