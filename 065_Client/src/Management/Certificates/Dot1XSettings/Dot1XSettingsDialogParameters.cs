namespace Client.Management.Certificates.Dot1XSettings
{
    using System.Collections.Generic;

    using Client.Management.WorkspaceCameraManagement.ManagementView.DeviceList;

    /// <summary>
    /// Input for the 802.1X settings dialog: the chosen devices and the certificates that can be
    /// picked. Both lists are stored as passed in.
    /// </summary>
    public class Dot1XSettingsDialogParameters
    {
        public Dot1XSettingsDialogParameters(
            IReadOnlyList<DeviceViewModel> devices,
            IReadOnlyList<CertificateViewModel> certificates)
        {
            this.Devices = devices;
            this.Certificates = certificates;
        }

        public IReadOnlyList<DeviceViewModel> Devices { get; }

        public IReadOnlyList<CertificateViewModel> Certificates { get; }
    }
}
