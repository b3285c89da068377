/*
 * Defines an internal handler for WebView2 basic-authentication and server-certificate-error
 * events. It carries an owner window, an optional tab id and a telemetry name, and it hands out a
 * separate resource request handler.
 */
using System;
using System.Security.Cryptography.X509Certificates;
using System.Windows;
using Client.Common.UI.Controls.Web.Private.Handlers;
using Client.Common.UI.Dialogs;
using Client.Common.UI.UIHelpers;
using Microsoft.Web.WebView2.Core;
using Microsoft.Web.WebView2.Wpf;

namespace Client.Common.UI.Controls.Web
{
    /// <summary>
    /// URL/navigation/resource request handling for <see cref="IAcsWebBrowser"/>.
    /// </summary>
    internal interface ICustomRequestHandler
    {
        Window Owner { get; set; }

        Guid? TabId { get; set; }

        string? ComponentTelemetryName { get; set; }

        /// <summary>
        /// Returns the companion ICustomResourceRequestHandler, which carries its own
        /// ComponentTelemetryName.
        /// </summary>
        ICustomResourceRequestHandler GetResourceRequestHandler();

        void HandleBasicAuthenticationRequested(object? sender, CoreWebView2BasicAuthenticationRequestedEventArgs args);

        void HandleServerCertificateErrorDetected(object? sender, CoreWebView2ServerCertificateErrorDetectedEventArgs args);

        /// <summary>
        /// This takes no arguments, so it acts on whatever pending authentication state the handler
        /// itself keeps.
        /// </summary>
        void CancelPendingAuthentication();
    }
}
