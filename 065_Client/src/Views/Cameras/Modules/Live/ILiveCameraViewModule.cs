/*
 * Gives a live camera module a settable on-screen control window view model.
 */
using Client.Views.OnScreenControl.UI;

namespace Client.Views.Cameras.Modules.Live
{
    public interface ILiveCameraViewModule
    {
        OnScreenControlWindowViewModel OnScreenControlWindowViewModel { get; set; }
    }
}
