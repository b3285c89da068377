/*
 * Adds request-id and authorization headers to browser requests, but only to those aimed at the
 * configured endpoint's host and port.
 */
namespace Client.Common.Cache.WebPagePlugins.Control
{
    using System;

    using Client.Common.UI.Controls.Web;
    using Client.Common.WebProxy;

    public class PluginWebPageRequestEditor : IPluginWebPageRequestEditor
    {
        private readonly IWebProxyHeaderService webProxyHeaderService;

        public PluginWebPageRequestEditor(
            IWebProxyHeaderService webProxyHeaderService)
        {
            this.webProxyHeaderService = webProxyHeaderService;
        }

        public Uri EndpointUri { get; set; }

        public Guid AuthorizationKey { get; set; }

        public void PrepareRequest(
            IWebRequest request)
        {
            // Nothing is added until EndpointUri is set, so requests made before an endpoint opens
            // pass through unchanged.
            if (EndpointUri == null ||
                !IsBoundForBrowserEndpoint(
                    request))
            {
                return;
            }

            webProxyHeaderService.AddRequestIdHeader(
                request);

            webProxyHeaderService.AddAuthorizationHeader(
                request,
                AuthorizationKey);
        }

        private bool IsBoundForBrowserEndpoint(
            IWebRequest request)
        {
            return request.Uri.Host == EndpointUri.Host &&
                   request.Uri.Port == EndpointUri.Port;
        }
    }
}
