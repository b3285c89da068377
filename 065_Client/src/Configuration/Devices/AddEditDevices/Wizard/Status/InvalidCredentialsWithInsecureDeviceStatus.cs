/*
 * Status for rejected credentials on a device without digest support, or on a model without a
 * password. It exposes the same edit-credentials command as InvalidCredentialsStatus but with a
 * basic-authentication description.
 */
using Client.Configuration.Discovery;
using System.Windows.Input;
using Telvonex.UI.Mvvm;
using Client.Properties;
using JetBrains.Annotations;

namespace Client.Configuration.Devices.AddEditDevices.Wizard.Status
{
    public class InvalidCredentialsWithInsecureDeviceStatus : ViewModelBase, IStatusViewModel
    {
        public InvalidCredentialsWithInsecureDeviceStatus([NotNull] ICommand editCredentialsCommand)
        {
            this.EditCredentialsCommand = editCredentialsCommand;
        }

        public ICommand EditCredentialsCommand { get; private set; }

        public string Description => Resources.DeviceStatus_InvalidCredentialsWithBasicAuthentication;
    }
}
