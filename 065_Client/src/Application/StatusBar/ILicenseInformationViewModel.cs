using System.Windows.Input;

namespace Client.Application.StatusBar
{
    /// <summary>
    /// Status-bar item that shows license information.
    /// </summary>
    public interface ILicenseInformationViewModel
    {
        /// <summary>
        /// True when some licenses are about to expire.
        /// </summary>
        bool HasExpiringLicenses { get; }

        ICommand OpenLicenseManagementCommand { get; }

        ICommand RenewLicensesCommand { get; }

        /// <summary>
        /// True when any connected server has no license.
        /// </summary>
        bool HasUnlicensedServers { get; }

        /// <summary>
        /// Names of the servers without a license, shown as one string.
        /// </summary>
        string UnlicensedServerNames { get; }
    }
}
