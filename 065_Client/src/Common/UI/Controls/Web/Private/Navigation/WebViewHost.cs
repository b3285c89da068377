using System;
using System.Threading.Tasks;
using Telvonex.Core.Logging;
using Telvonex.UI.Components;
using Client.Common.UI.Controls.Web.LocalStorage;
using Client.Themes.Constants;

namespace Client.Common.UI.Controls.Web.Private.Navigation;

/// <summary>
/// Navigation/injection controller for the WebView2 control. Owns where the browser is told to
/// go and which bootstrap scripts it loads, decoupled from <c>WebViewModel</c> so it is testable.
/// Injection state lives here; <c>WebViewModel</c> only delegates.
/// </summary>
internal class WebViewHost
{
    private readonly IWebViewScriptTarget target;
    private readonly IThemeSelectorService themeSelectorService;
    private readonly LocalStorageSettings localStorageSettings;
    private readonly Func<Task> reRegisterLocalStorageScriptAsync;

    private string? activeNavigationUrl;
    private string? themeInjectionScriptId;

    public WebViewHost(
        IWebViewScriptTarget target,
        IThemeSelectorService themeSelectorService,
        LocalStorageSettings localStorageSettings,
        Func<Task> reRegisterLocalStorageScriptAsync)
    {
        this.target = target;
        this.themeSelectorService = themeSelectorService;
        this.localStorageSettings = localStorageSettings;
        this.reRegisterLocalStorageScriptAsync = reRegisterLocalStorageScriptAsync;
    }

    /// <summary>
    /// Gets a value indicating whether the caller is on the WebView2 control's dispatcher thread.
    /// </summary>
    public bool IsOnDispatcherThread => this.target.IsOnDispatcherThread;

    /// <summary>
    /// Theme injection also stays off for devices flagged as non-VAPIX, even when the theme setting
    /// is on.
    /// </summary>
    private bool IsThemeInjectionEnabled =>
        this.localStorageSettings.IsSetThemeEnabled && !this.localStorageSettings.IsConnectedToNonVapixDevice;

    /// <summary>
    /// Invokes <paramref name="action"/> on the WebView2 control's UI thread, guarded against disposal.
    /// </summary>
    /// <param name="action">The continuation to marshal.</param>
    public void BeginOnDispatcherThread(Action action) => this.target.BeginOnDispatcherThread(action);

    /// <summary>
    /// Registers the theme-sync and local-storage bootstrap scripts.
    /// </summary>
    public async Task RegisterScriptsAsync()
    {
        // The theme script is registered before the local-storage script, so on each new document
        // it runs first.
        await this.UpdateThemeInjectionScriptAsync();
        await this.reRegisterLocalStorageScriptAsync();
    }

    /// <summary>
    /// Navigates the WebView2 instance to the provided URL, gated against redundant navigations.
    /// </summary>
    public void Navigate(string url)
    {
        if (!this.target.IsReady)
        {
            return;
        }

        // Idempotent: skip when the WebView2 document is already (being) driven to this URL.
        if (string.Equals(this.activeNavigationUrl, url, StringComparison.Ordinal))
        {
            return;
        }

        // Only http, https and about URIs are allowed, so the embedded browser
        // cannot be pointed at local files.
        if (!Uri.TryCreate(url, UriKind.Absolute, out var uri)
            || (uri.Scheme != Uri.UriSchemeHttps && uri.Scheme != Uri.UriSchemeHttp
                && uri.Scheme != "about"))
        {
            Log.Warn($"Blocked navigation to non-web URI: {url}");
            return;
        }

        this.activeNavigationUrl = url;

        this.target.Navigate(url);
    }

    /// <summary>
    /// Reloads the active document so an updated theme script takes effect.
    /// </summary>
    public void Reload()
    {
        if (!this.target.IsReady)
        {
            return;
        }

        // Only reload when a theme script has been registered.
        if (this.themeInjectionScriptId is not null)
        {
            this.target.Reload();
        }
    }

    /// <summary>
    /// Clears the in-flight navigation suppression, allowing the next <see cref="Navigate"/> call
    /// with any URI to proceed.
    /// </summary>
    public void NotifyNavigationCompleted() => this.activeNavigationUrl = null;

    private async Task UpdateThemeInjectionScriptAsync()
    {
        if (!this.target.IsReady)
        {
            return;
        }

        if (!this.IsThemeInjectionEnabled)
        {
            if (this.themeInjectionScriptId is not null)
            {
                this.target.RemoveScriptToExecuteOnDocumentCreated(this.themeInjectionScriptId);
                this.themeInjectionScriptId = null;
            }

            return;
        }

        // The script only takes effect on documents created after registration, which is why a
        // theme change calls Reload afterwards.
        var newScriptId = await this.target.AddScriptToExecuteOnDocumentCreatedAsync(this.GetThemeInjectionScript());

        // Remove only after registering the replacement, so there is never a window in
        // which a page commit runs with no theme registered.
        if (this.themeInjectionScriptId is not null)
        {
            this.target.RemoveScriptToExecuteOnDocumentCreated(this.themeInjectionScriptId);
        }

        this.themeInjectionScriptId = newScriptId;
    }

    private string GetThemeInjectionScript()
    {
        var isDark = NameHelper.IsDarkTheme(this.themeSelectorService.SelectedTheme);
        var theme = isDark ? "dark" : "light";
        var backgroundColor = isDark ? "#2B2B2B" : "#FFFFFF";

        // Braces are doubled to escape the interpolated string; the try/catch keeps pages where
        // localStorage access throws from failing.
        return $"(function(){{try{{" +
                   $"localStorage.setItem('cssTheme','{theme}');" +
                   $"localStorage.setItem('theme','{theme}');" +
                   $"if(document.documentElement){{document.documentElement.style.backgroundColor='{backgroundColor}';}}" +
               $"}}catch(e){{}}}})();";
    }
}
