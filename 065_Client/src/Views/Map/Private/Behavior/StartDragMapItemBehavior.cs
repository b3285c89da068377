/*
 * Starts a drag-and-drop of a map item after the left mouse button is pressed on it and the
 * pointer then moves far enough. A single left press records the start position and the item under
 * the pointer. A later mouse move starts the drag, and releasing the button cancels it. During the
 * drag, the monitor service's drop areas are shown, and they are hidden again when the drag call
 * returns.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Telvonex.DependencyInjection;
using Telvonex.UI.Mvvm;
using Client.Common.UI.DragAndDrop;
using Client.Common.UI.UIHelpers;
using Client.Tabs.Monitor;

namespace Client.Views.Map.Private.Behavior
{
    public class StartDragMapItemBehavior : BehaviorBase<FrameworkElement>
    {
        private readonly IMonitorService monitorService;
        private readonly IDragAndDropService dragAndDropService;
        /// <summary>
        /// Pointer position at the press, in AssociatedObject coordinates, used as the origin for
        /// the movement threshold.
        /// </summary>
        private Point initialMousePosition;
        /// <summary>
        /// Holds either a CoverageArea, which marks a press that must not drag, or the
        /// MapItemViewBase to drag; null means no drag is pending.
        /// </summary>
        private object draggedItem;

        public StartDragMapItemBehavior()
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
            // Double clicks and any other multi-clicks never arm a drag.
            if (e.ClickCount != 1)
            {
                return;
            }

            if (!(e.OriginalSource is Visual visual))
            {
                return;
            }

            // We do not want to start a drag of an overlapping coverage area
            if (visual is CoverageArea)
            {
                // Storing the area, not null, keeps a drag blocked from this press. The start
                // position is left unchanged, because the move handler rejects CoverageArea before
                // using it.
                draggedItem = visual;
                return;
            }

            initialMousePosition = e.GetPosition(AssociatedObject);

            MapItemViewBase mapItem = visual.FindDataContextParent<MapItemViewBase>();
            ListBox listBox = visual.FindParent<ListBox>();

            // A drag is armed only when the press is inside a ListBox and has a MapItemViewBase
            // data context above it.
            if (mapItem == null ||
                listBox == null)
            {
                return;
            }

            draggedItem = mapItem;
        }

        private void OnPreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Releasing the button before the threshold is passed cancels the pending drag.
            draggedItem = null;
        }

        private void OnPreviewMouseMove(object sender, MouseEventArgs e)
        {
            // Every mouse move returns here until an armed map item has been moved past the
            // IsMovementBigEnough threshold from the press point.
            if (draggedItem == null ||
                !initialMousePosition.IsMovementBigEnough(e.GetPosition(AssociatedObject)) ||
                draggedItem is CoverageArea ||
                !(draggedItem is MapItemViewBase))
            {
                return;
            }

            try
            {
                // Drop areas are shown just before the drag starts, and the finally block hides
                // them even if the drag call throws.
                monitorService.ShowDropAreas();
                dragAndDropService.DoDragDropMapItem(new List<MapItemViewBase>{ (MapItemViewBase)draggedItem }, (DependencyObject)sender, DragDropEffects.Move);
            }
            finally
            {
                monitorService.HideDropAreas();
                // Clearing the item ensures that further moves after the drag ends do not start a
                // second drag without a new press.
                draggedItem = null;
            }
        }
    }
}
