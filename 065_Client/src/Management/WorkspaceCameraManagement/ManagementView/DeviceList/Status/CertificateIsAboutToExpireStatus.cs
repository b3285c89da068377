/*
 * Status entry in the device list for a device whose certificate is about to expire. It pairs the
 * device with a command for handling certificates and supplies fixed localized short and extended
 * descriptions.
 */
using Telvonex.UI.Mvvm;
using System.Windows.Input;

namespace Client.Management.WorkspaceCameraManagement.ManagementView.DeviceList.Status
{
    public class CertificateIsAboutToExpireStatus : ViewModelBase, IStatusViewModel
    {
        public CertificateIsAboutToExpireStatus(ICommand handleCertificatesCommand, DeviceViewModel deviceViewModel)
        {
            // Both arguments are stored as given, with no null checks.
            HandleCertificatesCommand = handleCertificatesCommand;
            DeviceViewModel = deviceViewModel;
        }

        public ICommand HandleCertificatesCommand { get; private set; }

        public DeviceViewModel DeviceViewModel { get; private set; }

        public string Description
        {
            get => Properties.Resources.DeviceStatus_CertificateIsAboutToExpire;
        }

        public string ExtendedDescription
        {
            get => Properties.Resources.Device_ExtendedStatusDescription_HandleCertificateIsAboutToExpire;
        }
    }
}
