using System;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.MediaStreaming.DataStreaming;

namespace Telvonex.MediaStreaming.ServerClientConnection
{
    /// <summary>
    /// Opens data channels to a server's media streams (playback and export downloads, audio upload).
    /// </summary>
    public interface IMediaStreamingService
    {
        Task<IReadChannel> GetReadChannelAsync(Guid serverId, Uri uri, CancellationToken ct);

        Task<IWriteChannel> GetWriteChannelAsync(Guid serverId, Uri uri, CancellationToken ct);
    }
}
