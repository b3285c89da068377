/*
 * Device status for entering credentials: a fixed resource description plus the command passed in
 * for editing the credentials, which the view can bind to.
 */
using System.ComponentModel;
using System.Windows.Input;
using Telvonex.UI.Mvvm;
using IStatusViewModel = Client.Configuration.Discovery.IStatusViewModel;

namespace Client.Discovery.Private.Status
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
