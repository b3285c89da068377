/*
 * Opens a web address with the system's default handler through Process.Start, returning false and
 * logging a warning on a non-fatal error.
 */
using System;
using System.Diagnostics;
using Telvonex.Core.Logging;
using static Telvonex.Core.Contracts.Asserter;

namespace Client.Configuration.MyTelvonex.HealthMonitoring.Private
{
    public class BrowserStarter : IBrowserStarter
    {
        public bool TryStarBrowser(Uri address)
        {
            // A null address fails this contract check before any start is attempted.
            Requires(address != null, "Address cannot be null");
            try
            {
                Process.Start(address.ToString());
                return true;
            }
            catch (Exception x)when (x.IsNotFatal())
            {
                Log.Warn($"Could not open web page {address} : {x}");
                return false;
            }
        }
    }
}
