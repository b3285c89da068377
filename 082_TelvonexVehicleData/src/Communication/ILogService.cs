namespace Telvonex.Vehicle.Data.Communication;

/// <summary>
/// Adds logs to ACS from different components
/// </summary>
public interface ILogService
{
    /// <summary>
    /// Adds an event log message to ACS
    /// </summary>
    /// <param name="message">The message to add</param>
    /// <param name="ct">Cancellation token</param>
    Task AddEventLogAsync(string message, CancellationToken ct);

    /// <summary>
    /// Adds an audit log message to ACS
    /// </summary>
    /// <param name="message">The message to add</param>
    /// <param name="userToken">The user token</param>
    /// <param name="ct">Cancellation token</param>
    Task AddAuditLogAsync(string message, string userToken, CancellationToken ct);
}
