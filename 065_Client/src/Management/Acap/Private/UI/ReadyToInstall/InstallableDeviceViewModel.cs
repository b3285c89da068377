/*
 * Holds one target device's identity, address, MAC address and planned install action, and turns
 * that action into a localized message for display. Every value is set once in the constructor and
 * read through getter-only properties, so an instance never changes after it is built.
 */
using Telvonex.Core.Contracts;
using Telvonex.UI.Mvvm;
using Client.Management.Acap.Private.UI.Devices;
using Client.Properties;
using WindowsClientApi.Common;

namespace Client.Management.Acap.Private.UI.ReadyToInstall
{
    internal class InstallableDeviceViewModel : ViewModelBase, IDeviceViewModel
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="InstallableDeviceViewModel"/> class.
        /// </summary>
        public InstallableDeviceViewModel(IdDto deviceId, string address, string macAddress, InstallAction installAction)
        {
            DeviceId = deviceId;
            Address = address;
            MacAddress = macAddress;
            InstallAction = installAction;
        }

        #region Properties

        public IdDto DeviceId { get; }

        public string Address { get; }

        public string MacAddress { get; }

        public InstallAction InstallAction { get; }

        /// <summary>
        /// The text is chosen fresh on each read by switching on InstallAction, and each of the
        /// five known actions maps to its own resource string, for example Downgrade maps to
        /// InstallableDeviceViewModel_Downgrade.
        /// </summary>
        public string Information
        {
            get
            {
                switch (InstallAction)
                {
                    case InstallAction.Downgrade:
                        return Resources.InstallableDeviceViewModel_Downgrade;
                    case InstallAction.Install:
                        return Resources.InstallableDeviceViewModel_Install;
                    case InstallAction.Overwrite:
                        return Resources.InstallableDeviceViewModel_Overwrite;
                    case InstallAction.Upgrade:
                        return Resources.InstallableDeviceViewModel_Upgrade;
                    case InstallAction.Unsupported:
                        return Resources.InstallableDeviceViewModel_Unsupported;
                    default:
                        // Any value outside the five listed actions makes this getter throw rather
                        // than return a blank or wrong message.
                        throw Asserter.FailException("Invalid action");
                }
            }
        }

        #endregion
    }
}
