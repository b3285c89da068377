namespace Client.DeviceWeb;

using System;

using global::Client.Common.UI.Controls.Web;
using global::Client.Common.WebProxy;

using Telvonex.Core.Logging;

/// <summary>
/// Request editor for device web browser.
/// </summary>
internal class DeviceWebRequestEditor : IDeviceWebRequestEditor
{
    private readonly IWebProxyHeaderService webProxyHeaderService;

    public DeviceWebRequestEditor(IWebProxyHeaderService webProxyHeaderService)
    {
        this.webProxyHeaderService = webProxyHeaderService;
    }

    /// <summary>
    /// Gets or sets the endpoint of the local proxy.
    /// </summary>
    public Uri EndpointUri { get; set; }

    /// <summary>
    /// Gets or sets the authorization key.
    /// </summary>
    public Guid AuthorizationKey { get; set; }

    /// <inheritdoc/>
    public void PrepareRequest(IWebRequest request)
    {
        // Only requests to the proxy host are changed. Requests to other hosts get no
        // authorization key or extra headers.
        if (EndpointUri == null || request.Uri.Host != EndpointUri.Host)
        {
            return;
        }

        EnsureCorrectSchemeAndPort(request);
        webProxyHeaderService.AddRequestIdHeader(request);
        webProxyHeaderService.AddAuthorizationHeader(request, AuthorizationKey);
        webProxyHeaderService.SetTelvonexUserAgentHeader(request);
    }

    public bool TryGetCorrectedEndpointUri(Uri uri, out Uri correctedUri)
    {
        correctedUri = null;

        // A uri that already matches both scheme and port needs no correction.
        if (EndpointUri == null
            || uri == null
            || uri.Host != EndpointUri.Host
            || (uri.Scheme == EndpointUri.Scheme && uri.Port == EndpointUri.Port))
        {
            return false;
        }

        return Uri.TryCreate($"{EndpointUri.Scheme}://{EndpointUri.Host}:{EndpointUri.Port}{uri.PathAndQuery}{uri.Fragment}", UriKind.Absolute, out correctedUri);
    }

    private void EnsureCorrectSchemeAndPort(IWebRequest request)
    {
        // This can occur if the user copies and pasts the address from an external browser.
        // E.g. 'http' will occur instead of 'https'. 
        // Same thing for ports (ACS-19022). Can happen that the client will send the request without including the port.
        if (TryGetCorrectedEndpointUri(request.Uri, out var correctedUri))
        {
            Log.Debug($"Corrected invalid address for endpoint request: {request.Uri} ==> {correctedUri}");
            request.Uri = correctedUri;
        }
    }
}
