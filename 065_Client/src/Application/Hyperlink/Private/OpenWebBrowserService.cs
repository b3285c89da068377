/*
 * Opens an address in the default browser. The string goes through UriBuilder, and the absolute
 * URI is handed to the OS shell. A malformed address is logged at debug level and a launch failure
 * as a warning. Other exceptions propagate to the caller.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using Telvonex.Core.Logging;

namespace Client.Application.Hyperlink.Private 
{
    internal class OpenWebBrowserService : IOpenWebBrowserService 
    {
        public void OpenBrowser(string address) 
        {
            try 
            {
                Log.Info($"ControlEvent - Opening webpage ({address}) in browser.");
                // UriBuilder supplies the http scheme when the string has none, so a bare host
                // name still yields an absolute URI.
                var uriAddress = new UriBuilder(address);
                // UseShellExecute = true makes the shell open the URI with its registered handler
                // instead of trying to run it as an executable.
                Process.Start(new ProcessStartInfo(uriAddress.Uri.AbsoluteUri) { UseShellExecute = true });
            } 
            catch (UriFormatException error) 
            {
                Log.Debug($"Could not create Uri from string. {error}");
            } 
            catch (Win32Exception error) 
            {
                Log.Warn($"Error launching a web page in the default browser: {error}");
            }
        }
    }
}
