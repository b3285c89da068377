/*
 * Window view model that passes the camera to the injected focus control view model in its
 * constructor and exposes that view model for binding, so the focus commands have a target from
 * the start.
 */
using Telvonex.UI.Mvvm;
using Client.Common.Cameras.Data;

namespace Client.Views.Cameras.Private.Modules.Live
{
    public class FocusToolWindowViewModel : WindowViewModelBase
    {
        public FocusToolWindowViewModel(CameraModel camera, IFocusControlViewModel focusControlViewModel)
        {
            FocusControlViewModel = focusControlViewModel;
            focusControlViewModel.Camera = camera;
        }

        public IFocusControlViewModel FocusControlViewModel { get => Get<IFocusControlViewModel>(); private set => Set(value); }
    }
}
