/*
 * Status view model asking for credentials to be set, with a fixed resource description and the
 * command given to its constructor.
 */
using System.Windows.Input;

namespace Client.Configuration.Discovery.Private.Status
{
    public class SetCredentialsStatus : Telvonex.UI.Mvvm.ViewModelBase, IStatusViewModel
    {
        public SetCredentialsStatus(ICommand setCredentialsCommand)
        {
            SetCredentialsCommand = setCredentialsCommand;
        }

        public ICommand SetCredentialsCommand { get; }

        public string Description =>Client.Properties.Resources.DeviceStatus_Set_Password;
    }
}
