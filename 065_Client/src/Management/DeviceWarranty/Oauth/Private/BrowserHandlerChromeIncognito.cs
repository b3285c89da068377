/*
 * Opens the login URL in a Chrome incognito window and tries to identify that window's process so
 * it can be closed once the login finishes. It compares main windows before and after the launch;
 * when exactly one new window appears, Finish later asks it to close.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using Telvonex.Core.Logging;

namespace Client.Management.DeviceWarranty.Oauth.Private
{
    internal class BrowserHandlerChromeIncognito : BrowserHandlerBase
    {
        private Process latestOpenedBrowserWindowProcess;

        public override ReturnHtmlSettings ReturnHtmlSettings =>
            new ReturnHtmlSettings { IncludeSignOutLink = false };

        public override async Task<bool> TryOpenAsync(string url)
        {
            var mainWindowHandlesBeforeTryToFetchBrowser = GetAllNonEmptyMainWindowHandles();
            var browserTabOpenedSuccessfully = TryOpenChromeIncognito(url);
            if (!browserTabOpenedSuccessfully)
            {
                return false;
            }

            // Waits two seconds for the new window to appear before comparing. A slower start
            // leaves no process recorded.
            await Task.Delay(TimeSpan.FromSeconds(2.0));
            var newBrowserWindowProcesses = GetProcessesWithNonEmptyMainWindowHandles(mainWindowHandlesBeforeTryToFetchBrowser);
            var countOfNewBrowserWindowProcesses = newBrowserWindowProcesses.Count();
            // With zero or several new windows nothing is recorded, Finish has nothing to close,
            // and the open still counts as successful.
            if (countOfNewBrowserWindowProcesses == 1)
            {
                this.latestOpenedBrowserWindowProcess = newBrowserWindowProcesses[0];
            }

            return true;
        }

        public override void Finish()
        {
            try
            {
                // CloseMainWindow only sends a close request. It throws InvalidOperationException
                // when the process has already exited, which is logged and ignored.
                this.latestOpenedBrowserWindowProcess?.CloseMainWindow();
            }
            catch (System.InvalidOperationException ex)
            {
                Log.Debug("InvalidOperationException {0}", ex);
            }

            this.latestOpenedBrowserWindowProcess = null;
        }

        private static bool TryOpenChromeIncognito(string url)
        {
            try
            {
                // The returned Process is disposed at once because the window is found by
                // comparing handles instead. A missing chrome.exe surfaces as an exception below
                // and returns false, so the next handler is tried.
                using (var process = Process.Start("chrome.exe", " --incognito " + url))
                {
                    return true;
                }
            }
            catch (ObjectDisposedException ex)
            {
                Log.Debug("ObjectDisposedException {0}", ex);
                return false;
            }
            catch (InvalidOperationException ex)
            {
                Log.Debug("InvalidOperationException {0}", ex);
                return false;
            }
            catch (System.ComponentModel.Win32Exception ex)
            {
                Log.Debug("Win32Exception {0}", ex);
                return false;
            }
            catch (System.IO.FileNotFoundException ex)
            {
                Log.Debug("FileNotFoundException {0}", ex);
                return false;
            }
        }
    }
}
