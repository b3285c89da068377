using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;

using Telvonex.ClientCommunication.Prism;
using Telvonex.Core.Logging;
using Telvonex.UI.Mvvm;

using Client.Common.Cameras.Data;
using Client.Common.DragAndDrop;
using Client.Configuration.Server.UserPermission;
using Client.Tabs.FullScreen;
using Client.LiveView.Views.Data;
using Client.LiveView.Views.UI;
using Client.LiveView.WorkspaceLiveView.Monitor;

namespace Client.Application.ViewNavigation.Private.DragAndDrop
{
    using IFullScreenService = Client.LiveView.FullScreen.Private.IFullScreenService;
    /// <summary>
    /// Handles drag and drop functionality for ViewNavigationControl.
    /// </summary>
    public class ViewNavigationControlDragAndDropBehavior : BehaviorBase<ItemsControl>
    {
        #region Constants
        private const double DragAdornerOpacity = 0.5;

        /// <summary>
        /// The dependency property for the left brush that draws a line when an item is dropped.
        /// </summary>
        public static readonly DependencyProperty SeparatorBrushProperty =
            DependencyProperty.Register(nameof(SeparatorBrush), typeof(Brush), typeof(ViewNavigationControlDragAndDropBehavior));

        /// <summary>
        /// The data format to use for this view navigation behavior
        /// </summary>
        readonly DataFormat format = DataFormats.GetDataFormat("DragDropItemsControl");

        /// <summary>
        /// A command that is called when an item is dropped.
        /// </summary>
        public static readonly DependencyProperty ItemDroppedCommandProperty =
            DependencyProperty.Register(nameof(ItemDroppedCommand), typeof(ICommand), typeof(ViewNavigationControlDragAndDropBehavior));
        #endregion // Constants

        #region Dependency properties

        /// <summary>
        /// The left brush that draws a line when an item is dropped.
        /// </summary>
        public Brush SeparatorBrush
        {
            get => (Brush)GetValue(SeparatorBrushProperty);
            set => SetValue(SeparatorBrushProperty, value);
        }

        /// <summary>
        /// A command that is called when an item is dropped.
        /// </summary>
        public ICommand ItemDroppedCommand
        {
            get => (ICommand)GetValue(ItemDroppedCommandProperty);
            set => SetValue(ItemDroppedCommandProperty, value);
        }

        /// <summary>
        /// Enable or disable drag-reorder
        /// </summary>
        public static readonly DependencyProperty IsEnabledProperty =
            DependencyProperty.Register(nameof(IsEnabled), typeof(bool), typeof(ViewNavigationControlDragAndDropBehavior), new PropertyMetadata(false));

        /// <summary>
        /// Gets or sets a value indicating whether the behavior is enabled or not.
        /// </summary>
        public bool IsEnabled
        {
            get => (bool)GetValue(IsEnabledProperty);
            set => SetValue(IsEnabledProperty, value);
        }

        /// <summary>
        /// Gets or sets a value indicating whether a basic drag adorner should be used or not.
        /// </summary>
        public static readonly DependencyProperty UseBasicDragAdornerProperty =
        DependencyProperty.Register(nameof(UseBasicDragAdorner), typeof(bool), typeof(ViewNavigationControlDragAndDropBehavior), new PropertyMetadata(false));

        /// <summary>
        /// Gets or sets a value indicating whether a basic drag adorner should be used or not.
        /// </summary>
        public bool UseBasicDragAdorner
        {
            get => (bool)GetValue(UseBasicDragAdornerProperty);
            set => SetValue(UseBasicDragAdornerProperty, value);
        }
        #endregion // Dependency properties

        #region Private variables

        private Point initialMousePosition;
        private Vector initialMouseOffset;
        /// <summary>
        /// Reordering needs both a non-full-screen client and view edit permission; hasAccess is
        /// read once in Initialize, so a later permission change is not seen.
        /// </summary>
        private bool IsRearrangeAllowed => !fullScreenService.IsFullScreenMode && hasAccess;
        private object draggedData;
        private InsertionAdorner insertionAdorner;
        private Window topWindow;
        private FrameworkElement sourceItem;
        private FrameworkElement targetItem;
        private int insertionIndex;
        private bool isInFirstHalf;
        private DragAdorner dragAdorner;
        private IDropViewOnScreenService dropViewOnScreenService;
        private IFullScreenService fullScreenService;
        private bool hasAccess;
        private object associatedViewModel;

        #endregion // Private variables
        #region Overridden methods
        /// <summary>
        /// If the behavior is enabled
        /// </summary>
        protected override void Initialize()
        {
            // IsEnabled is checked only here, so it must be set before the behavior attaches;
            // setting it later attaches no handlers.
            if (!IsEnabled)
            {
                return;
            }

            AssociatedObject.AllowDrop = true;
            AssociatedObject.PreviewMouseLeftButtonDown += PreviewMouseLeftButtonDown;
            AssociatedObject.PreviewMouseMove += PreviewMouseMove;
            AssociatedObject.PreviewMouseLeftButtonUp += PreviewMouseLeftButtonUp;
            AssociatedObject.PreviewDragEnter += PreviewDragEnter;
            AssociatedObject.PreviewDragOver += PreviewDragOver;
            AssociatedObject.PreviewDragLeave += PreviewDragLeave;
            AssociatedObject.PreviewDrop += PreviewDrop;
            // The DataContext is captured once; if it changes afterwards, the grid-view drag data
            // is read from the old view model.
            associatedViewModel = AssociatedObject.DataContext;
            fullScreenService = ServiceLocator.Get<IFullScreenService>();
            dropViewOnScreenService = ServiceLocator.Get<IDropViewOnScreenService>();
            // Blocks the UI thread on the permission call until it completes.
            hasAccess = ServiceLocator.Get<IUserPermissionService>().CanEditViewsAsync().Result;
        }

        /// <summary>
        /// Removes the event handlers
        /// </summary>
        protected override void Uninitialize()
        {
            AssociatedObject.AllowDrop = false;
            AssociatedObject.PreviewMouseLeftButtonDown -= PreviewMouseLeftButtonDown;
            AssociatedObject.PreviewMouseMove -= PreviewMouseMove;
            AssociatedObject.PreviewMouseLeftButtonUp -= PreviewMouseLeftButtonUp;
            AssociatedObject.PreviewDrop -= PreviewDrop;
            AssociatedObject.PreviewDragEnter -= PreviewDragEnter;
            AssociatedObject.PreviewDragOver -= PreviewDragOver;
            AssociatedObject.PreviewDragLeave -= PreviewDragLeave;
        }
        #endregion // Overridden methods

        #region Mouse events
        private void PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Ignore double-click events when updating tab order so that drag and drop reordering
            // does not occur after collapsing/expanding treeview node from a double click
            if (e.ClickCount != 1)
            {
                return;
            }

            // Only visuals can be dragged
            if (!(e.OriginalSource is Visual originalSource))
            {
                return;
            }

            // All drag positions are measured against the top window so that the start and current
            // points share one coordinate space.
            topWindow = Window.GetWindow(AssociatedObject);
            initialMousePosition = e.GetPosition(topWindow);

            // Get the dragged item container
            sourceItem = AssociatedObject.ContainerFromElement(originalSource) as FrameworkElement;
            if (sourceItem != null)
            {
                // A non-null draggedData marks a drag as pending; PreviewMouseMove does nothing
                // until it is set.
                draggedData = sourceItem.DataContext;
            }
        }

        private void PreviewMouseMove(object sender, MouseEventArgs e)
        {
            if (draggedData == null)
            {
                return;
            }

            // A drag starts only once the mouse passes the system drag threshold on either telvonex,
            // so plain clicks still select items.
            if (IsMovementBigEnough(initialMousePosition, e.GetPosition(topWindow)))
            {
                // Get offset of initial point and initial offset in item
                initialMouseOffset = initialMousePosition - AssociatedObject.TranslatePoint(new Point(0, 0), topWindow);

                var dataObject = new DataObject();

                // Add item to drag to the DataObject only if rearranging is allowed
                if (IsRearrangeAllowed && ((IViewFrameIconViewModel)draggedData).ViewFrame.HasEditAccess)
                {
                    dataObject.SetData(format.Name, draggedData);
                }

                // Groups get no ViewDropData, so they can be reordered in the panel but never
                // dropped on a screen.
                if (!(((IViewFrameIconViewModel)draggedData).ViewFrame is GroupViewFrame))
                {
                    TreeViewNavigationControlViewModel tab = associatedViewModel as TreeViewNavigationControlViewModel;

                    // First, get data for default drag
                    ViewDropData viewDropData = GetViewDropData(draggedData);

                    // Use the drag data of the tab instead when it holds a grid view
                    ViewDropData tabDragData = tab?.CamerasDragDropData;
                    // When the tab's drag data holds a grid view, it replaces the dragged item's
                    // own data, so the whole grid is what lands on a screen.
                    if (tabDragData?.LayoutItem.ViewFrame is GridViewFrame)
                    {
                        viewDropData = tabDragData;
                    }
                    dataObject.SetData(viewDropData);
                }

                // DoDragDrop blocks until the drop or cancel, so the cleanup below runs once per
                // drag whatever the result.
                DragDrop.DoDragDrop(sender as DependencyObject, dataObject, DragDropEffects.Move);
                dropViewOnScreenService.HideDropAreas();
                RemoveDraggedAdorner();
                draggedData = null;
            }
        }

        private void PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            draggedData = null;
        }
        #endregion // Mouse events

        #region Event handlers
        private void PreviewDragEnter(object sender, DragEventArgs e)
        {
            DecideDropTarget(e);
            // DecideDropTarget runs first so screen drop areas show even for drags the panel
            // refuses.
            var view = CanDropInViewNavigationPanel(e);
            if (view == null)
            {
                return;
            }

            CreateOrUpdateDraggedAdorner(e.GetPosition(topWindow));

            CreateInsertionAdorner();

            if (dragAdorner != null)
            {
                dragAdorner.Visibility = Visibility.Visible;
            }

            e.Handled = true;
        }

        private object CanDropInViewNavigationPanel(DragEventArgs dragEventArgs)
        {
            // Only data stored under this behavior's own format is accepted; anything else gets
            // DragDropEffects.None.
            var dropableViewNavigationPanelData = GetViewNavigationPanelDraggedData(dragEventArgs);
            if (dropableViewNavigationPanelData == null)
            {
                dragEventArgs.Effects = DragDropEffects.None;
                dragEventArgs.Handled = true;
            }

            return dropableViewNavigationPanelData;
        }

        private void PreviewDragOver(object sender, DragEventArgs e)
        {
            DecideDropTarget(e);
            var view = CanDropInViewNavigationPanel(e);
            if (view == null)
            {
                return;
            }

            CreateOrUpdateDraggedAdorner(e.GetPosition(topWindow));

            UpdateInsertionAdornerPosition();
            e.Handled = true;
        }

        private void PreviewDragLeave(object sender, DragEventArgs e)
        {
            var view = CanDropInViewNavigationPanel(e);
            if (view == null)
            {
                return;
            }
            RemoveInsertionAdorner();
            if (dragAdorner != null)
            {
                dragAdorner.Visibility = Visibility.Collapsed;
            }

            e.Handled = true;
        }

        private void PreviewDrop(object sender, DragEventArgs e)
        {
            if (ItemDroppedCommand == null)
            {
                return;
            }

            var view = CanDropInViewNavigationPanel(e);
            if (view == null)
            {
                return;
            }
            // Stays null when the Move flag is missing, which means the item is inserted without
            // removing its old copy.
            int? isMovedFromIdx = null;

            // If the DragDropEffects.Move flag was set, remove the dragged item from its previous position.
            if ((e.Effects & DragDropEffects.Move) != 0)
            {
                isMovedFromIdx = RemoveItem(view);
            }

            // Removing an earlier item shifts later indexes down by one. Example: moving index 1
            // to insertion index 4 removes it first, so it is inserted at index 3.
            if (isMovedFromIdx.HasValue && isMovedFromIdx.Value < insertionIndex)
            {
                insertionIndex = insertionIndex - 1;
            }

            Log.Info("ControlEvent- User is reordering views. Moved view at position {0} to position {1}", isMovedFromIdx, insertionIndex);

            // Insert the item being dragged into the new position.
            InsertItem(view);

            RemoveDraggedAdorner();
            RemoveInsertionAdorner();

            e.Handled = true;
            
            // Dropping an item back where it was skips the command, although the list was still
            // rewritten.
            if (isMovedFromIdx.HasValue && insertionIndex == isMovedFromIdx.Value)
            {
                return;
            }

            // The bool is true when the item moved toward the end. If isMovedFromIdx is null the
            // lifted comparison is false.
            ItemDroppedCommand.Execute(new List<object> { view, insertionIndex > isMovedFromIdx });
        }
        #endregion // Event handlers

        #region View navigation panel drag/drop
        private object GetViewNavigationPanelDraggedData(DragEventArgs e) => e.Data.GetData(format.Name);

        /// <summary>
        /// Removes an item from the source collection based on it's item
        /// </summary>
        /// <param name="itemToRemove">Item that is to removed from source collection</param>
        /// <returns>The index of the removed item or -1 if not found</returns>
        private int RemoveItem(object itemToRemove)
        {
            int idx = AssociatedObject.Items.IndexOf(itemToRemove);

            // Only an IList ItemsSource can be changed; otherwise the index is still returned but
            // nothing is removed.
            if (AssociatedObject.ItemsSource is IList sourceCollection && itemToRemove != null && sourceCollection != null &&
                idx >= 0 && idx < sourceCollection.Count)
            {
                sourceCollection.RemoveAt(idx);
            }
            return idx;
        }

        private void InsertItem(object itemToInsert)
        {
            if (!(AssociatedObject.ItemsSource is IList sourceCollection) || itemToInsert == null || sourceCollection == null)
            {
                return;
            }

            try
            {
                // An out-of-range index is logged and the item is not inserted. If RemoveItem
                // already ran, the item is gone from the list.
                sourceCollection.Insert(insertionIndex, itemToInsert);
            }
            catch (ArgumentOutOfRangeException)
            {
                Log.Warn("Insertion index: {0} is not valid", insertionIndex);
            }
        }
        #endregion // View navigation panel drag/drop

        #region View preview drag/drop
        private static ViewDropData GetViewDropData(object draggedDataObject)
        {
            if (draggedDataObject is IViewFrameIconViewModel draggedViewModel)
            {
                return new ViewDropData(draggedViewModel.LayoutItem);
            }

            return null;
        }
        #endregion // View preview drag/drop

        private void DecideDropTarget(DragEventArgs e)
        {
            ShowScreenDropTarget(e);
            ShowViewNavigationPanelDropTarget(e);
        }

        private void ShowViewNavigationPanelDropTarget(DragEventArgs e)
        {
            // Dont care, if the target is not supported
            var view = CanDropInViewNavigationPanel(e);
            if (view == null)
            {
                return;
            }

            int itemsCount = AssociatedObject.Items.Count;
            if (itemsCount > 0)
            {
                // Find the drop target
                targetItem = AssociatedObject.ContainerFromElement(e.OriginalSource as DependencyObject) as FrameworkElement;

                if (targetItem != null)
                {
                    Point position = e.GetPosition(targetItem);

                    insertionIndex = AssociatedObject.ItemContainerGenerator.IndexFromContainer(targetItem);
                    isInFirstHalf = IsInFirstHalf(targetItem, position);

                    // Dropping on the right half of an item inserts after it; items are split by
                    // width, so the list is laid out horizontally.
                    if (!isInFirstHalf)
                    {
                        insertionIndex++;
                    }
                }
                else // If there was not any target, then the position must be either at the beginning or at the end of the list.
                {
                    // With no item under the cursor, the index kept from the last DragOver decides
                    // the end: zero means the start.
                    if (insertionIndex == 0)  // If the position is at the beginning of the list.
                    {
                        targetItem = AssociatedObject.ItemContainerGenerator.ContainerFromIndex(0) as FrameworkElement;
                        isInFirstHalf = true;
                    }
                    else
                    {
                        // Uses the cursor's X relative to the dragged item to choose the end.
                        // sourceItem is null for drags that began outside this control.
                        if (e.GetPosition(sourceItem).X > 0)  // If the position is at the end of the list.
                        {
                            targetItem = AssociatedObject.ItemContainerGenerator.ContainerFromIndex(itemsCount - 1) as FrameworkElement;
                            isInFirstHalf = false;
                            // Inserting at Count appends, so the drop goes after the last item.
                            insertionIndex = itemsCount;
                        }
                        else  // If the position is at the beginning of the list.
                        {
                            targetItem = AssociatedObject.ItemContainerGenerator.ContainerFromIndex(0) as FrameworkElement;
                            isInFirstHalf = true;
                            insertionIndex = 0;
                        }
                    }
                }
            }
            else
            {
                // An empty list leaves no target to adorn, and the only valid insertion index is
                // zero.
                targetItem = null;
                insertionIndex = 0;
            }
        }

        private void ShowScreenDropTarget(DragEventArgs e)
        {
            var viewDropData = e.Data.GetData(typeof(ViewDropData));
            if (viewDropData == null)
            {
                return;
            }

            // Only the ViewDropData is passed on, not the panel's reorder data.
            var dataObject = new DataObject(viewDropData);

            dropViewOnScreenService.ShowDropAreas(dataObject);
        }

        private void CreateOrUpdateDraggedAdorner(Point currentPosition)
        {
            if (UseBasicDragAdorner)
            {
                return;
            }

            if (dragAdorner == null)
            {
                // Create the adorner, with a semi-transparent brush of the dragged item.
                var layer = AdornerLayer.GetAdornerLayer(AssociatedObject);
                // The adorner paints a live VisualBrush of the dragged container, so the item must
                // have been pressed in this control.
                var brush = new VisualBrush(sourceItem) { Opacity = DragAdornerOpacity };

                dragAdorner = new DragAdorner(AssociatedObject, sourceItem.RenderSize, brush);
                layer.Add(dragAdorner);
            }

            // Update mouse position on adorner
            Point position = sourceItem.TranslatePoint(new Point(0, 0), AssociatedObject);
            // The adorner follows the mouse only horizontally; Y stays at the item's own row.
            dragAdorner.SetOffsets(currentPosition.X - initialMousePosition.X + initialMouseOffset.X, position.Y);
        }

        private void CreateInsertionAdorner()
        {
            if (targetItem != null)
            {
                var layer = AdornerLayer.GetAdornerLayer(targetItem);
                // The separator is drawn on the target item's left or right side depending on
                // isInFirstHalf.
                insertionAdorner = new InsertionAdorner(false, isInFirstHalf, targetItem, SeparatorBrush);
                layer.Add(insertionAdorner);
            }
        }

        private void UpdateInsertionAdornerPosition()
        {
            if (insertionAdorner != null)
            {
                insertionAdorner.IsInFirstHalf = isInFirstHalf;
                insertionAdorner.InvalidateVisual();
            }
        }

        private void RemoveInsertionAdorner()
        {
            // The adorner stays in place if targetItem has already become null or has no adorner
            // layer.
            if (insertionAdorner != null && targetItem != null)
            {
                var layer = AdornerLayer.GetAdornerLayer(targetItem);
                if (layer != null)
                {
                    layer.Remove(insertionAdorner);
                    insertionAdorner = null;
                }
            }
        }

        private void RemoveDraggedAdorner()
        {
            if (dragAdorner != null)
            {
                var layer = AdornerLayer.GetAdornerLayer(AssociatedObject);
                layer.Remove(dragAdorner);
                dragAdorner = null;
            }
        }

        private static bool IsInFirstHalf(FrameworkElement listItem, Point mousePoint)
        {
            // Example: for a 120-wide item, X below 60 counts as the first half.
            return mousePoint.X < listItem.ActualWidth / 2;
        }

        private static bool IsMovementBigEnough(Point initialMousePoint, Point mousePoint)
        {
            double minimumHorizontalDragDistance = SystemParameters.MinimumHorizontalDragDistance;
            double minimumVerticalDragDistance = SystemParameters.MinimumVerticalDragDistance;
            return Math.Abs(mousePoint.X - initialMousePoint.X) >= minimumHorizontalDragDistance ||
                   Math.Abs(mousePoint.Y - initialMousePoint.Y) >= minimumVerticalDragDistance;
        }
    }
}
