/*
 * Holds the three parts of the certificate management dialog as child view models: device
 * certificates, installed device certificates and CA certificates.
 */
using System;
using Telvonex.UI.Mvvm;

namespace Client.Management.Certificate.Management
{
    public class CertificateManagementDialogViewModel : DialogViewModelBase
    {
        public CertificateManagementDialogViewModel(
            Func<DeviceCertificatesControlViewModel> deviceViewModel,
            Func<InstalledDeviceCertificatesControlViewModel> installedDeviceViewModel,
            Func<CACertificatesControlViewModel> certificateAuthorityViewModel)
        {
            // Each factory is invoked exactly once here, so every dialog instance gets its own
            // child view models, which stay fixed for the dialog's lifetime.
            DeviceCertificatesControlViewModel = deviceViewModel();
            InstalledDeviceCertificatesControlViewModel = installedDeviceViewModel();
            CACertificatesControlViewModel = certificateAuthorityViewModel();
        }

        public DeviceCertificatesControlViewModel DeviceCertificatesControlViewModel { get; }

        public InstalledDeviceCertificatesControlViewModel InstalledDeviceCertificatesControlViewModel { get; }

        public CACertificatesControlViewModel CACertificatesControlViewModel { get; }
    }
}
