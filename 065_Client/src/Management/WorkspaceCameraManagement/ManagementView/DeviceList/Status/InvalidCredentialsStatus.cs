/*
 * Status view model for a device whose credentials must be entered again. It carries the device
 * and the command for editing its credentials, with fixed texts taken from resources.
 */
using System.Windows.Input;
using Telvonex.UI.Mvvm;
using Client.Properties;

namespace Client.Management.WorkspaceCameraManagement.ManagementView.DeviceList.Status
{
    public class InvalidCredentialsStatus : ViewModelBase, IStatusViewModel
    {
        public InvalidCredentialsStatus(ICommand editCredentialsCommand, DeviceViewModel deviceViewModel)
        {
            EditCredentialsCommand = editCredentialsCommand;
            DeviceViewModel = deviceViewModel;
        }

        public ICommand EditCredentialsCommand { get; private set; }
        public DeviceViewModel DeviceViewModel { get; private set; }

        /// <summary>
        /// Both descriptions are fixed resource strings that are the same for every device; only
        /// the command and the device vary.
        /// </summary>
        public string Description
        {
            get
            {
                return Resources.DeviceStatus_EnterPassword;
            }
        }

        public string ExtendedDescription
        {
            get
            {
                return Resources.Device_ExtendedStatusDescription_EnterNewCredentials;
            }
        }
    }
}
