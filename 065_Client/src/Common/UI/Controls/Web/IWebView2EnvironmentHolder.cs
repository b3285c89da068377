using System;
using System.Threading.Tasks;
using Microsoft.Web.WebView2.Core;

namespace Client.Common.UI.Controls.Web;

/// <summary>
/// Holds the app-scoped WebView2 environment and the keep-alive browser attached to it.
/// </summary>
public interface IWebView2EnvironmentHolder
{
    /// <summary>
    /// Raised when the held environment has been invalidated.
    /// </summary>
    event EventHandler<WebView2EnvironmentInvalidatedEventArgs>? EnvironmentInvalidated;

    /// <summary>
    /// Gets a value indicating whether an environment can be provided.
    /// </summary>
    bool CanProvideEnvironment { get; }

    /// <summary>
    /// Initializes the holder.
    /// </summary>
    Task InitializeAsync();

    /// <summary>
    /// Gets the current environment.
    /// </summary>
    /// <returns>A task with the environment.</returns>
    Task<CoreWebView2Environment> GetEnvironmentAsync();

    /// <summary>
    /// Marks the given environment as no longer usable.
    /// </summary>
    /// <param name="staleEnvironment">The environment that has stopped working.</param>
    void InvalidateEnvironment(CoreWebView2Environment staleEnvironment);

    /// <summary>
    /// Reports that the given environment has been used successfully.
    /// </summary>
    /// <param name="provenEnvironment">The environment that is known to work.</param>
    void NotifyEnvironmentIsWorking(CoreWebView2Environment provenEnvironment);

    /// <summary>
    /// Closes the keep-alive browser.
    /// </summary>
    void CloseKeepAliveBrowser();

    /// <summary>
    /// Clears the sign-ins held by the browser.
    /// </summary>
    Task ClearBrowserSignInsAsync();

    /// <summary>
    /// Stops the holder.
    /// </summary>
    Task StopAsync();
}
