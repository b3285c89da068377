/*
 * Lets the user drag a camera out of a live tile by its title border. A left press stores the
 * pointer position relative to the window and the camera of the associated LiveModuleViewModel. A
 * move past the drag threshold starts a camera drag with the monitor drop areas shown. A release
 * clears the pending camera.
 */
using Client.Common.Cameras.Data;
using Client.Common.UI.DragAndDrop;
using Client.Tabs.Monitor;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows;
using Telvonex.DependencyInjection;
using Telvonex.UI.Mvvm;

namespace Client.Views.Cameras.Private.Modules.Live.Behaviors
{
	public class DragCameraTitleBehavior : BehaviorBase<Border>
	{
		private readonly IMonitorService monitorService;
		private Point initialMousePosition;
		private object draggedItem;

		public DragCameraTitleBehavior()
		{
			monitorService = ServiceResolver.Resolve<IMonitorService>();
		}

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
			// Presses whose source is not a Visual are left to normal routing and arm no drag.
			if (!(e.OriginalSource is Visual))
			{
				return;
			}
			var window = Window.GetWindow(AssociatedObject);
			initialMousePosition = e.GetPosition(window);
			// A null DataContext or frame leaves draggedItem null, so moves start nothing; a
			// DataContext of another type makes the cast throw.
			draggedItem = ((LiveModuleViewModel)AssociatedObject.DataContext)?.CameraViewFrame?.Camera;
			e.Handled = true;
		}

		private void OnPreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
		{
			draggedItem = null;
			e.Handled = true;
		}

		private void OnPreviewMouseMove(object sender, MouseEventArgs e)
		{
			var window = Window.GetWindow(AssociatedObject);
			if (draggedItem == null || !DragAndDropManager.IsMovementBigEnough(initialMousePosition, e.GetPosition(window)))
			{
				return;
			}
			// Drop areas stay visible only until DoDragDropCamera returns. Clearing draggedItem
			// afterwards stops later moves from starting another drag without a new press.
			monitorService.ShowDropAreas();
			DragAndDropManager.DoDragDropCamera((CameraModel)draggedItem, sender as DependencyObject, DragDropEffects.Move);
			monitorService.HideDropAreas();
			draggedItem = null;
		}
	}
}
