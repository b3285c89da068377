/*
 * Retries log-on for servers and reports each attempt to the server status service. The list
 * overload passes every item to the single-server overload through TaskEx2.Parallel, run inside
 * LongRunningTask.Run, and collects their results. Each attempt reports its start, converts the
 * server data to connect data, retries the log-on, updates the server data and server lists on
 * success, and then reports its finish.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Threading;
using Client.Application.LogOn.Services;
using Client.Configuration.Application.ServerLists;
using Client.Configuration.Application.Settings.Servers;

namespace Client.Application.LogOn.Private.Status
{
    [SingleInstance]
    internal class RetryLogOnService : IRetryLogOnService
    {
        private readonly IServerStatusService serverStatusService;
        private readonly IServerListService serverListService;

        private readonly ILogOnService logOnService;

        public RetryLogOnService(IServerStatusService serverStatusService, IServerListService serverListService, ILogOnService logOnService)
        {
            this.serverStatusService = serverStatusService;
            this.serverListService = serverListService;
            this.logOnService = logOnService;
        }
        
        public async Task<IEnumerable<LogOnResult>> RetryLogOnAndReportAsync(IList<ServerData> serverDataList)
        {
            return await LongRunningTask.Run(() => TaskEx2.Parallel(serverDataList, RetryLogOnAndReportAsync));
        }
        
        public async Task<LogOnResult> RetryLogOnAndReportAsync(ServerData data)
        {
            // Start is reported before the attempt and finish after it for every result code, so
            // listeners see both for a completed retry.
            serverStatusService.ReportLogOnStarted(data);

            var connectData = LogOn.Private.Converter.ToServerConnectData(data);
            var logOnResult = await logOnService.RetryLogOnAsync(connectData);

            // Update friendly name for the server
            if (logOnResult.ResultCode == LogOnResultCode.Success)
            {
                // The caller's ServerData object is changed in place, so the server-list update
                // and anyone holding this object get the name and id returned by the server.
                data.Name = logOnResult.Name;
                data.ServerId = logOnResult.ServerId;
                serverListService.UpdateServerListsAfterLogOn(data);
            }

            serverStatusService.ReportLogOnFinished(logOnResult);

            return logOnResult;
        }
    }
}
