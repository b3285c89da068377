using System;
using System.Threading.Tasks;
using Telvonex.Core.Logging;
using Telvonex.UI.Components;
using Client.Common.UI.Controls.Web.LocalStorage;

namespace Client.Common.UI.Controls.Web.Private.Navigation;

/// <summary>
/// <see cref="IWebViewNavigationGate"/> backed by <see cref="WebViewHost"/>: serializes the
/// navigation/injection steps onto the UI thread and makes the trigger entry points callable from
/// any thread (re-dispatching when needed).
/// </summary>
internal class WebViewNavigationGate : IWebViewNavigationGate
{
    private readonly WebViewHost host;
    /// <summary>
    /// Each step awaits the previous tail, so steps run one at a time in the order they were
    /// appended.
    /// </summary>
    private Task tail = Task.CompletedTask;

    public WebViewNavigationGate(
        IWebViewScriptTarget target,
        IThemeSelectorService themeSelectorService,
        LocalStorageSettings localStorageSettings,
        Func<Task> reRegisterLocalStorageScriptAsync)
    {
        this.host = new WebViewHost(
            target, themeSelectorService, localStorageSettings, reRegisterLocalStorageScriptAsync);
    }

    /// <inheritdoc />
    public void RegisterInitialThemeScripts() => this.Enqueue(() => this.host.RegisterScriptsAsync());

    /// <inheritdoc />
    public void RequestNavigation(string url)
    {
        this.Enqueue(() =>
        {
            this.host.Navigate(url);
            return Task.CompletedTask;
        });
    }

    /// <inheritdoc />
    public void NotifyThemeChanged() => this.Enqueue(async () =>
    {
        await this.host.RegisterScriptsAsync();
        this.host.Reload();
    });

    /// <inheritdoc />
    public void NotifyInjectedValuesChanged() => this.Enqueue(() => this.host.RegisterScriptsAsync());

    /// <inheritdoc />
    public void NotifyNavigationCompleted() => this.host.NotifyNavigationCompleted();

    private void Enqueue(Func<Task> work)
    {
        if (this.host.IsOnDispatcherThread)
        {
            this.Append(work);
            return;
        }

        // Triggers can fire off the UI thread; hop to the WebView2 control's
        // dispatcher so CoreWebView2 is only ever touched by its owning thread.
        Log.Debug("Web view navigation requested off the dispatcher thread; re-dispatching.");
        // Work queued from another thread is appended only when the dispatcher runs it, so it can
        // land after work enqueued later on the UI thread.
        this.host.BeginOnDispatcherThread(() => this.Append(work));
    }

    private void Append(Func<Task> work)
    {
        this.tail = WebViewNavigationGate.RunAfterAsync(this.tail, work);
    }

    private static async Task RunAfterAsync(Task previous, Func<Task> work)
    {
        // previous never faults because each step catches non-fatal errors, so one failure does
        // not stop later steps.
        await previous;
        try
        {
            await work();
        }
        catch (Exception e) when (e.IsNotFatal())
        {
            Log.Warn($"Web view navigation step failed: {e}");
        }
    }
}
