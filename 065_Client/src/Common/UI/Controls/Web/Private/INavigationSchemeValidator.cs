using System;

namespace Client.Common.UI.Controls.Web.Private;

/// <summary>
/// Outcome of classifying a navigation URI against the program's scheme policy.
/// </summary>
internal enum NavigationSchemeDecision
{
    /// <summary>
    /// Allow, ExternalLaunch and Block are the three results ClassifyScheme can return.
    /// </summary>
    Allow,
    ExternalLaunch,
    Block,
}

/// <summary>
/// Maintains the allowed and blocked URI schemes used when navigating inside an embedded
/// WebView2 instance, and provides decision helpers so each call site doesn't have to
/// re-implement the same string comparisons. The allow-set is fixed: ACS-managed schemes
/// only. External hands-off to the OS (the relaxed set) is opt-in.
/// </summary>
internal interface INavigationSchemeValidator
{
    /// <summary>
    /// Returns true when the URI scheme is in the strict allow-list (ACS
    /// managed schemes only). Used for top-level navigations and new-window
    /// requests where blind delegation to ShellExecute would be a security
    /// concern.
    /// </summary>
    bool IsNavigationSchemeAllowed(Uri uri);

    /// <summary>
    /// Returns true when the URI scheme is in the relaxed external-launch
    /// allow-list. Used for sub-frame and similar internal requests where
    /// CoreWebView2.LaunchURIAsync can surface the request to the OS for
    /// dispatch to the user's default mail / phone / file handler.
    /// </summary>
    bool IsExternalLaunchAllowed(Uri uri);

    /// <summary>
    /// Classifies a URI string by scheme extraction before parsing it. Stricter
    /// check than <see cref="IsNavigationSchemeAllowed(Uri)"/> for callers that
    /// reject scriptlet/file-uri abuse patterns up front.
    /// </summary>
    NavigationSchemeDecision ClassifyScheme(string? uri, out Uri? parsedUri);
}
