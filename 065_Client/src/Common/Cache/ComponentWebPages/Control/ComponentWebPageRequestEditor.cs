/*
 * Adds the request-id, authorization and user-agent headers to outgoing browser requests, but only
 * to those aimed at the host and port of the configured endpoint. The owning view model sets
 * EndpointUri and AuthorizationKey each time it opens an endpoint.
 */
using Client.Common.UI.Controls.Web;
using Client.Common.WebProxy;
using WindowsClientApi.Common;

namespace Client.Common.Cache.ComponentWebPages.Control;

public class ComponentWebPageRequestEditor : IComponentWebPageRequestEditor
{
    private readonly IWebProxyHeaderService webProxyHeaderService;

    public ComponentWebPageRequestEditor(IWebProxyHeaderService webProxyHeaderService)
    {
        this.webProxyHeaderService = webProxyHeaderService;
    }

    public Uri? EndpointUri { get; set; }

    public Guid AuthorizationKey { get; set; }

    public void PrepareRequest(IWebRequest request)
    {
        // The null check must come first, because IsBoundForBrowserEndpoint dereferences
        // EndpointUri; requests to any other host or port pass through unchanged, so the key is
        // never sent there.
        if ((EndpointUri == null) || !IsBoundForBrowserEndpoint(request))
        {
            return;
        }

        webProxyHeaderService.AddRequestIdHeader(request);
        webProxyHeaderService.AddAuthorizationHeader(request, AuthorizationKey);
        webProxyHeaderService.SetTelvonexUserAgentHeader(request);
    }

    private bool IsBoundForBrowserEndpoint(IWebRequest request)
    {
        // The scheme and path are not compared, so every path on the same host and port counts as
        // a match.
        return (request.Uri.Host == EndpointUri.Host) && (request.Uri.Port == EndpointUri.Port);
    }
}
