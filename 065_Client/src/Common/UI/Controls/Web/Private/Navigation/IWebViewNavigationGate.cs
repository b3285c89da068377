/*
 * Defines a gate that receives navigation requests and notifications about theme changes,
 * injected-value changes and completed navigations. It acts through an IWebViewScriptTarget, which
 * exposes readiness, a dispatcher-thread check and marshalling, navigation, reload, and script
 * registration.
 */
using System;

namespace Client.Common.UI.Controls.Web.Private.Navigation;

internal interface IWebViewNavigationGate
{
    void RegisterInitialThemeScripts();

    void RequestNavigation(string url);

    void NotifyThemeChanged();

    void NotifyInjectedValuesChanged();

    void NotifyNavigationCompleted();
}

/// <summary>
/// Minimal command surface needed by <see cref="IWebViewNavigationGate"/>.
/// </summary>
internal interface IWebViewScriptTarget
{
    bool IsReady { get; }

    bool IsOnDispatcherThread { get; }

    void BeginOnDispatcherThread(Action action);

    void Navigate(string url);

    void Reload();

    /// <summary>
    /// The nullable string returned here is the id that RemoveScriptToExecuteOnDocumentCreated
    /// expects.
    /// </summary>
    System.Threading.Tasks.Task<string?> AddScriptToExecuteOnDocumentCreatedAsync(string script);

    void RemoveScriptToExecuteOnDocumentCreated(string scriptId);
}
