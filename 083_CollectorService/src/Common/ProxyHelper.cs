/*
 * Finds the HTTPS proxy: a set HTTPS_PROXY variable is returned unchanged; otherwise the system
 * default web proxy is asked which proxy it would use for a fixed test address.
 */
using System.Net;

namespace CollectorService.Common;

public class ProxyHelper : IProxyHelper
{
    private static readonly Uri TestHttpUri = new("https://www.vendor.example");

    public string? GetHttpsProxy()
    {
        string? httpsProxy = Environment.GetEnvironmentVariable("HTTPS_PROXY");

        if (httpsProxy != null)
        {
            return httpsProxy;
        }

        Uri? windowsHttpsProxyUri = GetIeHttpsProxyUri();

        return windowsHttpsProxyUri?.AbsoluteUri;
    }

    private static Uri? GetIeHttpsProxyUri()
    {
        IWebProxy? activeProxy = WebRequest.DefaultWebProxy;
        Uri? resolvedProxyUri = activeProxy?.GetProxy(TestHttpUri);
        // Getting the same address back, or nothing, means no proxy applies, so null is returned.
        bool noProxyIsResolved = resolvedProxyUri is null || resolvedProxyUri.Equals(TestHttpUri);

        return noProxyIsResolved ? null : resolvedProxyUri;
    }
}
