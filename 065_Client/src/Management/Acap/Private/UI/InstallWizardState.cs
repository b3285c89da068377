using System;
using System.Collections.Generic;
using CA.Core.Acap;

namespace Client.Management.Acap.Private.UI
{
    /// <summary>
    /// The state of the wizard which can be shared between wizard controls.
    /// </summary>
    internal class InstallWizardState
    {
        /// <summary>Gets or sets the ACAP type.</summary>
        public AcapType AcapType { get; set; } = AcapType.None;

        /// <summary>Initializes a new instance of the <see cref="InstallWizardState"/> class.</summary>
        /// <param name="allSelectedDevices">The devices selected before the wizard was opened.</param>
        public InstallWizardState(IList<InstallWizardDevice> allSelectedDevices)
        {
            // DevicesToProceedInstallationOn stays null until a page sets it. While AcapType is
            // None, install actions match by ApplicationNiceName and compare against
            // LocalFileVersion, or 0.0 if that is unset.
            this.AllSelectedDevices = allSelectedDevices;
        }

        /// <summary>Gets the devices that were selected before the wizard was opened.</summary>
        public IList<InstallWizardDevice> AllSelectedDevices { get; private set; }

        /// <summary>Gets or sets the devices to proceed installation on, filtered from <see cref="AllSelectedDevices"/>.</summary>
        public IList<InstallWizardDevice> DevicesToProceedInstallationOn { get; set; }

        /// <summary>Gets or sets the local path of the Acap installation file.</summary>
        public string LocalApplicationFilePath { get; set; }

        /// <summary>Gets or sets the license type.</summary>
        public LicenseType LicenseType { get; set; }

        /// <summary>Gets or sets the app display name.</summary>
        public string ApplicationNiceName { get; set; }

        /// <summary>Gets or sets the local ACAP file version.</summary>
        public Version LocalFileVersion { get; set; }

        /// <summary>Gets or sets the local installation file Id.</summary>
        public string LocalFileId { get; set; }
    }
}
