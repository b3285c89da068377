/*
 * Status view model for a device whose credentials were rejected. It carries the command that
 * opens credential editing. It shows one of two resource texts, using the
 * unencrypted-authentication variant when the constructor flag is true.
 */
using System.Windows.Input;

namespace Client.Configuration.Discovery.Private.Status
{
    public class InvalidCredentialsStatus : Telvonex.UI.Mvvm.ViewModelBase, IStatusViewModel
    {
        private readonly bool hasUnencryptedAuthentication;

        public InvalidCredentialsStatus(ICommand editCredentialsCommand, bool hasUnencryptedAuthentication)
        {
            this.hasUnencryptedAuthentication = hasUnencryptedAuthentication;
            EditCredentialsCommand = editCredentialsCommand;
        }

        public ICommand EditCredentialsCommand { get; }

        public string Description =>
            hasUnencryptedAuthentication 
                ? Client.Properties.Resources.DeviceStatus_EnterPasswordUnencrypted 
                : Client.Properties.Resources.DeviceStatus_EnterPassword;
    }
}
