using System;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using WindowsClientApi.Common;
using WindowsClientApi.Common.LongRunning;
using WindowsClientApi.Common.ServerManagement;

namespace WindowsClientApi.Services.ServerReport
{
    /// <summary>
    /// Server reports; the full report runs as a long job.
    /// </summary>
    [ServiceContract]
    [Acm]
    public interface IServerReportFacade
    {
        /// <summary>
        /// Generates the configuration sheet and returns the identifier associated with it.
        /// </summary>
        /// <param name="serverId">Server identity</param>
        Task<Guid> GenerateConfigurationSheetAsync(ServerIdDto serverId, CancellationToken ct);

        /// <summary>
        /// Creates a long running job.
        /// </summary>
        /// <param name="serverId">Server identity</param>
        /// <param name="includeDB">If true, database files will be included in the report.</param>
        /// <param name="ct">Cancellation token</param>
        /// <returns>A ClientJobHandleDto for the job.</returns>
        Task<ClientJobHandleDto> CreateGenerateServerReportJobAsync(ServerIdDto serverId, Boolean includeDB, CancellationToken ct);
    }
}
