/*
 * Mutable property bag giving the splash dialog the server id, server name and license status to
 * display.
 */
using Telvonex.ClientCommunication.Servers;

namespace Client.Common.LicenseHandling.Private
{
    internal class LicenseSplashDialogParameters : ILicenseSplashDialogParameters
    {
        public ServerId ServerId { get; set; }

        public string ServerName { get; set; }

        public LicenseStatus LicenseStatus { get; set; }
    }
}
