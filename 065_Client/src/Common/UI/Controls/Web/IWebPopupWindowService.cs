/*
 * Defines a service that tracks WPF windows one at a time and closes all of them in a single
 * CloseAll call.
 */
using Microsoft.Web.WebView2.Core;
using Microsoft.Web.WebView2.Wpf;
using System.Windows;
using System.Windows.Threading;
using Telvonex.Core;
using Client.Common.Cache;
using Client.Common.Cache.Permission;
using Client.Common.UI.UIHelpers;
using Newtonsoft.Json;
using JetBrains.Annotations;
using Client.Properties;

namespace Client.Common.UI.Controls.Web
{
    public interface IWebPopupWindowService
    {
        void Track(Window window);

        void CloseAll();
    }
}
