/*
 * Lets the user drag a live camera out of its title bar. A left press records the pointer position
 * and the camera of the live module behind the border, and a release clears it. A move far enough
 * from the press starts a camera drag, with the monitor drop areas shown while it runs.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Telvonex.DependencyInjection;
using Telvonex.UI.Mvvm;
using Client.Common.Cameras.Data;
using Client.Common.UI.DragAndDrop;
using Client.Tabs.Monitor;

namespace Client.Views.Cameras.Modules.Live.Private.Behaviors {
    /// <summary>
    /// Creates a drag & drop event based on mouse down/move events on camera title bar
    /// </summary>
    public class DragCameraTitleBehavior : BehaviorBase<Border> {
        private readonly IMonitorService monitorService;
        private readonly IDragAndDropService dragAndDropService;

        private Point initialMousePosition;
        private object draggedItem;

        public DragCameraTitleBehavior() {
            monitorService = ServiceResolver.Resolve<IMonitorService>();
            dragAndDropService = ServiceResolver.Resolve<IDragAndDropService>();
        }

        protected override void Initialize() {
            base.Initialize();
            AssociatedObject.PreviewMouseMove += OnPreviewMouseMove;
            AssociatedObject.PreviewMouseLeftButtonDown += OnPreviewMouseLeftButtonDown;
            AssociatedObject.PreviewMouseLeftButtonUp += OnPreviewMouseLeftButtonUp;
        }

        protected override void Uninitialize() {
            base.Uninitialize();
            AssociatedObject.PreviewMouseMove -= OnPreviewMouseMove;
            AssociatedObject.PreviewMouseLeftButtonDown -= OnPreviewMouseLeftButtonDown;
            AssociatedObject.PreviewMouseLeftButtonUp -= OnPreviewMouseLeftButtonUp;
        }

        /// <summary>
        /// The position is taken relative to the window, so the move handler compares points in the
        /// same coordinate space. The DataContext must be a LiveCameraViewModule or null; with no
        /// frame or no camera, the dragged item stays null and no drag can start.
        /// </summary>
        private void OnPreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e) {

            var mainWindow = Window.GetWindow(AssociatedObject);
            initialMousePosition = e.GetPosition(mainWindow);

            // Cast data context to a camera
            draggedItem = ((LiveCameraViewModule)AssociatedObject.DataContext)?.CameraViewFrame?.Camera;
            // Marking the press handled keeps it from reaching elements below the title bar.
            e.Handled = true;
        }

        private void OnPreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e) {
            draggedItem = null;
            e.Handled = true;
        }

        private void OnPreviewMouseMove(object sender, MouseEventArgs e) {
            var mainWindow = Window.GetWindow(AssociatedObject);

            // if the user was not dragging a item, or did not meet the drag distance criteria, cancel
            if (draggedItem == null || !initialMousePosition.IsMovementBigEnough(e.GetPosition(mainWindow))) {
                return;
            }
            try {
                monitorService.ShowDropAreas();
                // Pack data and call drag&drop
                dragAndDropService.DoDragDropCameras(new List<CameraModel> { (CameraModel)draggedItem }, (DependencyObject)sender, DragDropEffects.Move);
            } finally {
                monitorService.HideDropAreas();
                draggedItem = null;
            }
        }
    }
}
