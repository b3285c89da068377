using System;
using System.Runtime.Versioning;
using System.Threading.Tasks;
using Telvonex.Core.Threading.CrashOnFaulted;
using Microsoft.Web.WebView2.Core;
using Microsoft.Web.WebView2.Wpf;

namespace Client.Common.UI.Controls.Web.Private.Navigation;

/// <summary>
/// Production <see cref="IWebViewScriptTarget"/>: <see cref="BeginOnDispatcherThread"/> hops to
/// the WebView2 control's dispatcher so call sites stay safe off the UI thread. The
/// <see cref="CoreWebView2"/> is resolved per-call via <c>getBrowser</c> rather than cached.
/// </summary>
[SupportedOSPlatform("Windows")]
internal class WebView2ScriptTarget : IWebViewScriptTarget
{
    private readonly WebView2 webView2;
    private readonly Func<CoreWebView2?> getBrowser;
    /// <summary>
    /// Disposal is read through a delegate so each call sees the owner's current state.
    /// </summary>
    private readonly Func<bool> isDisposed;

    public WebView2ScriptTarget(WebView2 webView2, Func<CoreWebView2?> getBrowser, Func<bool> isDisposed)
    {
        this.webView2 = webView2;
        this.getBrowser = getBrowser;
        this.isDisposed = isDisposed;
    }

    /// <inheritdoc />
    public bool IsReady => !this.isDisposed() && this.getBrowser() is not null;

    /// <inheritdoc />
    public bool IsOnDispatcherThread => this.webView2.Dispatcher.CheckAccess();

    /// <inheritdoc />
    public void BeginOnDispatcherThread(Action action)
    {
        // The disposal check runs both before queuing and again on the dispatcher, because
        // disposal can happen in between.
        if (this.isDisposed())
        {
            return;
        }

        // Wrap so a continuation queued before disposal doesn't touch the disposed control.
        this.webView2.Dispatcher.BeginInvoke(() =>
        {
            if (this.isDisposed())
            {
                return;
            }

            // An exception from the action faults the dispatcher task, and CrashOnFaulted surfaces
            // it instead of leaving it unobserved.
            action();
        }).Task.CrashOnFaulted();
    }

    /// <inheritdoc />
    public void Navigate(string url) => this.getBrowser()?.Navigate(url);

    /// <inheritdoc />
    public void Reload() => this.getBrowser()?.Reload();

    /// <inheritdoc />
    public async Task<string?> AddScriptToExecuteOnDocumentCreatedAsync(string script)
    {
        var core = this.getBrowser();
        // Returns null when no browser exists; WebViewHost then stores null, as if no theme script
        // were registered.
        return core is null ? null : await core.AddScriptToExecuteOnDocumentCreatedAsync(script);
    }

    /// <inheritdoc />
    public void RemoveScriptToExecuteOnDocumentCreated(string scriptId)
        => this.getBrowser()?.RemoveScriptToExecuteOnDocumentCreated(scriptId);
}
