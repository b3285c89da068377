using System.Windows;
using Telvonex.Core;
using Client.Common.UI.Controls.Web.Private.Navigation;
using Client.Common.UI.DragAndDrop;
using Client.Common.UI.UIHelpers;
using Client.Views.Tab;
using JetBrains.Annotations;
using Microsoft.Web.WebView2.Core;
using Microsoft.Xaml.Behaviors;

namespace Client.Common.UI.Controls.Web.Private.Behaviors;

/// <summary>
/// What the behavior should do when a recoverable WebView2 fault ("browser unusable") is reported.
/// </summary>
internal enum WebBrowserFailureResponse
{
    /// <summary>
    /// Do nothing; leave the currently selected failure response in place.
    /// </summary>
    Ignore,

    /// <summary>
    /// Disable the embedded browser and perform the actual discard through
    /// <see cref="IAcsWebBrowser.BecameUnusable"/>.
    /// </summary>
    Discard,

    /// <summary>
    /// Disable the broken browser and navigate to <see cref="WebViewVirtualHost.ErrorPath"/> in its place.
    /// </summary>
    Replace,

    /// <summary>
    /// Replace the broken browser with <see cref="WebViewVirtualHost.ErrorPath"/>, disable it, and report
    /// the issue to the user.
    /// </summary>
    ReportToUser,
}

/// <summary>
/// Internal state machine for WebView2 browser setup, navigation, and failure recovery.
/// </summary>
internal enum WebBrowserSetupState
{
    /// <summary>
    /// No browser or environment re-initialization is running.
    /// </summary>
    None,

    /// <summary>
    /// The current tab is performing its initial WebView2 environment and navigation setup.
    /// </summary>
    Initializing,

    /// <summary>
    /// A WebView2 environment swap is restoring the last navigation state for each tab.
    /// </summary>
    Reinitializing,

    /// <summary>
    /// The last setup completed and the browser is available for use.
    /// </summary>
    Initialized,

    /// <summary>
    /// Setup failed permanently and the UI should show the setup error state.
    /// </summary>
    Unusable,
}
