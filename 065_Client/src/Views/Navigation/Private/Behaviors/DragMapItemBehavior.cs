/*
 * Starts drag-and-drop from a list box of map items. A press remembers the clicked item's map view
 * model and the start point, a release forgets it, and a large enough move begins the drag. A
 * camera map item that shows a camera is dragged as that camera, so it can be dropped wherever
 * cameras are accepted. Other draggable map items are dragged as map items.
 */
using System.Windows;
using System.Windows.Controls;
using Telvonex.DependencyInjection;
using Telvonex.UI.Mvvm;
using Client.Common.Cameras.Data;
using Client.Common.UI.DragAndDrop;
using Client.Tabs.Monitor;
using Client.Views.Map;
using Client.Views.Map.AuxDevices;
using Client.Views.Map.Cameras;
using Client.Views.Map.Label;

namespace Client.Views.Navigation.Private.Behaviors
{
    public class DragMapItemBehavior : BehaviorBase<ListBox>
    {
        private readonly IMonitorService monitorService;

        private Point initialMousePosition;
        /// <summary>
        /// The pending item from the last single left press, or null when no drag can start.
        /// </summary>
        private object draggedItem;

        public DragMapItemBehavior()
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
            if (e.ClickCount != 1)
                return;

            var mouseDownSource = e.OriginalSource as System.Windows.Media.Visual;
            if (mouseDownSource == null)
                return;

            this.initialMousePosition = e.GetPosition(this.AssociatedObject);
            //Find the ListBoxItem that contains the mouseDownSource
            if (this.AssociatedObject.ContainerFromElement(mouseDownSource) is ListBoxItem clickedItem)
                this.draggedItem = (MapItemViewBase)clickedItem.DataContext;
        }

        private void OnPreviewMouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            this.draggedItem = null;
        }

        private void OnPreviewMouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
            var mapItem = this.draggedItem as MapItemViewBase;
            if (mapItem == null)
                return;

            var cameraAux = this.draggedItem as AuxDeviceMapItemViewModel;
            var label = this.draggedItem as LabelMapItemViewModel;
            // Items of the aux device and label view model types never start a drag from this
            // list.
            if (label != null || cameraAux != null)
                return;

            if (mapItem == null || !DragAndDropManager.IsMovementBigEnough(this.initialMousePosition, e.GetPosition(this.AssociatedObject)))
                return;

            this.monitorService.ShowDropAreas();
            // A camera map item without a view frame or a camera falls through to the map item
            // drag.
            var mapItemCamera = (this.draggedItem as CameraMapItemViewModel)?.ViewFrame?.Camera;
            if (mapItemCamera != null)
                DragAndDropManager.DoDragDropCamera(mapItemCamera, (DependencyObject)sender, DragDropEffects.Move);
            else
                DragAndDropManager.DoDragDropMapItem(mapItem, (DependencyObject)sender, DragDropEffects.Move);
            // Runs after the drag call returns. Clearing the pending item means the next move
            // cannot start another drag until there is a new press.
            this.monitorService.HideDropAreas();
            this.draggedItem = null;
        }
    }
}
