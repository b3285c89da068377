/*
 * A live camera module that combines the camera view, camera stream and property change
 * interfaces, with a settable on-screen control window view model.
 */
using Client.Common.Cameras.Data;
using Client.Common.UI.Controls.Streaming.CameraStream;
using Client.Views.OnScreenControl.UI;
using System.ComponentModel;

namespace Client.Views.Cameras
{
    public interface ILiveCameraViewModule : ICameraViewModule, ICameraStreamModule, INotifyPropertyChanged
    {
        OnScreenControlWindowViewModel OnScreenControlWindowViewModel { get; set; }
    }
}
