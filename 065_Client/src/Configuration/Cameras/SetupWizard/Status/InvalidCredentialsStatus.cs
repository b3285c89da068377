/*
 * Status for a camera whose credentials must be entered. It shows the enter-password text and
 * exposes the edit-credentials command that the caller supplies when creating it.
 */
using Client.Configuration.Discovery;
using System.Windows.Input;
using Telvonex.UI.Mvvm;

namespace Client.Configuration.Cameras.SetupWizard.Status
{
    public class InvalidCredentialsStatus : ViewModelBase, IStatusViewModel
    {
        public InvalidCredentialsStatus(ICommand editCredentialsCommand)
        {
            EditCredentialsCommand = editCredentialsCommand;
        }

        public ICommand EditCredentialsCommand { get; private set; }

        public string Description { get { return Properties.Resources.DeviceStatus_EnterPassword; } }
    }
}
