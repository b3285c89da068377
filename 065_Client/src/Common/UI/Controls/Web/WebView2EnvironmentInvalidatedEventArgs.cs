using Microsoft.Web.WebView2.Core;

namespace Client.Common.UI.Controls.Web;

/// <summary>
/// Provides event information for the shared environment invalidated event.
/// </summary>
public sealed class WebView2EnvironmentInvalidatedEventArgs : EventArgs
{
    /// <summary>
    /// Initializes a new instance of the <see cref="WebView2EnvironmentInvalidatedEventArgs"/> class.
    /// </summary>
    /// <param name="staleEnvironment">The environment that was discarded.</param>
    public WebView2EnvironmentInvalidatedEventArgs(CoreWebView2Environment? staleEnvironment)
    {
        // Nullable in the signature, though the holder only raises this with a non-null
        // environment; handlers compare by reference to find views on it.
        StaleEnvironment = staleEnvironment;
    }

    /// <summary>
    /// Gets the environment that was discarded.
    /// </summary>
    public CoreWebView2Environment? StaleEnvironment { get; }
}
