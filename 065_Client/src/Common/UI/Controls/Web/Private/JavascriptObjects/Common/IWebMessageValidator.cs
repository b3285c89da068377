using System;
using System.Text.Json;
using Client.Common.Cache.Permission;
using JetBrains.Annotations;

namespace Client.Common.UI.Controls.Web.Private.JavascriptObjects.Common;

/// <summary>
/// Security gate for inbound JS-bridge messages.
/// The browser bridge is an attack surface in its own right: web content can post crafted
/// JSON, so every message must pass origin, permission, and shape checks before it reaches a
/// managed method. Each check is extracted here so the ordering and fail-closed behavior of
/// the gate can be verified in isolation from the WebView2 hosting machinery.
/// </summary>
internal interface IWebMessageValidator
{
    /// <summary>
    /// Checks that the message source (as reported by WebView2) originates from the same host
    /// that gave the tab its access. The tab's own address is authoritative — it is refreshed
    /// on every committed navigation — so no bridge can ever widen it. This rejects both cases:
    /// a hostile top level document that iframes the privileged page, and an embedded page that
    /// tries to navigate itself to a privileged origin.
    /// The message source is null when reporting is suppressed (the page itself navigated to a
    /// blocked internal scheme); that is not an error, the message simply cannot be attributed to
    /// a trusted host and is dropped.
    /// </summary>
    bool IsOriginAllowed(string? source, Uri? allowedOrigin);

    /// <summary>
    /// Checks whether the currently authenticated user is allowed to see the restricted
    /// feature. Returning false blocks *incoming* bridge messages only — it gives no guarantee
    /// about outbound host-to-page events, since the host decides when those are sent.
    /// </summary>
    bool HasRequiredPermission(string permissionPropertyName, IUserPermissionsCacheService permissionsCacheService);

    /// <summary>
    /// Parses and validates the message, fail-closed: a message with an unknown permission,
    /// a missing method name, or an unknown method must be rejected, and false is returned.
    /// </summary>
    bool TryParseAndValidateMessage(string json, out WebMessage message);
}
