/*
 * Adds request-id and authorization headers to browser requests, but only to requests whose host
 * and port match BrowserEndpointUri. The view models set this URI and the key after they open an
 * endpoint.
 */
using System;
using Client.Common.UI.Controls.Web;
using Client.Common.WebProxy;

namespace Client.Common.Cache.WebPagePlugins.Control
{
    public class WebPageRequestEditor : IWebPageRequestEditor
    {
        private readonly IWebProxyHeaderService webProxyHeaderService;

        public WebPageRequestEditor(IWebProxyHeaderService webProxyHeaderService)
        {
            this.webProxyHeaderService = webProxyHeaderService;
        }

        public Uri BrowserEndpointUri { get; set; }

        public Guid AuthorizationKey { get; set; }

        public void PrepareRequest(IWebRequest request)
        {
            // A null endpoint URI turns header injection off entirely. The view models leave it
            // null when the endpoint address does not parse.
            if (BrowserEndpointUri == null || !IsBoundForBrowserEndpoint(request))
            {
                return;
            }

            webProxyHeaderService.AddRequestIdHeader(request);
            webProxyHeaderService.AddAuthorizationHeader(request, AuthorizationKey);
        }

        private bool IsBoundForBrowserEndpoint(IWebRequest request)
        {
            // Scheme and path are not compared, so every path on the endpoint's host and port
            // receives the headers.
            return request.Uri.Host == BrowserEndpointUri.Host && request.Uri.Port == BrowserEndpointUri.Port;
        }
    }
}
