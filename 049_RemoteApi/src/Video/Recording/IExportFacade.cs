using WindowsClientApi.Common.ServerManagement;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;

namespace WindowsClientApi.Video.Recording
{
    [ServiceContract]
    public interface IExportFacade
    {
        Task<ExportRecordingsJobHandleDto> CreateExportRecordingsJobAsync(ServerIdDto serverId, CancellationToken ct);
    }
}
