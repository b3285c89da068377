/*
 * Changes outgoing web requests that target the configured device endpoint host. Callers set
 * EndpointUri and AuthorizationKey before requests arrive. Matching requests get their scheme and
 * port forced to the endpoint's, then get request id and authorization headers. Requests to other
 * hosts, or any request made while EndpointUri is null, pass through unchanged.
 */
using System;
using Telvonex.Core.Logging;
using Client.Common.UI.Controls.Web;
using Client.Common.WebProxy;

namespace Client.DeviceWeb
{
    internal class DeviceWebTabRequestEditor : IDeviceWebTabRequestEditor
    {
        private readonly IWebProxyHeaderService webProxyHeaderService;

        public DeviceWebTabRequestEditor(IWebProxyHeaderService webProxyHeaderService)
        {
            this.webProxyHeaderService = webProxyHeaderService;
        }


        public Uri EndpointUri { get; set; }

        public Guid AuthorizationKey { get; set; }

        public void PrepareRequest(IWebRequest request)
        {
            // The hosts are compared as strings. The scheme and port may differ here, because the
            // next step corrects them.
            if (EndpointUri == null ||
                request.Uri.Host != EndpointUri.Host)
            {
                return;
            }

            EnsureCorrectSchemeAndPort(request);

            webProxyHeaderService.AddRequestIdHeader(request);
            webProxyHeaderService.AddAuthorizationHeader(request, AuthorizationKey);
        }

        private void EnsureCorrectSchemeAndPort(IWebRequest request)
        {
            var originalUri = request.Uri;
            if (originalUri.Scheme == EndpointUri.Scheme &&
                originalUri.Port == EndpointUri.Port)
            {
                return;
            }

            Uri.TryCreate(
                $"{EndpointUri.Scheme}://{EndpointUri.Host}:{EndpointUri.Port}" +
                originalUri.PathAndQuery +
                originalUri.Fragment,
                UriKind.Absolute,
                out var newUri);

            Log.Debug($"Corrected invalid address for endpoint request: {originalUri} ==> {newUri}");
            request.Uri = newUri;
        }
    }
}
