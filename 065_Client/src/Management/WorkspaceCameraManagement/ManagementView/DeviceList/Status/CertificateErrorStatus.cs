/*
 * Status entry for a device whose certificate is untrusted. It exposes the device and the command
 * that handles the certificate, both passed in and fixed at construction. Its short and extended
 * descriptions are localized resource texts read on each access.
 */
namespace Client.Management.WorkspaceCameraManagement.ManagementView.DeviceList.Status
{
    using System.Windows.Input;

    using Telvonex.UI.Mvvm;

    using Client.Properties;

    public class CertificateErrorStatus : ViewModelBase, IStatusViewModel
    {
        public CertificateErrorStatus(
            ICommand handleCertificateCommand,
            DeviceViewModel deviceViewModel)
        {
            this.HandleCertificateCommand = handleCertificateCommand;
            this.DeviceViewModel = deviceViewModel;
        }

        public ICommand HandleCertificateCommand { get; private set; }

        public DeviceViewModel DeviceViewModel { get; private set; }

        public string Description => Resources.DeviceStatus_UntrustedCertificate;

        public string ExtendedDescription => Resources.Device_ExtendedStatusDescription_CertificateUnknown;
    }
}
