using System;
using System.Collections.Generic;
using System.Web;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using Client.Application.DeepLinks;
using Microsoft.Web.WebView2.Core;

namespace Client.Common.UI.Controls.Web.Private;

/// <summary>
/// Applies and maintains the WebView2 security hardening settings: the
/// <see cref="CoreWebView2Settings"/> switches, the sub-frame navigation guard, and the
/// hardened popup (deep-link child-window) event handlers.
/// </summary>
/// <remarks>
/// <para>
/// Stateless beyond its constructor-injected dependencies, so it is registered as a singleton.
/// None of the static handler members read instance state, which keeps them safe to attach to
/// each new popup <see cref="CoreWebView2"/> without capturing <c>this</c>.
/// </para>
/// <para>
/// Every member assumes it runs on the WebView2 UI thread, as with all
/// <see cref="CoreWebView2"/> work.
/// </para>
/// </remarks>
[SingleInstance]
internal class WebView2SecuritySettings : IWebView2SecuritySettings
{
    private readonly INavigationSchemeValidator navigationSchemeValidator;
    private readonly ICustomDownloadHandler downloadHandler;
    private readonly IDeepLinkCacheService deepLinkCacheService;

    /// <summary>
    /// Initializes a new instance of the <see cref="WebView2SecuritySettings"/> class.
    /// </summary>
    /// <param name="navigationSchemeValidator">Validates navigation URIs from untrusted content.</param>
    /// <param name="downloadHandler">Routes content-download requests raised by the embedded site.</param>
    /// <param name="deepLinkCacheService">Stores internal deep links raised by the embedded site.</param>
    public WebView2SecuritySettings(
        INavigationSchemeValidator navigationSchemeValidator,
        ICustomDownloadHandler downloadHandler,
        IDeepLinkCacheService deepLinkCacheService)
    {
        this.navigationSchemeValidator = navigationSchemeValidator;
        this.downloadHandler = downloadHandler;
        this.deepLinkCacheService = deepLinkCacheService;
    }

    /// <inheritdoc/>
    public void ApplyHardenedSettings(CoreWebView2 core)
    {
        // Each switch other than reputation checking turns off a browser feature the embedded site
        // could otherwise use to store credentials, open devtools, trigger browser shortcuts or
        // change zoom and navigation by gesture.
        core.Settings.IsPasswordAutosaveEnabled = false;
        core.Settings.IsGeneralAutofillEnabled = false;
        core.Settings.IsStatusBarEnabled = false;
        core.Settings.AreBrowserAcceleratorKeysEnabled = false;
        core.Settings.IsSwipeNavigationEnabled = false;
        core.Settings.IsPinchZoomEnabled = false;
        core.Settings.IsReputationCheckingRequired = true;
        core.Settings.AreDevToolsEnabled = false;
    }

    /// <inheritdoc/>
    public void ApplySubFrameNavigationGuard(CoreWebView2 core)
    {
        // A navigation in a child frame (iframe) does not raise the top-level
        // NavigationStarting event, so an allowed https: embedded site could do
        // window.frames[0].location = 'file://...' to bypass the scheme guard.
        core.FrameCreated += this.OnFrameCreated;
    }

    /// <inheritdoc/>
    public void ApplyPopupEventHandlers(CoreWebView2 core, WebPermissions permissions)
    {
        // The lambda captures this window's permissions so each popup is judged by the grants it
        // was opened with, not a shared value.
        core.PermissionRequested += (_, args) => WebView2SecuritySettings.OnPopupPermissionRequested(
            _,
            args,
            permissions);

        core.ContextMenuRequested += WebView2SecuritySettings.OnContextMenuRequested;
        core.NavigationStarting += this.OnPopupNavigationStarting;
        core.DownloadStarting += this.OnPopupDownloadStarting;
        // Every handler is attached without detaching; calling this twice on one core would run
        // each handler twice.
        core.NewWindowRequested += WebView2SecuritySettings.OnPopupNewWindowRequested;
    }

    private void OnFrameCreated(object? _, CoreWebView2FrameCreatedEventArgs args)
    {
        // Frames are guarded as they are created, so a frame created before the guard was applied
        // gets no handler.
        args.Frame.NavigationStarting += this.OnSubFrameNavigationStarting;

        // Nested frames get the same guard.
        args.Frame.FrameCreated += this.OnFrameCreated;
    }

    /// <summary>
    /// Same scheme check as popup navigation, but without the deep-link branch, so a deep link
    /// inside a frame is judged only by its scheme.
    /// </summary>
    private void OnSubFrameNavigationStarting(object? _, CoreWebView2NavigationStartingEventArgs args)
    {
        if (Uri.TryCreate(args.Uri, UriKind.Absolute, out var uri))
        {
            if (!this.navigationSchemeValidator.IsNavigationSchemeAllowed(uri))
            {
                args.Cancel = true;
                Log.Warn($"Blocked sub frame navigation to disallowed URI scheme '{uri.Scheme}': {args.Uri}");
            }
        }
        else
        {
            // Unparseable URI: cancel rather than allow (fail closed).
            args.Cancel = true;
            Log.Warn($"Blocked sub frame navigation to unparseable URI: {args.Uri}");
        }
    }

    private static void OnPopupPermissionRequested(
        object? _,
        CoreWebView2PermissionRequestedEventArgs args,
        WebPermissions permissions)
    {
        var state = WebViewPermissionDecision.Decide(args.PermissionKind, permissions);
        Log.Debug(
            $"WebView2 popup permission '{args.PermissionKind}' resolved to '{state}' " +
            $"(granted={permissions}).");
        // Kinds absent from the decision table are denied even when permissions grant everything.
        args.State = state;
    }

    private static void OnContextMenuRequested(
        object? _,
        CoreWebView2ContextMenuRequestedEventArgs args)
        => RemoveBlockedItems(args.MenuItems);

    private void OnPopupNavigationStarting(object? _, CoreWebView2NavigationStartingEventArgs args)
    {
        // Deep links are checked before the scheme validator, so a deep-link scheme the validator
        // would reject is still cached instead of blocked.
        if (DeepLinkConfiguration.IsDeepLink(args.Uri))
        {
            args.Cancel = true;
            this.HandleInternalDeepLink(args.Uri);
            return;
        }

        if (Uri.TryCreate(args.Uri, UriKind.Absolute, out var uri))
        {
            if (!this.navigationSchemeValidator.IsNavigationSchemeAllowed(uri))
            {
                args.Cancel = true;
                Log.Warn($"Blocked popup navigation to disallowed URI scheme '{uri.Scheme}': {args.Uri}");
            }
        }
        else
        {
            // Unparseable URI: cancel rather than allow (fail closed).
            args.Cancel = true;
            Log.Warn($"Blocked popup navigation to unparseable URI: {args.Uri}");
        }
    }

    private void HandleInternalDeepLink(string deepLink)
    {
        // Appends with "&" when a query already exists, e.g. "x?a=1" becomes
        // "x?a=1&<source>=<encoded>"; otherwise starts the query with "?".
        var connector = deepLink.Contains('?', StringComparison.Ordinal) ? "&" : "?";
        deepLink = deepLink
            + connector
            + DeepLinkTelemetry.Source
            + "="
            + HttpUtility.UrlEncode(DeepLinkTelemetry.SourceInternal);

        this.deepLinkCacheService.AddDeepLink(deepLink);
    }

    private void OnPopupDownloadStarting(object? _, CoreWebView2DownloadStartingEventArgs args)
        => this.downloadHandler.HandleDownloadStarting(_, args);

    private static void OnPopupNewWindowRequested(object? _, CoreWebView2NewWindowRequestedEventArgs args)
    {
        // Handled with no NewWindow set means no window opens, so popups never chain further.
        args.Handled = true;
        Log.Warn($"Blocked nested popup from hardened popup window (target: {args.Uri}).");
    }

    // Context-menu item names blocked because they let a visitor reach devtools, open a further
    // browser window or tab, or save the page's documents to disk. Other common actions stay
    // available.
    private static readonly HashSet<string> BlockedMenuItems = new(StringComparer.Ordinal)
    {
        "inspectElement",
        "openLinkInNewWindow",
        "openLinkInNewTab",
        "saveAs",
        "savePage",
    };

    /// <summary>
    /// Walks backwards so RemoveAt does not shift items still to be visited; a removed submenu
    /// takes all its children with it.
    /// </summary>
    private static void RemoveBlockedItems(IList<CoreWebView2ContextMenuItem> items)
    {
        for (var i = items.Count - 1; i >= 0; i--)
        {
            if (BlockedMenuItems.Contains(items[i].Name))
            {
                items.RemoveAt(i);
            }
            else
            {
                var children = items[i].Children;
                // The null-conditional check skips items whose Children is null as well as empty
                // lists.
                if (children?.Count > 0)
                {
                    RemoveBlockedItems(children);
                }
            }
        }
    }
}
