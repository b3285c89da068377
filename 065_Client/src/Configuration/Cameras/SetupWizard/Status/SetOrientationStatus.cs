/*
 * Status telling the user to set the camera's tilt orientation. It exposes the command, supplied
 * by the caller, that starts setting it.
 */
using Client.Configuration.Discovery;
using System.Windows.Input;
using Telvonex.UI.Mvvm;

namespace Client.Configuration.Cameras.SetupWizard.Status
{
    public class SetOrientationStatus : ViewModelBase, IStatusViewModel
    {
        public SetOrientationStatus(ICommand setOrientationCommand)
        {
            SetOrientationCommand = setOrientationCommand;
        }

        public ICommand SetOrientationCommand { get; private set; }

        public string Description { get { return Properties.Resources.DeviceStatus_SetTiltOrientation; } }
    }
}
