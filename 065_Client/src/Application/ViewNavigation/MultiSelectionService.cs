/*
 * Serves as a hub where tree items report Shift-clicks and camera right-clicks, and where they
 * store the most recently selected camera and view. The two LastSelected properties are plain
 * storage that callers set. The events carry the clicked item to any subscribers.
 */
using System;
using Telvonex.Core.DependencyInjection;
using Telvonex.UI.Mvvm;
using Client.LiveView.WorkspaceLiveView.ViewRoot;

namespace Client.Application.ViewNavigation
{
    public class MultiSelectionEventArgs : EventArgs
    {
        public MultiSelectionEventArgs(ISelectable item)
        {
            ClickedItem = item;
        }

        public ISelectable ClickedItem { get; private set; }
    }

    [SingleInstance]
    public class MultiSelectionService : IMultiSelectionService
    {
        public event EventHandler<MultiSelectionEventArgs> ItemShiftClicked;
        public event EventHandler<MultiSelectionEventArgs> CameraIconRightClicked;

        public ICameraIconViewModel LastSelectedCamera { get; set; }
        public TreeViewItemViewModel LastSelectedView { get; set; }

        public void ShiftClicked(ISelectable item)
        {
            RaiseEvent(ItemShiftClicked, new MultiSelectionEventArgs(item));
        }

        public void RightClickedCamera(ICameraIconViewModel cameraIconViewModel)
        {
            RaiseEvent(CameraIconRightClicked, new MultiSelectionEventArgs(cameraIconViewModel));
        }

        /// <summary>
        /// With no subscribers the call does nothing; subscribers run synchronously on the caller's
        /// thread, with the service as sender.
        /// </summary>
        private void RaiseEvent<T>(EventHandler<T> eventHandler, T eventArgs) where T : EventArgs
        {
            eventHandler?.Invoke(this, eventArgs);
        }
    }
}
