using System;
using System.Threading.Tasks;
using CA.Core.WebProxy.ProxyEndpointListener;

namespace Client.Common.WebProxy
{
    /// <summary>
    /// This class is used by WebBrowser controls to create end points, access end points, and finally also close end points.
    /// The created end points are typically the provider for the target url in a WebBrowser control.
    /// </summary>
    public interface IWebBrowserEndpointService
    {
        /// <summary>
        /// Returns an id; GetEndpoint gives null when no endpoint has that id.
        /// </summary>
        Guid OpenEndpoint(WebBrowserEndpointConfig config);

        IProxyEndpoint? GetEndpoint(Guid endpointId);

        Task CloseEndpointAsync(IProxyEndpoint endpoint);

        Task StopAsync();
    }
}
