/*
 * Status for a device whose credentials were rejected. It carries the shared edit-credentials
 * command for the view to bind and describes the state with the enter-password text.
 */
using Client.Configuration.Discovery;
using System.Windows.Input;
using Telvonex.UI.Mvvm;
using Client.Properties;
using JetBrains.Annotations;

namespace Client.Configuration.Devices.AddEditDevices.Wizard.Status
{
    public class InvalidCredentialsStatus : ViewModelBase, IStatusViewModel
    {
        public InvalidCredentialsStatus([NotNull] ICommand editCredentialsCommand)
        {
            this.EditCredentialsCommand = editCredentialsCommand;
        }

        public ICommand EditCredentialsCommand { get; private set; }

        public string Description => Resources.DeviceStatus_EnterPassword;
    }
}
