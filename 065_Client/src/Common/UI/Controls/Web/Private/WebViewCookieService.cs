using System;
using System.Collections.Generic;
using System.Linq;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;

namespace Client.Common.UI.Controls.Web.Private;

/// <summary>
/// Tracks live <see cref="IAcsWebBrowser"/> instances so cookies can be deleted across all of
/// them. Cookies live in shared WebView2 profiles, so a purge has to reach every tracked browser.
/// </summary>
[SingleInstance]
internal class WebViewCookieService : IWebViewCookieService
{
    /// <summary>
    /// Weak references let a browser be collected even if it never calls Unregister; dead entries
    /// are pruned on Unregister and DeleteAllCookies.
    /// </summary>
    private readonly Guard<List<WeakReference<IAcsWebBrowser>>> browsers = new();

    /// <inheritdoc/>
    public void Register(IAcsWebBrowser browser)
        => this.browsers.Write(list => list.Add(new WeakReference<IAcsWebBrowser>(browser)));

    /// <inheritdoc/>
    public void Unregister(IAcsWebBrowser browser) => this.browsers.Write(list =>
        list.RemoveAll(wr => !wr.TryGetTarget(out var target) || ReferenceEquals(target, browser)));

    /// <inheritdoc/>
    public void DeleteAllCookies()
    {
        // The snapshot is taken under the guard and the browser calls run outside it, so a
        // browser's DeleteAllCookies never runs while the list is locked.
        var toClear = this.browsers.Write(list =>
        {
            list.RemoveAll(wr => !wr.TryGetTarget(out _));
            // Disposed browsers stay in the list but are skipped; only collected ones are pruned
            // here.
            return list.Select(wr => wr.TryGetTarget(out var b) && !b.IsDisposed ? b : null)
                .Where(b => b is not null)
                .ToList();
        });

        if (toClear.Count == 0)
        {
            Log.Debug("No active browser instances to clear cookies from.");
            return;
        }

        foreach (var b in toClear)
        {
            // The null-forgiving operator is sound because nulls were filtered out above.
            b!.DeleteAllCookies();
        }

        Log.Info($"Cleared cookies from {toClear.Count} active browser instance(s).");
    }
}
