/*
 * Wraps a focus control view model for a tool window: the constructor stores the injected control
 * view model and gives it the camera, and the private setter keeps that instance fixed afterwards.
 */
using Telvonex.UI.Mvvm;
using Client.Common.Cameras.Data;
using Client.LiveView.Ptz.Private;

namespace Client.LiveView.Ptz
{
    public class FocusToolWindowViewModel : WindowViewModelBase
    {
        public FocusToolWindowViewModel(CameraModel camera, IFocusControlViewModel focusControlViewModel)
        {
            FocusControlViewModel = focusControlViewModel;
            focusControlViewModel.Camera = camera;
        }

        public IFocusControlViewModel FocusControlViewModel
        {
            get { return Get<IFocusControlViewModel>(); }
            private set { Set(value); }
        }
    }
}
