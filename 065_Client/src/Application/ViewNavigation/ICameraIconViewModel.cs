/*
 * Camera icon contract that extends the view frame icon with its CameraModel, a left mouse up
 * command, context menu items and SetSelection.
 */
using System.Collections.Generic;
using System.Windows.Input;
using Telvonex.UI.Mvvm;
using Client.Common.Cameras.Data;
using Client.LiveView.Views.UI;

namespace Client.Application.ViewNavigation
{
    public interface ICameraIconViewModel : IViewFrameIconViewModel, ISelectable
    {
        CameraModel Camera { get; }

        ICommand LeftMouseUpCommand { get; }

        IEnumerable<MenuItemViewModelBase> ContextMenuItems { get; }

        void SetSelection(bool isSelected);
    }
}
