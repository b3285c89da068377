using Telvonex.Core;
using Microsoft.Web.WebView2.Core;
using Microsoft.Web.WebView2.Wpf;

namespace Client.Common.UI.Controls.Web
{
    /// <summary>
    /// Context menu handling for <see cref="IAcsWebBrowser"/>.
    /// </summary>
    public interface ICustomMenuHandler
    {
        /// <inheritdoc cref="IAcsWebBrowser.IsContextMenuEnabled"/>
        bool IsContextMenuEnabled { get; set; }

        /// <summary>
        /// Handles the WebView2 context menu request.
        /// </summary>
        /// <param name="sender">The underlying WebView2 instance.</param>
        /// <param name="args">The details of the context menu request.</param>
        void HandleContextMenuRequested(object sender, CoreWebView2ContextMenuRequestedEventArgs args);
    }
}
