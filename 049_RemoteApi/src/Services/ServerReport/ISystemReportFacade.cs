using System;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using WindowsClientApi.Common.ServerManagement;

namespace WindowsClientApi.Services.ServerReport
{
    /// <summary>
    /// Starts the server's part of a system report as a job; the job hands the report file to the client task
    /// taskId (a GenerateSystemReportJobParameterDto), which adds the client's part.
    /// </summary>
    [ServiceContract]
    public interface ISystemReportFacade
    {
        Task CreateSystemReportJobAsync(ServerIdDto serverId, Guid taskId, bool includeDatabase, CancellationToken ct);
    }
}
