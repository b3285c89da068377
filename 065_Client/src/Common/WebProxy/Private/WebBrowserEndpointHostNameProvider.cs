using Telvonex.Core.DependencyInjection;

namespace Client.Common.WebProxy.Private
{
    /// <summary>
    /// Exposes web-proxy endpoint host name.
    /// </summary>
    [SingleInstance]
    internal class WebBrowserEndpointHostNameProvider : IWebBrowserEndpointHostNameProvider
    {
        /// <inheritdoc />
        public string HostName => "127.0.0.1";
    }
}
