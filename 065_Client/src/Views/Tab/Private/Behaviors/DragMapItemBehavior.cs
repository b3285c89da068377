/*
 * Lets the user drag a map item out of a ListBox. A left press records the start position and the
 * item under the pointer. A later mouse move that DragAndDropManager judges far enough starts a
 * move-only drag-and-drop, with the monitor's drop areas shown for its duration. Releasing the
 * button or finishing the drag clears the pending item, so each drag needs a new press. Labels and
 * aux devices never start a drag.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Telvonex.DependencyInjection;
using Client.Common.UI.DragAndDrop;
using Client.Tabs.Monitor;
using Client.Views.Map;
using Client.Views.Map.AuxDevices;
using Client.Views.Map.Label;
using Telvonex.UI.Mvvm;

namespace Client.Views.Tab.Private.Behaviors
{
    /// <summary>
    ///     Applied on items, enables drag-and-drop of items.
    /// </summary>
    public class DragMapItemBehavior : BehaviorBase<ListBox>
    {
        private readonly IDragAndDropService dragAndDropService;
        private readonly IMonitorService monitorService;

        /// <summary>
        /// Measured in the ListBox's coordinates so press and move positions compare directly.
        /// </summary>
        private Point initialMousePosition;
        private object draggedItem;

        public DragMapItemBehavior()
        {
            monitorService = ServiceResolver.Resolve<IMonitorService>();
            dragAndDropService = ServiceResolver.Resolve<IDragAndDropService>();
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
            // Only the first press of a click can start a drag; double-click presses are ignored.
            if (e.ClickCount != 1)
            {
                return;
            }

            if (e.OriginalSource is not Visual source)
            {
                return;
            }

            initialMousePosition = e.GetPosition(AssociatedObject);

            if (AssociatedObject.ContainerFromElement(source) is not ListBoxItem listBoxItem)
            {
                return;
            }

            // Expects every ListBoxItem's data context to be a MapItemViewBase; the cast throws
            // otherwise.
            draggedItem = (MapItemViewBase)listBoxItem.DataContext;
        }

        private void OnPreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            draggedItem = null;
        }

        private void OnPreviewMouseMove(object sender, MouseEventArgs e)
        {
            // Returning early keeps ordinary clicks and small jitters from starting a drag.
            if (draggedItem is not MapItemViewBase item ||
                draggedItem is LabelMapItemViewModel ||
                draggedItem is AuxDeviceMapItemViewModel ||
                !DragAndDropManager.IsMovementBigEnough(initialMousePosition, e.GetPosition(AssociatedObject)))
            {
                return;
            }

            const DragDropEffects allowedEffects = DragDropEffects.Move;

            // The finally block hides the drop areas and clears the pending item even if the drag
            // call throws, so the next move does not start another drag.
            try
            {
                monitorService.ShowDropAreas();

                var mapItems = new List<MapItemViewBase> { item };
                dragAndDropService.DoDragDropMapItem(mapItems, (DependencyObject)sender, allowedEffects);
            }
            finally
            {
                monitorService.HideDropAreas();
                draggedItem = null;
            }
        }
    }
}
