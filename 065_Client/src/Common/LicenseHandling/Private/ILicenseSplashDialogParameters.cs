using Telvonex.ClientCommunication.Servers;
using WindowsClientApi.Common;

namespace Client.Common.LicenseHandling.Private
{
    /// <summary>
    /// Interface for license settings parameters.
    /// </summary>
    public interface ILicenseSplashDialogParameters
    {
        /// <summary>
        /// Gets or sets server id.
        /// </summary>
        ServerId ServerId { get; set; }

        /// <summary>
        /// Gets or sets server name.
        /// </summary>
        string ServerName { get; set; }

        /// <summary>
        /// Gets or sets license status.
        /// </summary>
        LicenseStatus LicenseStatus { get; set; }
    }
}
