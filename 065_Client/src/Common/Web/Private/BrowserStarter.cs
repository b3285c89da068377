/*
 * Opens a web address with its shell-registered handler and reports success as a bool. Launch
 * failures are logged and return false instead of propagating.
 */
using System;
using System.ComponentModel;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;

namespace Client.Common.Web.Private
{
    public class BrowserStarter : IBrowserStarter
    {
        public bool TryStartBrowser(Uri address)
        {
            // A null address is a caller error, not a launch failure.
            Asserter.Requires(address != null, "Address cannot be null");

            try
            {
                // UseShellExecute lets the shell open the URL with its registered handler instead
                // of trying to run it as an executable.
                System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(address.ToString()) { UseShellExecute = true });
                return true;
            }
            catch (Exception e) when (e.IsNotFatal())
            {
                Log.Warn($"Could not open web page {address} : {e}");
                return false;
            }
            catch (Win32Exception e)
            {
                Log.Warn($"Could not open web page {address} : {e}");
                return false;
            }
        }
    }
}
