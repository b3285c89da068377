/*
 * Device status asking for the tilt orientation: a fixed resource description plus the command
 * passed in for setting it.
 */
using System.Windows.Input;
using Telvonex.UI.Mvvm;
using IStatusViewModel = Client.Configuration.Discovery.IStatusViewModel;

namespace Client.Discovery.Private.Status
{
    public class SetTiltOrientationStatus : ViewModelBase, IStatusViewModel
    {
        public SetTiltOrientationStatus(ICommand setTiltOrientationCommand)
        {
            SetTiltOrientationCommand = setTiltOrientationCommand;
        }

        public ICommand SetTiltOrientationCommand { get; private set; }

        public string Description { get { return Properties.Resources.DeviceStatus_SetTiltOrientation; } }
    }
}
