/*
 * Window view model that hands the camera to the focus control view model, so the focus commands
 * target that camera.
 */
using Telvonex.UI.Mvvm;
using Client.Common.Cameras.Data;

namespace Client.Views.Cameras.Modules.Live.Private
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
            get => Get<IFocusControlViewModel>();
            private set => Set(value);
        }
    }
}
