using System.Net.WebSockets;
using Lannetor.Component.Clients.Aam.Enums;

namespace Lannetor.Component.Clients.Aam;

/// <summary>
/// The audio server's API (HTTP Digest) and its audio WebSockets.
/// </summary>
public interface IAamClient : IClientMarker
{
    Task<HttpResponseMessage> SendRequestAsync(HttpMethod httpMethod, string requestUri, CancellationToken ct, object? content = null);

    Task<HttpResponseMessage?> TrySendRequestAsync(HttpMethod httpMethod, string requestUri, CancellationToken ct, object? content = null);

    Task<T> DeserializeResponseAsync<T>(HttpResponseMessage response, CancellationToken ct);

    Task<HttpResponseMessage> SendRequestAsync(string endpoint, string authHeader, CancellationToken ct, Stream body);

    Task<HttpResponseMessage> SendRequestAsync(string endpoint, string authHeader, WebSocket frontEndWebSocket, StreamingModeEnum streamingMode, bool isStreamingProfiles, CancellationToken ct);
}
