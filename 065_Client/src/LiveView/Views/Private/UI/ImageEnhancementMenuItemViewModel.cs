/*
 * Menu item that ties an image enhancement tool to one camera view frame. The constructor gives
 * the tool the frame and a command that closes the frame's context menu, so releasing the left
 * mouse button on the tool dismisses the menu.
 */
using Telvonex.UI.Mvvm;
using Client.LiveView.Views.UI;
using Client.LiveView.WorkspaceLiveView.ImageEnhancement;
using Client.LiveView.WorkspaceLiveView.Private.ImageEnhancement;

namespace Client.LiveView.Views.Private.UI
{
    public class ImageEnhancementMenuItemViewModel : MenuItemViewModelBase
    {
        private readonly IImageEnhancementToolViewModel imageEnhancementToolViewModel;

        public ImageEnhancementMenuItemViewModel(CameraViewFrameViewModel cameraViewFrame, IImageEnhancementToolViewModel imageEnhancementToolViewModel)
        {
            this.imageEnhancementToolViewModel = imageEnhancementToolViewModel;
            this.imageEnhancementToolViewModel.CameraViewFrameViewModel = cameraViewFrame;
            // The lambda captures cameraViewFrame, so the command always closes the menu of the
            // frame passed here.
            this.imageEnhancementToolViewModel.MouseLeftButtonUpCommand = new RelayCommand(() => cameraViewFrame.IsContextMenuOpen = false);
        }

        public IImageEnhancementToolViewModel ImageEnhancementToolViewModel
        {
            get { return imageEnhancementToolViewModel; }
        }
    }
}
