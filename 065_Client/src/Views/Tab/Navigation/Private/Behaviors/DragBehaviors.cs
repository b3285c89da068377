/*
 * Starts a drag-and-drop of navigation items from an ItemsControl. A first left press on an item
 * records that item and the press position, and the release clears them. A mouse move far enough
 * from the recorded position, while an item is recorded, starts the drag. Which items are dragged
 * depends on the modifier keys and the current selection. The view model's IsDragging flag and the
 * monitor drop areas are set only around the drag call.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;

using Telvonex.DependencyInjection;
using Telvonex.UI.Mvvm;

using Client.Common.UI;
using Client.Common.UI.DragAndDrop;
using Client.Common.UI.UIHelpers;
using Client.Tabs.Monitor;
using Client.Views.Data;

using Point = System.Windows.Point;

namespace Client.Views.Tab.Navigation.Private.Behaviors
{
    public class DragBehaviors : BehaviorBase<System.Windows.Controls.ItemsControl>
    {
        private readonly IMonitorService monitorService;
        private readonly IDragAndDropService dragAndDropService;

        /// <summary>
        /// These fields are shared by the three handlers. Set on press, read on move and cleared on
        /// release and after each drag. A null draggedItem means no drag can start.
        /// </summary>
        private Point initialMousePosition;
        private NavigationItem draggedItem;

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
            // Only a first press arms a drag, so the second press of a double click does not
            // record a new item.
            if (e.ClickCount != 1)
                return;

            var navigationItem = DataBindingHelper.FindDataContextParent<NavigationItem>(e.OriginalSource as FrameworkElement);
            if (navigationItem == null)
                return;

            draggedItem = navigationItem;
            initialMousePosition = e.GetPosition(AssociatedObject);
        }

        private void OnPreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            draggedItem = null;
        }

        private void OnPreviewMouseMove(object sender, MouseEventArgs e)
        {
            if (AssociatedObject.DataContext is not NavigationViewModel viewModel)
                return;

            if (draggedItem == null || !initialMousePosition.IsMovementBigEnough(e.GetPosition(AssociatedObject)))
                return;

            List<NavigationItem> draggingItems = viewModel.SelectedItems.Cast<NavigationItem>().ToList();
            // Ctrl adds the pressed item to the selection. With no modifier, the selection is
            // dragged only if it contains the pressed item; otherwise only that item is dragged.
            // Other modifiers, such as Shift, drag the selection as it is. Example: with A and B
            // selected and a press on C, no modifier drags C alone and Ctrl drags A, B and C.
            if (Keyboard.Modifiers == ModifierKeys.Control)
            {
                if (!draggingItems.Contains(draggedItem))
                    draggingItems.Add(draggedItem);
            }
            else if (Keyboard.Modifiers == ModifierKeys.None && !draggingItems.Contains(draggedItem))
            {
                draggingItems.Clear();
                draggingItems.Add(draggedItem);
            }

            try
            {
                viewModel.IsDragging = true;
                // Drop areas are shown only when at least one dragged item is not a folder.
                if (!draggingItems.All(v => v.ViewFrame is FolderViewFrame))
                    monitorService.ShowDropAreas();

                dragAndDropService.DoDragDropNavigationItems(draggingItems, (DependencyObject)sender, DragDropEffects.Move);
            }
            finally
            {
                // Runs even if the drag call throws. Clearing draggedItem means later moves cannot
                // start a second drag until the next press.
                monitorService.HideDropAreas();
                draggedItem = null;
                viewModel.IsDragging = false;
            }
        }

        /// <summary>
        /// Services are resolved when the behavior is created, so both are ready before Initialize
        /// attaches the handlers.
        /// </summary>
        public DragBehaviors()
        {
            monitorService = ServiceResolver.Resolve<IMonitorService>();
            dragAndDropService = ServiceResolver.Resolve<IDragAndDropService>();
        }
    }
}
