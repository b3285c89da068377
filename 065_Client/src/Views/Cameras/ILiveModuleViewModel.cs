/*
 * Extends the module view model with a settable on-screen control window and a read-only camera
 * feature window.
 */
using Telvonex.UI.Mvvm;
using Client.LiveView.CameraFeatures.UI;
using Client.LiveView.OnScreenControl.UI;

namespace Client.Views.Cameras
{
    public interface ILiveModuleViewModel : IModuleViewModel
    {
        OnScreenControlWindowViewModel OnScreenControlWindowViewModel { get; set; }

        CameraFeatureWindowViewModel CameraFeatureWindowViewModel { get; }
    }
}
