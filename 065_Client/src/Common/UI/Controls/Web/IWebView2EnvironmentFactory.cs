using System.Threading.Tasks;
using Microsoft.Web.WebView2.Core;

namespace Client.Common.UI.Controls.Web;

/// <summary>
/// Boundary in front of <see cref="CoreWebView2Environment.CreateAsync(string, string, CoreWebView2EnvironmentOptions)"/>
/// and the keep-alive window, so the app-scoped WebView2/Chromium state can be swapped out from
/// under views that are already bound to the previous environment (for example after a silent
/// runtime update).
/// </summary>
public interface IWebView2EnvironmentFactory
{
    /// <summary>
    /// Gets a value indicating whether the WebView2 runtime is installed and usable. When this is
    /// false, <see cref="CreateAsync"/> throws.
    /// </summary>
    bool IsRuntimeAvailable { get; }

    /// <summary>
    /// Creates a new CoreWebView2 environment backed by a fresh Chromium host instance. A new
    /// environment is used (rather than <see cref="CoreWebView2Environment.CreateWithOptionsAsync(string, string, CoreWebView2EnvironmentOptions)"/>)
    /// because the latter returns the process-wide shared environment if one already exists, which
    /// is exactly what has to be replaced when you want to swap Chromium out.
    /// </summary>
    /// <param name="userDataFolder">The user data folder to use.</param>
    /// <param name="options">The environment options to use.</param>
    /// <returns>A task with the created environment.</returns>
    Task<CoreWebView2Environment> CreateAsync(string userDataFolder, CoreWebView2EnvironmentOptions options);

    /// <summary>
    /// Creates a hidden WPF <c>Window</c> that hosts a WebView2 anchor instance.
    /// </summary>
    /// <param name="environment">The environment to attach to.</param>
    /// <returns>A task with the keep-alive browser.</returns>
    Task<IKeepAliveBrowser> CreateKeepAliveBrowserAsync(CoreWebView2Environment environment);
}
