/*
 * Status entry for a device whose certificate was not found. It exposes the device and the command
 * for handling missing HTTPS, both supplied by the caller and fixed at construction. Its short and
 * extended descriptions are localized resource texts read on each access.
 */
namespace Client.Management.WorkspaceCameraManagement.ManagementView.DeviceList.Status
{
    using System.Windows.Input;

    using Telvonex.UI.Mvvm;

    using Client.Properties;

    public class MissingHttpsErrorStatus : ViewModelBase, IStatusViewModel
    {
        public MissingHttpsErrorStatus(
            ICommand handleMissingHttpsCommand,
            DeviceViewModel deviceViewModel)
        {
            this.HandleMissingHttpsCommand = handleMissingHttpsCommand;
            this.DeviceViewModel = deviceViewModel;
        }

        public ICommand HandleMissingHttpsCommand { get; private set; }

        public DeviceViewModel DeviceViewModel { get; private set; }

        public string Description => Resources.DeviceStatus_CertificateNotFound;

        public string ExtendedDescription => Resources.Device_ExtendedStatusDescription_CertificateNotFound;
    }
}
