using WindowsClientApi.Common.ServerManagement;
using System.Collections.Generic;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;

namespace WindowsClientApi.Video.Recording
{
    [ServiceContract]
    public interface IExportFacade
    {
        Task<ExportRecordingsJobHandleDto> CreateExportRecordingsJobAsync(ServerIdDto serverId, CancellationToken ct);

        /// <summary>
        /// Starts the server jobs that export the recordings; their results reach the client task with this id.
        /// </summary>
        Task ExportRecordingsJobAsync(IReadOnlyList<ExportRequestDto> exportRequests, System.Guid clientTaskId, CancellationToken ct);
    }
}
