/*
 * Lets cameras be dragged from a list box onto monitor drop areas while keeping multi-selection
 * usable. A mouse press records the start point and the clicked item's model. A mouse move starts
 * the drag once the pointer has moved far enough. A mouse release either finishes a deferred
 * selection or just forgets the pending item. The three handlers share the start point, the
 * pending item and the deferred-selection flag, so they rely on the press, move, release order.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Telvonex.DependencyInjection;
using Telvonex.UI.Mvvm;
using Client.Common.Cameras.Data;
using Client.Common.UI.DragAndDrop;
using Client.Tabs.Monitor;

namespace Client.Views.Navigation.Private.Behaviors
{
    public class DragCameraBehavior : BehaviorBase<ListBox>
    {
        private readonly IMonitorService monitorService;

        private Point initialMousePosition;
        private object draggedItem;
        /// <summary>
        /// Set when a press on an already selected item was held back from the list box, so that a
        /// drag can carry the whole selection.
        /// </summary>
        private bool isDelayedSelection;

        public DragCameraBehavior()
        {
            this.monitorService = ServiceResolver.Resolve<IMonitorService>();
        }

        protected override void Initialize()
        {
            base.Initialize();
            this.AssociatedObject.PreviewMouseMove += this.OnPreviewMouseMove;
            this.AssociatedObject.PreviewMouseLeftButtonDown += this.OnPreviewMouseLeftButtonDown;
            this.AssociatedObject.PreviewMouseLeftButtonUp += this.OnPreviewMouseLeftButtonUp;
        }

        protected override void Uninitialize()
        {
            base.Uninitialize();
            this.AssociatedObject.PreviewMouseMove -= this.OnPreviewMouseMove;
            this.AssociatedObject.PreviewMouseLeftButtonDown -= this.OnPreviewMouseLeftButtonDown;
            this.AssociatedObject.PreviewMouseLeftButtonUp -= this.OnPreviewMouseLeftButtonUp;
        }

        private void OnPreviewMouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Double clicks never start a drag or change the deferred state.
            if (e.ClickCount != 1)
                return;

            var mouseDownSource = e.OriginalSource as Visual;
            if (mouseDownSource == null)
                return;

            this.initialMousePosition = e.GetPosition(this.AssociatedObject);
            //Find the ListBoxItem that contains the mouseDownSource
            var clickedItem = this.AssociatedObject.ContainerFromElement(mouseDownSource) as ListBoxItem;
            if (clickedItem == null)
                return;

            this.draggedItem = (CameraItemModel)clickedItem.DataContext;
            // With several items selected and no modifier keys, a plain click would normally
            // collapse the selection to this item. Marking the event handled keeps the selection
            // for a possible multi-item drag, and the collapse happens on release instead.
            if (clickedItem.IsSelected &&
                this.AssociatedObject.SelectionMode != System.Windows.Controls.SelectionMode.Single &&
                System.Windows.Input.Keyboard.Modifiers == default(System.Windows.Input.ModifierKeys) &&
                this.AssociatedObject.SelectedItems.Count > 1)
            {
                this.isDelayedSelection = true;
                e.Handled = true;
            }
        }

        private void OnPreviewMouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // The button was released without a drag, so the click is finished here by selecting
            // only the pressed item, as an ordinary click would.
            if (this.isDelayedSelection)
            {
                this.AssociatedObject.SelectedItems.Clear();
                this.AssociatedObject.SelectedItem = this.draggedItem;
            }
            this.draggedItem = null;
            this.isDelayedSelection = false;
        }

        private void OnPreviewMouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
            var camera = (this.draggedItem as CameraItemModel)?.Camera;
            if (camera == null || !DragAndDropManager.IsMovementBigEnough(this.initialMousePosition, e.GetPosition(this.AssociatedObject)))
                return;
            // Starting a drag cancels the deferred selection, so the release after the drop keeps
            // the multi-selection.
            this.isDelayedSelection = false;
            this.monitorService.ShowDropAreas();
            if (this.AssociatedObject.SelectionMode != System.Windows.Controls.SelectionMode.Single &&
                this.AssociatedObject.SelectedItems.Count > 1)
            {
                // The dragged list is built from SelectedItems, so pressing one selected item
                // drags every selected camera.
                List<CameraModel> cameras = this.AssociatedObject.SelectedItems.Cast<CameraItemModel>().Select(c => c.Camera).ToList();
                DragAndDropManager.DoDragDropCameras(cameras, (DependencyObject)sender, DragDropEffects.Move);
            }
            else
                DragAndDropManager.DoDragDropCamera(camera, (DependencyObject)sender, DragDropEffects.Move);
            // Runs once the drag call returns. Clearing the pending item stops further moves from
            // starting a second drag.
            this.monitorService.HideDropAreas();
            this.draggedItem = null;
        }
    }
}
