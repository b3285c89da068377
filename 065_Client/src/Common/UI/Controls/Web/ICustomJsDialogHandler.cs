using System;
using System.Windows;
using Client.Common.Cache;
using Client.Common.Cache.Permission;
using Client.Common.UI.Dialogs;
using Client.Common.UI.UIHelpers;
using Client.Properties;
using Microsoft.Web.WebView2.Core;
using Microsoft.Web.WebView2.Wpf;

namespace Client.Common.UI.Controls.Web
{
    /// <summary>
    /// JS popup ("alert", "confirm", "prompt") handler for <see cref="IAcsWebBrowser"/>.
    /// </summary>
    public interface ICustomJsDialogHandler
    {
        /// <summary>
        /// Gets or sets the owner window for popups opened via JavaScript.
        /// </summary>
        Window Owner { get; set; }

        /// <summary>
        /// Gets or sets the address of the browser (for telemetry purposes).
        /// </summary>
        string Address { get; set; }

        /// <summary>
        /// Gets or sets the tab id of the browser (for telemetry purposes).
        /// </summary>
        Guid? TabId { get; set; }

        /// <summary>
        /// Handles the script dialog opening event.
        /// </summary>
        /// <param name="sender">The underlying WebView2 sender.</param>
        /// <param name="args">The event args.</param>
        void HandleScriptDialogOpening(object sender, CoreWebView2ScriptDialogOpeningEventArgs args);
    }
}
