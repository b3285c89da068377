using System.Threading;
using System.Threading.Tasks;
using RemoteApi.Common.ServerManagement;
using RemoteApi.Streaming.MediaStreaming;
using System.ServiceModel;

namespace RemoteApi.Video.Media
{
    /// <summary>
    /// No member carries OperationContract, so nothing here is exposed over WCF as written.
    /// </summary>
    [ServiceContract]
    public interface IMediaClientSessionFacade
    {
        Task<MediaServerSessionEntityDto> ProvideMediaServerSessionAsync(ServerIdDto serverId, CancellationToken ct);
    }
}
