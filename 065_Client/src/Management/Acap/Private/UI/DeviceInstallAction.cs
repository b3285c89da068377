using CA.Core.Acap;
using System;

namespace Client.Management.Acap.Private.UI
{
    /// <summary>
    /// Represents the install action for a device.
    /// </summary>
    internal class DeviceInstallAction
    {
        /// <summary>Initializes a new instance of the <see cref="DeviceInstallAction"/> class.</summary>
        /// <param name="deviceId">The device id.</param>
        /// <param name="acapType">The type of ACAP application.</param>
        /// <param name="installVersion">The version to be installed on the device.</param>
        /// <param name="action">The install action.</param>
        public DeviceInstallAction(int deviceId, AcapType acapType, Version installVersion, InstallAction action)
        {
            // DeviceId is the numeric Id from the device's IdDto. For Unsupported actions
            // InstallVersion is 0.0 rather than a real version.
            this.DeviceId = deviceId;
            this.Action = action;
            this.AcapType = acapType;
            this.InstallVersion = installVersion;
        }

        /// <summary>Gets the device id.</summary>
        public int DeviceId { get; }

        /// <summary>Gets the device action.</summary>
        public InstallAction Action { get; }

        /// <summary>Gets the ACAP type.</summary>
        public AcapType AcapType { get; }

        /// <summary>Gets the version to be installed.</summary>
        public Version InstallVersion { get; }
    }
}
