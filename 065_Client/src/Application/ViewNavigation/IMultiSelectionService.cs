/*
 * Multi-selection contract: settable last selected camera and view, ShiftClicked and
 * RightClickedCamera calls, and matching events carrying MultiSelectionEventArgs.
 */
using System;
using Telvonex.UI.Mvvm;
using Client.LiveView.WorkspaceLiveView.ViewRoot;

namespace Client.Application.ViewNavigation
{
    public interface IMultiSelectionService
    {
        event EventHandler<MultiSelectionEventArgs> ItemShiftClicked;

        event EventHandler<MultiSelectionEventArgs> CameraIconRightClicked;

        ICameraIconViewModel LastSelectedCamera { get; set;}

        TreeViewItemViewModel LastSelectedView { get; set; }

        void ShiftClicked(ISelectable item);

        void RightClickedCamera(ICameraIconViewModel cameraIconViewModel);
    }
}
