using System;
using System.Threading.Tasks;
using Microsoft.Web.WebView2.Core;

namespace Client.Common.UI.Controls.Web.Private
{
    /// <summary>
    /// The keep-alive web view's thin adapter over its controller and core handles.
    /// </summary>
    internal sealed class KeepAliveBrowser : IKeepAliveBrowser, IDisposable
    {
        private readonly CoreWebView2Controller controller;
        private readonly CoreWebView2 core;

        public KeepAliveBrowser(CoreWebView2Controller controller)
        {
            this.controller = controller;
            // The core handle is read once here, so Dispose can unsubscribe from the same instance
            // the handler was attached to.
            core = controller.CoreWebView2;

            core.ProcessFailed += OnProcessFailed;
        }

        public event EventHandler BrowserProcessExited;

        public Task ClearSignInsAsync()
        {
            return core.Profile.ClearBrowsingDataAsync(CoreWebView2BrowsingDataKinds.Cookies);
        }

        public void Dispose()
        {
            // The handler is removed before the controller is closed, because the core no longer
            // accepts an unsubscribe once its controller is closed.
            core.ProcessFailed -= OnProcessFailed;

            controller.Close();
        }

        private void OnProcessFailed(object sender, CoreWebView2ProcessFailedEventArgs args)
        {
            // Other failure kinds are ignored; only an exited browser process is reported.
            if (args.ProcessFailedKind == CoreWebView2ProcessFailedKind.BrowserProcessExited)
            {
                BrowserProcessExited?.Invoke(this, EventArgs.Empty);
            }
        }
    }
}
