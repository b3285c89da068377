/*
 * Fallback handler that passes the URL to the shell so the system's default browser opens it. It
 * does not track the window, so Finish stays the base no-op, and the return page includes a
 * sign-out link.
 */
using System;
using System.Diagnostics;
using System.Threading.Tasks;
using Telvonex.Core.Logging;

namespace Client.Management.DeviceWarranty.Oauth.Private
{
    internal class BrowserHandlerDefaultBrowser : BrowserHandlerBase
    {
        public override ReturnHtmlSettings ReturnHtmlSettings => new ReturnHtmlSettings { IncludeSignOutLink = true };

        public override async Task<bool> TryOpenAsync(string url)
        {
            var browserTabOpenedSuccessfully = TryOpenDefaultBrowser(url);
            // The launch has already happened synchronously at this point; Yield only makes the
            // method complete asynchronously.
            await Task.Yield();
            return browserTabOpenedSuccessfully;
        }

        private static bool TryOpenDefaultBrowser(string url)
        {
            try
            {
                // Relies on the shell to resolve the URL to its registered handler. Any of the
                // failures caught below is reported as false.
                using (var process = Process.Start(url))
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
