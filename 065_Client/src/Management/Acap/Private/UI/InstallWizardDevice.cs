using System.Collections.Generic;
using WindowsClientApi.Common;
using WindowsClientApi.DeviceHandling.Acap;

namespace Client.Management.Acap.Private.UI
{
    /// <summary>
    /// Represents a device in the install wizard.
    /// </summary>
    internal class InstallWizardDevice
    {
        /// <summary>Initializes a new instance of the <see cref="InstallWizardDevice"/> class.</summary>
        public InstallWizardDevice(
            IdDto deviceId,
            string address,
            string macAddress,
            DeviceArchitectureDto deviceArchitecture,
            bool supportsAcaps,
            IReadOnlyList<SupportedAcapDto> supportedAcaps,
            IReadOnlyList<AcapDataDto> installedApplicationData)
        {
            // Everything except LicenseKeyFilePath and DeviceInstallActions is fixed at
            // construction. InstalledApplicationData is searched by exact name to choose between
            // install, upgrade, downgrade and overwrite.
            DeviceId = deviceId;
            Address = address;
            MacAddress = macAddress;
            DeviceArchitecture = deviceArchitecture;
            SupportsAcaps = supportsAcaps;
            SupportedAcaps = supportedAcaps;
            InstalledApplicationData = installedApplicationData;
            // This starts as an empty list rather than null, so actions can be added without a
            // null check. The setter can still replace it.
            DeviceInstallActions = new List<DeviceInstallAction>();
        }

        /// <summary>Gets the device id.</summary>
        public IdDto DeviceId { get; }

        /// <summary>Gets the device address.</summary>
        public string Address { get; }

        /// <summary>Gets the MAC address.</summary>
        public string MacAddress { get; }

        /// <summary>Gets or sets the path to the device's license key file.</summary>
        public string LicenseKeyFilePath { get; set; }

        /// <summary>Gets the installed application data.</summary>
        public IReadOnlyList<AcapDataDto> InstalledApplicationData { get; }

        /// <summary>Gets the device architecture.</summary>
        public DeviceArchitectureDto DeviceArchitecture { get; }

        /// <summary>Gets a value indicating whether the device supports ACAPs.</summary>
        public bool SupportsAcaps { get; }

        /// <summary>Gets the list of supported ACAP types.</summary>
        public IReadOnlyList<SupportedAcapDto> SupportedAcaps { get; }

        /// <summary>Gets or sets the device install actions.</summary>
        public IList<DeviceInstallAction> DeviceInstallActions { get; set; }
    }
}
