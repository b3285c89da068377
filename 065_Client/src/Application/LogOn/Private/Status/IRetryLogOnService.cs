/*
 * Retries log-on for a single server or for a list of servers, and reports the LogOnResult
 * outcomes.
 */
using Client.Configuration.Application.Settings.Servers;

namespace Client.Application.LogOn.Private.Status;

internal interface IRetryLogOnService
{
    Task<LogOnResult> RetryLogOnAndReportAsync(ServerData data);

    Task<IEnumerable<LogOnResult>> RetryLogOnAndReportAsync(IList<ServerData> serverDataList);
}
