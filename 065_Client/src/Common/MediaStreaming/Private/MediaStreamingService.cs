namespace Client.Common.MediaStreaming.Private
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Net;
    using System.Threading;
    using System.Threading.Tasks;

    using Telvonex.ClientCommunication.Servers;
    using Telvonex.MediaStreaming.DataStreaming;
    using Telvonex.MediaStreaming.ServerClientConnection;

    /// <summary>
    /// Opens the HTTP data channels of a server's media streams (the addresses of <see cref="IMediaStreamUriService"/>):
    /// a read channel is the body of a GET (playback and export downloads), a write channel the chunked body of a
    /// POST (audio upload). The server's connection credentials go with each request.
    /// </summary>
    public class MediaStreamingService : IMediaStreamingService
    {
        private readonly IRemoteServerConnectionService remoteServerConnectionService;

        public MediaStreamingService(IRemoteServerConnectionService remoteServerConnectionService)
        {
            this.remoteServerConnectionService = remoteServerConnectionService;
        }

        public async Task<IReadChannel> GetReadChannelAsync(Guid serverId, Uri uri, CancellationToken ct)
        {
            var request = CreateRequest(serverId, uri, "GET");
            using (ct.Register(request.Abort))
            {
                try
                {
                    var response = await request.GetResponseAsync().ConfigureAwait(false);
                    return new HttpDataChannel(request, response, response.GetResponseStream());
                }
                catch (WebException) when (ct.IsCancellationRequested)
                {
                    throw new OperationCanceledException(ct);
                }
            }
        }

        public async Task<IWriteChannel> GetWriteChannelAsync(Guid serverId, Uri uri, CancellationToken ct)
        {
            var request = CreateRequest(serverId, uri, "POST");
            request.SendChunked = true;
            request.AllowWriteStreamBuffering = false;
            using (ct.Register(request.Abort))
            {
                try
                {
                    return new HttpDataChannel(request, null, await request.GetRequestStreamAsync().ConfigureAwait(false));
                }
                catch (WebException) when (ct.IsCancellationRequested)
                {
                    throw new OperationCanceledException(ct);
                }
            }
        }

        private HttpWebRequest CreateRequest(Guid serverId, Uri uri, string method)
        {
            var request = (HttpWebRequest)WebRequest.Create(uri);
            request.Method = method;
            request.Timeout = Timeout.Infinite;
            request.ReadWriteTimeout = Timeout.Infinite;
            request.Credentials = remoteServerConnectionService.TryGetRemoteServerConnection(serverId)?.RemoteUri?.Credentials;
            return request;
        }

        /// <summary>
        /// One request's body stream; a pending read or write ends when its token is canceled (the request is
        /// aborted).
        /// </summary>
        private sealed class HttpDataChannel : IExtendedDataChannel
        {
            private readonly HttpWebRequest request;
            private readonly WebResponse response;
            private readonly Stream stream;

            public HttpDataChannel(HttpWebRequest request, WebResponse response, Stream stream)
            {
                this.request = request;
                this.response = response;
                this.stream = stream;
            }

            public async Task<IEnumerable<byte>> ReadAsync(int numberBytes, CancellationToken ct)
            {
                var buffer = new byte[numberBytes];
                var count = await ReadAsync(buffer, 0, numberBytes, ct).ConfigureAwait(false);
                return buffer.Take(count).ToArray();
            }

            public async Task<int> ReadAsync(byte[] buffer, int offset, int count, CancellationToken ct)
            {
                using (ct.Register(request.Abort))
                {
                    return await Canceled(ct, () => stream.ReadAsync(buffer, offset, count, ct)).ConfigureAwait(false);
                }
            }

            public int Read(byte[] buffer, int offset, int count, CancellationToken ct)
            {
                return ReadAsync(buffer, offset, count, ct).GetAwaiter().GetResult();
            }

            public async Task WriteAsync(IEnumerable<byte> data, CancellationToken ct)
            {
                var bytes = data.ToArray();
                using (ct.Register(request.Abort))
                {
                    await Canceled(ct, async () =>
                    {
                        await stream.WriteAsync(bytes, 0, bytes.Length, ct).ConfigureAwait(false);
                        return 0;
                    }).ConfigureAwait(false);
                }
            }

            public void Write(byte[] buffer, int offset, int count, CancellationToken ct)
            {
                WriteAsync(new ArraySegment<byte>(buffer, offset, count), ct).GetAwaiter().GetResult();
            }

            public void Dispose()
            {
                stream.Dispose();
                response?.Dispose();
                request.Abort();
            }

            private static async Task<T> Canceled<T>(CancellationToken ct, Func<Task<T>> io)
            {
                try
                {
                    return await io().ConfigureAwait(false);
                }
                catch (Exception e) when ((e is WebException || e is IOException || e is ObjectDisposedException) && ct.IsCancellationRequested)
                {
                    throw new OperationCanceledException(ct);
                }
            }
        }
    }
}
