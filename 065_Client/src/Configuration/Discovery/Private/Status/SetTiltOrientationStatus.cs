/*
 * Status view model prompting for a tilt orientation, with a fixed resource description and the
 * command handed to its constructor.
 */
using System.Windows.Input;

namespace Client.Configuration.Discovery.Private.Status
{
    public class SetTiltOrientationStatus : Telvonex.UI.Mvvm.ViewModelBase, IStatusViewModel
    {
        public SetTiltOrientationStatus(ICommand setTiltOrientationCommand)
        {
            SetTiltOrientationCommand = setTiltOrientationCommand;
        }

        public ICommand SetTiltOrientationCommand { get; private set; }

        public string Description => Client.Properties.Resources.DeviceStatus_SetTiltOrientation;
    }
}
