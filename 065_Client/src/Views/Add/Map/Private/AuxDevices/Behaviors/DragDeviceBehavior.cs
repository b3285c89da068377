/*
 * Lets the user drag devices out of a ListBox whose items are DeviceItemModel objects, without
 * breaking multi-selection. Mouse-down records the start point and the pressed item; a plain click
 * on an item that is already part of a multi-selection has its selection change held back.
 * Mouse-move starts a drag once the pointer has moved far enough, carrying every selected device
 * or just the pressed one. Mouse-up, if no drag began, reduces the selection to the pressed item.
 * The handlers share initialMousePosition, draggedItem and isDelayedSelection, and are attached in
 * Initialize and detached in Uninitialize.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Telvonex.UI.Mvvm;
using Client.Common.UI.DragAndDrop;
using Client.Management.Common.Devices;

namespace Client.Views.Add.Map.Private.AuxDevices.Behaviors
{
    public class DragDeviceBehavior : BehaviorBase<ListBox>
    {
        private Point initialMousePosition;
        private object draggedItem;
        private bool isDelayedSelection;

        protected override void Initialize()
        {
            base.Initialize();
            AssociatedObject.PreviewMouseMove += OnPreviewMouseMove;
            AssociatedObject.PreviewMouseLeftButtonDown += OnPreviewMouseLeftButtonDown;
            AssociatedObject.PreviewMouseLeftButtonUp += OnPreviewMouseLeftButtonUp;
        }

        protected override void Uninitialize()
        {
            base.Uninitialize();
            AssociatedObject.PreviewMouseMove -= OnPreviewMouseMove;
            AssociatedObject.PreviewMouseLeftButtonDown -= OnPreviewMouseLeftButtonDown;
            AssociatedObject.PreviewMouseLeftButtonUp -= OnPreviewMouseLeftButtonUp;
        }

        private void OnPreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Only single clicks start tracking, and a click outside any item container sets no
            // dragged item.
            if (e.ClickCount != 1)
                return;

            if (!(e.OriginalSource is Visual sourceVisual))
                return;

            initialMousePosition = e.GetPosition(AssociatedObject);
            if (!(AssociatedObject.ContainerFromElement(sourceVisual) is ListBoxItem clickedItem))
                return;

            // This cast throws if the item's DataContext is not a DeviceItemModel.
            draggedItem = (DeviceItemModel)clickedItem.DataContext;

            // Marking the event handled stops the ListBox from reducing the selection right away,
            // so the whole selection can still be dragged; the reduction moves to mouse-up.
            // Example: with three items selected, a plain click on one of them keeps all three
            // selected until the button is released.
            if (clickedItem.IsSelected && AssociatedObject.SelectionMode != SelectionMode.Single
                && Keyboard.Modifiers == ModifierKeys.None && AssociatedObject.SelectedItems.Count > 1)
            {
                isDelayedSelection = true;
                e.Handled = true;
            }
        }

        private void OnPreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // This is reached only when the deferred press did not turn into a drag, because a
            // drag clears the flag.
            if (isDelayedSelection)
            {
                AssociatedObject.SelectedItems.Clear();
                AssociatedObject.SelectedItem = draggedItem;
            }

            // The state is reset on every release, so moving the mouse later without a press
            // starts no drag.
            draggedItem = null;
            isDelayedSelection = false;
        }

        private void OnPreviewMouseMove(object sender, MouseEventArgs e)
        {
            var device = (draggedItem as DeviceItemModel)?.Device;
            if (device == null)
                return;

            // Until the pointer has moved far enough from the press point, the gesture still
            // counts as a click.
            if (!DragAndDropManager.IsMovementBigEnough(initialMousePosition, e.GetPosition(AssociatedObject)))
                return;

            // Cancelling the deferred selection means that releasing the button after a drag keeps
            // the multi-selection.
            isDelayedSelection = false;

            // Several selected items are dragged together as a list of their devices; otherwise
            // only the pressed item's device is dragged.
            if (AssociatedObject.SelectionMode != SelectionMode.Single && AssociatedObject.SelectedItems.Count > 1)
            {
                var data = AssociatedObject.SelectedItems.Cast<DeviceItemModel>().Select(c => c.Device).ToList();
                DragAndDropManager.DoDragDropDevices(data, (DependencyObject)sender, DragDropEffects.Move);
            }
            else
            {
                DragAndDropManager.DoDragDropDevice(device, (DependencyObject)sender, DragDropEffects.Move);
            }

            // Clearing the item means each press starts at most one drag.
            draggedItem = null;
        }
    }
}
