using System;
using System.Windows;
using Client.Common.Cache;
using Client.Common.UI.Controls.Web.Private;
using Client.Common.UI.UIHelpers;
using Microsoft.Web.WebView2.Core;
using Microsoft.Web.WebView2.Wpf;

namespace Client.Common.UI.Controls.Web
{
    /// <summary>
    /// Web popup handling for <see cref="IAcsWebBrowser"/>.
    /// </summary>
    public interface ICustomLifeSpanHandler
    {
        /// <inheritdoc cref="IAcsWebBrowser.OnPopupOpened"/>
        event EventHandler<PopupOpenedEventArgs> OnPopupOpened;

        /// <inheritdoc cref="IAcsWebBrowser.OnPopupClosed"/>
        event EventHandler OnPopupClosed;

        /// <inheritdoc cref="IAcsWebBrowser.IsEmbeddingPopups"/>
        bool IsEmbeddingPopups { get; set; }

        /// <inheritdoc cref="IAcsWebBrowser.HasFixedNavigationBar"/>
        bool HasFixedNavigationBar { get; set; }

        /// <summary>
        /// Gets or sets the base host address of the owning browser (for top-level navigation protection).
        /// </summary>
        string? BaseHost { get; set; }

        /// <summary>
        /// Gets or sets the permissions that newly spawned popup windows should start with.
        /// </summary>
        WebPermissions PopupPermissions { get; set; }

        /// <summary>
        /// Gets or sets the browser session used when spawning popup windows.
        /// </summary>
        BrowserSession? Session { get; set; }

        /// <summary>
        /// Handles a new window request originating from the WebView2 control.
        /// </summary>
        /// <param name="sender">The underlying WebView2 instance.</param>
        /// <param name="args">The details of the new window request.</param>
        /// <remarks>For internal dev tools, we allow the base behavior to run to support opening the new window via WebView2.</remarks>
        void HandleNewWindowRequested(object? sender, CoreWebView2NewWindowRequestedEventArgs args);

        /// <summary>
        /// Handles closing a window issued from the WebView2 control.
        /// </summary>
        /// <param name="sender">The underlying WebView2 instance.</param>
        /// <param name="args">Unused.</param>
        void HandleWindowCloseRequested(object? sender, object? args);
    }
}
