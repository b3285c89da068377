/*
 * Defines an internal handler for WebView2 WebResourceRequested events that holds a browser view
 * model and a telemetry name, plus a bool check for deep-link URIs.
 */
using System.Text.Json;
using Client.Common.UI.UIHelpers;
using JetBrains.Annotations;
using Microsoft.Web.WebView2.Core;

namespace Client.Common.UI.Controls.Web
{
    internal interface ICustomResourceRequestHandler
    {
        IWebBrowserViewModel WebBrowserViewModel { get; set; }

        string? ComponentTelemetryName { get; set; }

        void HandleWebResourceRequested(object sender, CoreWebView2WebResourceRequestedEventArgs args);

        bool TryHandleDeepLinkNavigation(string uri);
    }
}
