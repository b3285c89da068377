using System.Windows;
using Telvonex.Core;
using Client.Common.UI.Controls.Web.Private;
using Microsoft.Web.WebView2.Core;
using Microsoft.Web.WebView2.Wpf;

namespace Client.Common.UI.Controls.Web;

/// <summary>
/// Applies the program-wide WebView2 hardening (devtools disabled, no PDF viewer, no browser
/// accelerator keys, swallow space-key page-down) and a conservative NewWindowRequested handler
/// that defers all popups to the host application.
/// </summary>
public interface IWebView2SecuritySettings
{
    /// <summary>
    /// Applies the hardened settings that should be in place before any navigation completes.
    /// </summary>
    void ApplyHardenedSettings(CoreWebView2 core);

    /// <summary>
    /// Installs the NewWindowRequested and WindowCloseRequested handlers that translate popup
    /// requests into native popup windows (when embedding is permitted) or external browser launches.
    /// </summary>
    void ApplyPopupEventHandlers(CoreWebView2 core, WebPermissions permissions);

    /// <summary>
    /// Installs event handlers that guard sub-frame navigation against schemes that must not escape
    /// the hardened browsing context.
    /// </summary>
    void ApplySubFrameNavigationGuard(CoreWebView2 core);
}
