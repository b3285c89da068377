/*
 * Intercepts WebView2 resource requests. Internal deep links are answered locally with an empty
 * 200 response and stored in the deep link cache after telemetry query parameters are appended.
 * Other requests have their headers passed through the view model's PrepareRequest and written
 * back, and then their request ID is logged. TryHandleDeepLinkNavigation sends navigations down
 * the same deep link path. WebBrowserViewModel and ComponentTelemetryName are set after
 * construction, and header preparation is skipped with a warning while the view model is unset.
 */
using System.Net;
using Telvonex.Core.Logging;
using Client.Application.DeepLinks;
using Client.Common.WebProxy;
using Microsoft.Web.WebView2.Core;

namespace Client.Common.UI.Controls.Web.Private.Handlers;

/// <summary>
/// Provides a custom implementation of <see cref="ICustomResourceRequestHandler"/> to be used with <see cref="CustomResourceRequestHandlerAdapter"/>.
/// </summary>
internal class CustomResourceRequestHandler : ICustomResourceRequestHandler
{
    private readonly IDeepLinkCacheService deepLinkCacheService;
    private readonly WebProxyHeaderService webProxyHeaderService;

    public CustomResourceRequestHandler(IDeepLinkCacheService deepLinkCacheService)
    {
        this.webProxyHeaderService = new();
        this.deepLinkCacheService = deepLinkCacheService;
    }

    public IWebBrowserViewModel WebBrowserViewModel { get; set; }

    public string ComponentTelemetryName { get; set; }

    public void HandleWebResourceRequested(object sender, CoreWebView2WebResourceRequestedEventArgs args)
    {
        string uri = args.Request.Uri;

        Log.Debug(FormattableString.Invariant($"WebResourceRequested: {args.Request.Method} {uri}"));

        // Only intercept internal deep links, not external ones as these might contain
        // sensitive data such as access tokens used for authorization.
        if (DeepLinkConfiguration.IsDeepLink(uri))
        {
            this.HandleInternalDeepLink(uri);

            CoreWebView2 coreWeb2WebView = (CoreWebView2)sender;
            // Assigning args.Response answers the request in place, so the deep link never goes
            // out over the network; the response has no body and an empty header string.
            args.Response = coreWeb2WebView.Environment.CreateWebResourceResponse(null, (int)HttpStatusCode.OK, "OK", string.Empty);
        }
        else
        {
            this.PrepareRequest(args.Request);
            // This runs after PrepareRequest, so a request ID header written back during
            // preparation can be read and logged.
            this.TryLogRequestId(args.Request, true, args.Request.Method + " " + uri);
        }
    }

    /// <summary>
    /// Returns false without side effects for non-deep-link URIs; otherwise caches the link the
    /// same way intercepted resource requests do.
    /// </summary>
    public bool TryHandleDeepLinkNavigation(string uri)
    {
        if (!DeepLinkConfiguration.IsDeepLink(uri))
        {
            return false;
        }

        this.HandleInternalDeepLink(uri);
        return true;
    }

    private void PrepareRequest(CoreWebView2WebResourceRequest webView2Request)
    {
        WebRequest request;

        // RelativeOrAbsolute lets relative URLs parse too; unparseable or null requests are left
        // untouched.
        if (webView2Request is null || !Uri.TryCreate(webView2Request.Uri, UriKind.RelativeOrAbsolute, out var requestUri) || requestUri is null)
        {
            Log.Warn("Failed to prepare request, could not parse request URL.");
            return;
        }

        var headers = new System.Collections.Specialized.NameValueCollection();
        foreach (KeyValuePair<string, string> header in webView2Request.Headers)
        {
            // The indexer overwrites, so if a key repeats, only its last value is kept.
            headers[header.Key] = header.Value;
        }

        request = new WebRequest(requestUri, headers);

        if (this.WebBrowserViewModel is null)
        {
            Log.Warn("Failed to prepare request, view model not set.");
            return;
        }

        this.WebBrowserViewModel.PrepareRequest(request);

        // Set all headers that were added by PrepareRequest to the CoreWebView2 request.
        foreach (string key in headers.AllKeys)
        {
            webView2Request.Headers.SetHeader(key, headers[key]);
        }
    }

    private void TryLogRequestId(CoreWebView2WebResourceRequest request, bool sending, string message)
    {
        string id = null;
        try
        {
            // GetHeader may throw when the header is missing; any non-fatal exception just skips
            // logging.
            id = request?.Headers?.GetHeader(this.webProxyHeaderService.RequestIdHeader);
        }
        catch (Exception e) when (e.IsNotFatal())
        {
            // Ignore
            return;
        }

        if (string.IsNullOrEmpty(id))
        {
            return;
        }

        try
        {
            Log.Debug(FormattableString.Invariant($"{(sending ? "Sending request" : "Received response")} [{id}]: {message}"));
        }
        catch (FormatException)
        {
            Log.Debug(FormattableString.Invariant($"Failed to log ID for {(sending ? "request" : "response")}, ID or message had unexpected format."));
        }
    }

    private void HandleInternalDeepLink(string deepLink)
    {
        if (string.IsNullOrWhiteSpace(deepLink))
        {
            return;
        }

        // Source is always appended first, so for a link without '?' it follows '?', and the
        // optional SourceId then follows '&'.
        AddQueryParameter(ref deepLink, DeepLinkTelemetry.Source, DeepLinkTelemetry.SourceInternal);

        if (!string.IsNullOrWhiteSpace(this.ComponentTelemetryName))
        {
            AddQueryParameter(ref deepLink, DeepLinkTelemetry.SourceId, this.ComponentTelemetryName);
        }

        this.deepLinkCacheService.AddDeepLink(deepLink);
    }

    private static void AddQueryParameter(ref string url, string key, string value)
    {
        if (string.IsNullOrWhiteSpace(url) || string.IsNullOrWhiteSpace(key))
        {
            return;
        }

        // Only the value is URL-encoded; for "a?x=1" the result is "a?x=1&key=value", while "a"
        // becomes "a?key=value".
        string query = !url.Contains('?', StringComparison.Ordinal) ? "?" : "&";
        url = url + query + key + "=" + System.Web.HttpUtility.UrlEncode(value);
    }
}
