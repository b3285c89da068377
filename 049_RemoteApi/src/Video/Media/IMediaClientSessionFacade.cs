/*
 * Declares one call that gets a media server session for the given server.
 */
using System.Threading;
using System.Threading.Tasks;
using WindowsClientApi.Common.ServerManagement;
using WindowsClientApi.Streaming.MediaStreaming;
using System.ServiceModel;

namespace WindowsClientApi.Video.Media
{
    [ServiceContract]
    public interface IMediaClientSessionFacade
    {
        Task<MediaServerSessionEntityDto> ProvideMediaServerSessionAsync(ServerIdDto serverId, CancellationToken ct);
    }
}
