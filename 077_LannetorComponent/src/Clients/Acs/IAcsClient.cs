namespace Lannetor.Component.Clients.Acs;

/// <summary>
/// The ACS server's external API (Basic authentication with the component's API key).
/// </summary>
public interface IAcsClient : IClientMarker
{
    Task<HttpResponseMessage> SendRequestAsync(HttpMethod httpMethod, string requestUri, CancellationToken ct, object? content = null);

    Task<T> DeserializeResponseAsync<T>(HttpResponseMessage response, CancellationToken ct);
}
