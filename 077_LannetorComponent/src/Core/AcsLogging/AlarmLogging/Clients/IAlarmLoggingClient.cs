/*
 * Sends one alarm log DTO and returns a bool result, cancellable by token.
 */
using Lannetor.Component.Core.AcsLogging.AlarmLogging.Dto;

namespace Lannetor.Component.Core.AcsLogging.AlarmLogging.Clients;

public interface IAlarmLoggingClient
{
    Task<bool> SendAlarmLogAsync(AlarmLogDto alarmLog, CancellationToken ct);
}
