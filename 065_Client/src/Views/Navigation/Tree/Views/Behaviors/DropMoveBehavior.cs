/*
 * Moves view items within the tree view by drag and drop. On each drag-over it finds the item
 * under the pointer and decides from the pointer's zone whether the drop goes before, after or
 * into that item. It shows an insertion line or a folder highlight, and expands a folder after the
 * pointer has hovered over its middle for a while. The drop handler repeats the same target
 * lookup, works out the destination folder and index, and passes them to the view model's Move.
 * The adorner, highlight and stopwatch state is shared between the handlers and is cleared when
 * the drag-and-drop manager reports completion.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using Telvonex.Core.Logging;
using Telvonex.UI.Mvvm;
using CA.Core.Extensions;
using Client.Common.DragAndDrop;
using Client.Common.UI.DragAndDrop;
using Client.Common.UI.UIHelpers;
using Client.Views.Data;
using Client.Application.ViewNavigation.Private;

namespace Client.Views.Navigation.Tree.Views.Behaviors
{
    public class DropMoveBehavior : BehaviorBase<TreeView>
    {
        /// <summary>
        /// The brush is passed to each InsertionAdorner that draws the drop line.
        /// </summary>
        public static readonly DependencyProperty SeparatorBrushProperty = DependencyProperty.Register("SeparatorBrush", typeof(Brush), typeof(DropMoveBehavior));

        /// <summary>
        /// These are distances from the scroll viewer's edges in device-independent units; each
        /// step scrolls by the offset given here.
        /// </summary>
        private const double VerticalAutoScrollTolerance = 40;
        private const double VerticalAutoScrollOffset = 10;

        private const double HorizontalAutoScrollTolerance = 40;
        private const double HorizontalAutoScrollOffset = 10;

        /// <summary>
        /// Hover time, in seconds, over a folder's middle before the folder is expanded.
        /// </summary>
        private const double HoverOverFolderTolerance = 0.5;

        /// <summary>
        /// Measures how long the pointer has stayed over the middle of the same folder across
        /// consecutive drag-over events.
        /// </summary>
        private readonly Stopwatch stopwatch = new Stopwatch();

        private InsertionAdorner insertionAdorner;
        /// <summary>
        /// The element the current adorner is attached to; its adorner layer is needed to remove
        /// the adorner.
        /// </summary>
        private FrameworkElement adornerItem;

        private ViewItemModel highlightedItem;

        public Brush SeparatorBrush
        {
            get { return (Brush) GetValue(SeparatorBrushProperty); }
            set { SetValue(SeparatorBrushProperty, value); }
        }

        protected override void Initialize()
        {
            base.Initialize();

            AssociatedObject.DragOver += OnDragOver;
            AssociatedObject.Drop += OnDrop;
            DragAndDropManager.DragDropCompleted += OnDragDropCompleted;
        }

        protected override void Uninitialize()
        {
            base.Uninitialize();

            AssociatedObject.DragOver -= OnDragOver;
            AssociatedObject.Drop -= OnDrop;
            DragAndDropManager.DragDropCompleted -= OnDragDropCompleted;
        }

        /// <summary>
        /// Returns the items to move. A single dragged item is accepted if it is editable. A group
        /// keeps only its editable items and is accepted only if they all have the same parent
        /// reference, or if none remain. Any other group gives an empty list, which rejects the
        /// drag.
        /// </summary>
        private static List<ViewItemModel> GetViewData(DragEventArgs e)
        {
            var viewDropData = DragAndDropManager.GetViewData(e.Data);
            if (viewDropData?.ViewFrame?.HasEditAccess == true)
            {
                return new List<ViewItemModel> { viewDropData };
            }

            var viewsData = DragAndDropManager.GetViewsData(e.Data)?.Where(v => v.ViewFrame?.HasEditAccess ?? false).ToList();
            if (viewsData != null && viewsData.Distinct((left, right) => ReferenceEquals(left.Parent, right.Parent)).Count() < 2)
            {
                return viewsData;
            }

            return new List<ViewItemModel>();
        }

        private void OnDragOver(object sender, DragEventArgs e)
        {
            // Auto-scrolling runs before any check, so even a rejected drag still scrolls the
            // tree.
            AutoScrollOnDrag(e);

            var viewItems = GetViewData(e);

            if (!viewItems.Any())
            {
                e.Handled = true;
                e.Effects = DragDropEffects.None;
                return;
            }

            // Unlike the other rejections, this path leaves the event unhandled and the effects
            // unchanged.
            if (!(AssociatedObject.DataContext is ViewNavigationViewModel viewModel))
            {
                Log.Info($"Associated object datacontext is null or not of type: {nameof(ViewNavigationViewModel)}");
                return;
            }

            if (viewModel.LockTreeViewNavigation)
            {
                e.Handled = true;
                e.Effects = DragDropEffects.None;
                return;
            }

            var targetBorder = e.OriginalSource as Border ?? DataBindingHelper.FindParent<Border>(e.OriginalSource as FrameworkElement);
            var targetElement = DataBindingHelper.FindParent<TreeViewItem>(e.OriginalSource as FrameworkElement);
            // Captured before RemoveHighlight clears it, so the Middle case can tell whether the
            // pointer is still over the same folder.
            var previousHighlightedItem = highlightedItem;

            // The feedback is rebuilt from scratch on every event, so only one adorner or
            // highlight exists at a time.
            RemoveInsertionAdorner();
            RemoveHighlight();

            // Stop pauses the stopwatch without resetting it; the Middle case resumes it, so the
            // elapsed time keeps adding up while the pointer stays on one folder.
            stopwatch.Stop();

            if (targetBorder == null)
            {
                e.Handled = true;
                e.Effects = DragDropEffects.None;
                return;
            }

            var target = targetElement?.DataContext as ViewItemModel;

            if (target == null)
            {
                e.Handled = true;
                e.Effects = DragDropEffects.None;
                return;
            }

            bool targetIsFolder = target.ViewFrame is FolderViewFrame;
            bool targetIsExpanded = targetElement.IsExpanded;
            var mousePosition = targetBorder.GetModifiedMousePosition(e.GetPosition(targetBorder));
            switch (mousePosition)
            {
                // Top inserts before the item, so the destination is its parent.
                case DragOverItemPosition.Top:
                    target = target.Parent;
                    CreateInsertionAdorner(targetBorder, true);
                    break;
                case DragOverItemPosition.Bottom:
                    // Bottom inserts after the item in its parent. An expanded folder is the
                    // exception: the folder itself stays the destination, and the drop places the
                    // items at its start.
                    if (!targetIsFolder || !targetIsExpanded)
                    {
                        target = target.Parent;
                    }
                    CreateInsertionAdorner(targetBorder, false);
                    break;
                case DragOverItemPosition.Middle:
                    if (targetIsFolder)
                    {
                        stopwatch.Start();

                        if (!ReferenceEquals(previousHighlightedItem, target))
                        {
                            // Reset also stops the stopwatch, so timing for a newly entered folder
                            // begins on the next event over it.
                            stopwatch.Reset();
                        }

                        SetHighlight(target);
                    }
                    break;
            }

            if (!CanDropItems(target, viewItems))
            {
                e.Handled = true;
                e.Effects = DragDropEffects.None;
                return;
            }

            // For example, after half a second over the middle of one collapsed folder, that
            // folder expands.
            if (stopwatch.Elapsed >= TimeSpan.FromSeconds(HoverOverFolderTolerance))
            {
                target.IsExpanded = true;
            }
        }

        private void OnDrop(object sender, DragEventArgs e)
        {
            AutoScrollOnDrag(e);

            // Restart clears the hover timer; OnDragDropCompleted stops it afterwards.
            stopwatch.Restart();

            var viewItems = GetViewData(e);
            if (!viewItems.Any())
            {
                e.Handled = true;
                e.Effects = DragDropEffects.None;
                return;
            }

            var targetBorder = e.OriginalSource as Border ?? DataBindingHelper.FindParent<Border>(e.OriginalSource as FrameworkElement);
            var targetElement = DataBindingHelper.FindParent<TreeViewItem>(e.OriginalSource as FrameworkElement);

            if (targetBorder == null)
            {
                e.Handled = true;
                e.Effects = DragDropEffects.None;
                return;
            }

            var target = targetElement?.DataContext as ViewItemModel;

            if (target == null)
            {
                e.Handled = true;
                e.Effects = DragDropEffects.None;
                return;
            }

            if (!(AssociatedObject.DataContext is ViewNavigationViewModel viewModel))
            {
                Log.Info($"Associated object datacontext is null or not of type: {nameof(ViewNavigationViewModel)}");
                return;
            }

            int toIndex = 0;
            bool targetIsFolder = target.ViewFrame is FolderViewFrame;
            // Unlike OnDragOver, this also requires children, so an expanded but empty folder
            // counts as collapsed here.
            bool targetIsExpanded = targetElement.IsExpanded && target.Children.Any();
            var mousePosition = targetBorder.GetModifiedMousePosition(e.GetPosition(targetBorder));
            switch (mousePosition)
            {
                case DragOverItemPosition.Top:
                    // For example, dropping on the top half of an item with LayoutIndex 2 inserts
                    // the items at index 2 of its parent, and the bottom half inserts them at
                    // index 3.
                    toIndex = target.LayoutItem.LayoutIndex;
                    target = target.Parent;
                    break;
                case DragOverItemPosition.Bottom:
                    if (!targetIsFolder || !targetIsExpanded)
                    {
                        toIndex = target.LayoutItem.LayoutIndex + 1;
                        target = target.Parent;
                    }
                    break;
                case DragOverItemPosition.Middle:
                    if (targetIsFolder)
                    {
                        // The middle of a folder appends the items. With 4 layout items, toIndex
                        // is 4; an expanded folder dropped on at the Bottom keeps toIndex 0.
                        toIndex = ((FolderViewFrame)target.ViewFrame).LayoutItems.Count;
                    }
                    break;
            }

            // A Middle drop on a non-folder item leaves that item as the target, so the drop ends
            // here.
            if (!(target.ViewFrame is FolderViewFrame targetFolder))
            {
                Log.Debug($"Not a valid parent: {target.Parent?.ViewFrame?.Name}");
                return;
            }

            // Check if the viewModels move is allowed and move
            if (!CanDropItems(target, viewItems))
            {
                e.Handled = true;
                e.Effects = DragDropEffects.None;
                return;
            }

            viewModel.Move(targetFolder, viewItems, toIndex);
        }

        /// <summary>
        /// Each item must pass the folder check and must resolve to the same root-or-blocked
        /// ancestor as the target, so that moves stay within one editable region.
        /// </summary>
        private static bool CanDropItems(ViewItemModel target, IEnumerable<ViewItemModel> items)
        {
            return items.All(item => CanDropInFolder(item, target) && ReferenceEquals(FindRootOrBlocked(item), FindRootOrBlocked(target)));
        }

        private static bool CanDropInFolder(ViewItemModel item, ViewItemModel target)
        {
            if (!(item.ViewFrame is FolderViewFrame))
            {
                return true;
            }

            // Walks up from the target. Reaching the root means the target lies outside the
            // dragged folder; reaching the folder itself means the drop would put it inside its
            // own subtree. For example, dragging folder A onto A/B walks B to A and fails.
            while (!ReferenceEquals(target, item))
            {
                if (target.ViewFrame is RootViewFrame)
                {
                    return true;
                }

                target = target.Parent;
            }

            return false;
        }

        /// <summary>
        /// Climbs from the item through editable ancestors and returns the first one without edit
        /// access, or the root if every step is editable.
        /// </summary>
        private static ViewItemModel FindRootOrBlocked(ViewItemModel item)
        {
            while (item.ViewFrame.HasEditAccess)
            {
                if (item.ViewFrame is RootViewFrame)
                    break;

                item = item.Parent;
            }

            return item;
        }

        /// <summary>
        /// Logs when the last adorned or highlighted item lacked edit access, then clears all drag
        /// feedback whatever the outcome.
        /// </summary>
        private void OnDragDropCompleted(object sender, AfterDragDropEventArgs afterDragDropEventArgs)
        {
            if (adornerItem != null && adornerItem.DataContext is ViewItemModel vm && !vm.ViewFrame.HasEditAccess)
            {
                Log.Info($"No edit acccess to {(adornerItem.DataContext as ViewItemModel)?.ViewFrame}");
            }
            else if (highlightedItem != null && !highlightedItem.ViewFrame.HasEditAccess)
            {
                Log.Info($"No edit acccess to {highlightedItem.ViewFrame}");
            }
            RemoveHighlight();
            RemoveInsertionAdorner();
            stopwatch.Stop();
        }

        private void RemoveHighlight()
        {
            if (highlightedItem == null)
                return;

            highlightedItem.IsHighLighted = false;
            highlightedItem = null;
        }

        private void SetHighlight(ViewItemModel item)
        {
            RemoveHighlight();

            if (item == null)
                return;

            item.IsHighLighted = true;
            highlightedItem = item;
        }

        private void RemoveInsertionAdorner()
        {
            // Both fields must be set for removal. adornerItem is always cleared, but
            // insertionAdorner is cleared only when an adorner layer is found.
            if (insertionAdorner == null || adornerItem == null)
            {
                return;
            }

            var layer = AdornerLayer.GetAdornerLayer(adornerItem);
            if (layer != null)
            {
                layer.Remove(insertionAdorner);
                insertionAdorner = null;
                Log.Debug($"Removed {nameof(InsertionAdorner)} for: {(adornerItem.DataContext as ViewItemModel)?.ViewFrame?.Name}");
            }

            adornerItem = null;
        }

        /// <summary>
        /// isInFirstHalf is true for Top drops, so the line is drawn at the top of the element.
        /// </summary>
        private void CreateInsertionAdorner(FrameworkElement item, bool isInFirstHalf)
        {
            adornerItem = item;

            var layer = AdornerLayer.GetAdornerLayer(item);
            insertionAdorner = new InsertionAdorner(true, isInFirstHalf, item, SeparatorBrush);
            layer.Add(insertionAdorner);
        }

        private void AutoScrollOnDrag(DragEventArgs e)
        {
            // Looks for a ScrollViewer inside the tree first, then among its ancestors.
            var scrollviewer = AssociatedObject.FindVisualChild<ScrollViewer>() ?? AssociatedObject.FindVisualParent<ScrollViewer>();
            if (scrollviewer == null)
            {
                return;
            }

            var treeViewPosition = e.GetPosition(scrollviewer);
            double bottom = treeViewPosition.Y;
            // For example, in a viewer 300 high, a pointer at Y 270 is past 260 (300 − 40), so the
            // view scrolls down by 10.
            if (bottom < VerticalAutoScrollTolerance)
            {
                scrollviewer.ScrollToVerticalOffset(scrollviewer.VerticalOffset - VerticalAutoScrollOffset);
            }
            else if (bottom > scrollviewer.ActualHeight - VerticalAutoScrollTolerance)
            {
                scrollviewer.ScrollToVerticalOffset(scrollviewer.VerticalOffset + VerticalAutoScrollOffset);
            }

            double right = treeViewPosition.X;
            if (right < HorizontalAutoScrollTolerance)
            {
                scrollviewer.ScrollToHorizontalOffset(scrollviewer.HorizontalOffset - HorizontalAutoScrollOffset);
            }
            else if (right > scrollviewer.ActualWidth - HorizontalAutoScrollTolerance)
            {
                scrollviewer.ScrollToHorizontalOffset(scrollviewer.HorizontalOffset + HorizontalAutoScrollOffset);
            }
        }
    }
}
