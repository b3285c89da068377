/*
 * Defines a download handler with one method. Its sender and CoreWebView2DownloadStartingEventArgs
 * parameters match the WebView2 DownloadStarting event signature, so the method can be attached
 * directly as that event's handler.
 */
using System.Windows;
using Telvonex.Core;
using Telvonex.Core.Threading;
using Client.Common.Cache;
using Client.Common.Cache.Permission;
using Client.Common.UI.Dialogs;
using Client.Common.UI.UIHelpers;
using Client.Properties;
using JetBrains.Annotations;
using Microsoft.Web.WebView2.Core;
using Microsoft.Web.WebView2.Wpf;
using WindowsClientApi.DeviceHandling.Certificates;
using WindowsClientApi.DeviceHandling.Devices;

namespace Client.Common.UI.Controls.Web
{
    public interface ICustomDownloadHandler
    {
        void HandleDownloadStarting(object sender, CoreWebView2DownloadStartingEventArgs args);
    }
}
