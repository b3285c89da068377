using System;
using JetBrains.Annotations;

namespace Client.Common.UI.Controls.Web.Private;

/// <summary>
/// Classifies faults that escape WebView2 calls, primarily the ones thrown when the Chromium
/// host process is gone (for example across sleep/hibernate or a display-adapter reset).
/// </summary>
internal interface IWebView2FailureClassifier
{
    /// <summary>
    /// Classifies a fault thrown by a WebView2 call.
    /// </summary>
    WebView2FailureKind Classify(Exception exception);

    /// <summary>
    /// Digs the COM HRESULT out of an exception that may have been wrapped (for example
    /// <see cref="System.Reflection.TargetInvocationException"/> from a JS bridge, or an
    /// <see cref="AggregateException"/> from an awaited task).
    /// </summary>
    int GetRuntimeHResult(Exception exception);
}

/// <summary>
/// Why a WebView2 call failed, from the host application's point of view.
/// </summary>
internal enum WebView2FailureKind
{
    /// <summary>
    /// The browser or its Chromium process is gone. If the host's lifetime has ended
    /// (<see cref="IWindowsAPI.HasShutdownStarted"/>), this is the ordinary teardown
    /// race — just stop. Otherwise, this is not a disposed-object race: the dead browser is still
    /// referenced somewhere (a live VM, a live view host), and the only way out is to discard it.
    /// </summary>
    TeardownRace,

    /// <summary>
    /// The host's lifetime has not ended, but the WebView2 browser instance cannot be used anymore
    /// — its tab must be replaced (or left disabled) before the program continues using it.
    /// </summary>
    BrowserUnusable,

    /// <summary>
    /// The host's lifetime has not ended, but the shared WebView2 ENVIRONMENT is dead — every
    /// browser in the process is affected. Unlike <see cref="BrowserUnusable"/> this is NOT
    /// recoverable without a new environment (a silent Evergreen runtime update swaps the Chromium
    /// instance underneath every environment created after the swap); the program must stop
    /// trying to use it.
    /// </summary>
    EnvironmentUnusable,
}
