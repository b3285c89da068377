using RemoteApi.Common.ServerManagement;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;

namespace RemoteApi.Video.Recording
{
    [ServiceContract]
    public interface IExportFacade
    {
        Task<ExportRecordingsJobHandleDto> CreateExportRecordingsJobAsync(ServerIdDto serverId, CancellationToken ct);
    }
}
