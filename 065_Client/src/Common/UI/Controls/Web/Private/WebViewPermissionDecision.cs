using System.Collections.Generic;
using Microsoft.Web.WebView2.Core;

namespace Client.Common.UI.Controls.Web.Private;

/// <summary>
/// Pure mapping from a <see cref="CoreWebView2PermissionKind"/> request and the granted
/// <see cref="WebPermissions"/> set to the <see cref="CoreWebView2PermissionState"/> to
/// return. Kept here so it is unit-testable without spinning up a real WebView2 control.
/// </summary>
internal static class WebViewPermissionDecision
{
    /// <summary>
    /// Permission kinds not listed here are denied unconditionally.
    /// </summary>
    private static readonly IReadOnlyDictionary<CoreWebView2PermissionKind, WebPermissions> RequiredPermission =
        new Dictionary<CoreWebView2PermissionKind, WebPermissions>
        {
            [CoreWebView2PermissionKind.ClipboardRead] = WebPermissions.ClipboardRead,
            [CoreWebView2PermissionKind.Microphone] = WebPermissions.Microphone,
            [CoreWebView2PermissionKind.Camera] = WebPermissions.Camera,
        };

    /// <summary>
    /// Decides the <see cref="CoreWebView2PermissionState"/> for one permission request.
    /// </summary>
    /// <param name="kind">The permission kind the embedded site is requesting.</param>
    /// <param name="granted">The per-handler permissions that were opted in.</param>
    /// <returns>
    /// <see cref="CoreWebView2PermissionState.Allow"/> only when the requested kind maps to a
    /// permission that is set in <paramref name="granted"/>; otherwise
    /// <see cref="CoreWebView2PermissionState.Deny"/>.
    /// </returns>
    public static CoreWebView2PermissionState Decide(CoreWebView2PermissionKind kind, WebPermissions granted)
        => RequiredPermission.TryGetValue(kind, out var required) && granted.HasFlag(required)
            ? CoreWebView2PermissionState.Allow
            : CoreWebView2PermissionState.Deny;
}
