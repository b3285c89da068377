using Telvonex.ClientCommunication.Servers;

namespace Client.Common.LicenseHandling
{
    /// <summary>
    /// Splash for one server's license status. Only one server is shown at a time, given by
    /// CurrentDisplayedServer, so showing another server replaces the current one while
    /// IsSplashOpen stays true.
    /// </summary>
    public interface ISplashService
    {
        /// <summary>
        /// Gets a value that indicates if the splash is currently open.
        /// </summary>
        bool IsSplashOpen { get; }

        /// <summary>
        /// Gets server id for the current server displayed in splash
        /// </summary>
        ServerId CurrentDisplayedServer { get; }

        /// <summary>
        /// Show spash for current license status for server.
        /// </summary>
        /// <param name="licenseStatus">License status</param>
        /// <param name="serverName">Server name</param>
        void Show(LicenseStatus licenseStatus, string serverName);
    }
}
