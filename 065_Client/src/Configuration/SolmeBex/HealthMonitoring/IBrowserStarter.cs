/*
 * Declares opening a browser at an address, returning whether it succeeded.
 */
using System;

namespace Client.Configuration.SolmeBex.HealthMonitoring
{
    public interface IBrowserStarter
    {
        bool TryStarBrowser(Uri address);
    }
}
