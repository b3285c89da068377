namespace WindowsClientApi.Services.WebProxy
{
    using System.ServiceModel;
    using System.Threading.Tasks;
    using WindowsClientApi.Common;

    /// <summary>
    /// Relays a browser's connection to a device through the server: the first request opens the connection (the
    /// device's answers come back through the results, null when the connection closed), later requests are queued
    /// on it, a request with no bytes closes it.
    /// </summary>
    [ServiceContract]
    public interface IWebProxyFacade
    {
        Task OpenConnectionAsync(WebProxyRequestDto request, IRemoteResults<WebProxyResponse> responses);

        Task SendRequestAsync(WebProxyRequestDto request);

        Task CloseConnectionsForEndpointAsync(WebProxyConnectionDto connection);
    }
}
