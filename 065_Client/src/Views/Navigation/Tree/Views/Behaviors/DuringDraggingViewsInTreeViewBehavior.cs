/*
 * Gives live feedback while views are dragged over the navigation tree. It scrolls near the edges,
 * highlights and expands folders, shows an insertion line adorner where a drop would land, and
 * turns off AllowDrop on tree items that cannot receive the views. DragEnter, DragOver and
 * DragLeave all go through SetProperties, which tracks the tree item and pointer zone under the
 * mouse and updates the adorner and highlight; it returns true only when the hovered item changed.
 * A stopwatch, restarted on enter and leave, times the hover for folder expansion. When a view
 * drag completes, every AllowDrop change, highlight and adorner is reset.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using Telvonex.ClientCommunication.Prism;
using Telvonex.Core.Logging;
using Telvonex.UI.Mvvm;
using Client.Common.DragAndDrop;
using Client.Common.UI;
using Client.Common.UI.DragAndDrop;
using Client.Common.UI.UIHelpers;
using Client.Configuration.Server.UserPermission;
using Client.LiveView.Views.Data;
using Client.Application.ViewNavigation.Private;

namespace Client.Views.Navigation.Tree.Views.Behaviors
{
    public class DuringDraggingViewsInTreeViewBehavior : BehaviorBase<TreeView>
    {
        /// <summary>
        /// The brush is handed to each new insertion adorner; as a dependency property it can be
        /// bound from XAML.
        /// </summary>
        public static readonly DependencyProperty SeparatorBrushProperty = DependencyProperty.Register("SeparatorBrush", typeof(Brush), typeof(DuringDraggingViewsInTreeViewBehavior));

        /// <summary>
        /// Within 40 units of an edge of the scroll viewer, each drag event scrolls 10 units toward
        /// that edge. The vertical and horizontal pairs work the same way.
        /// </summary>
        private const double VerticalAutoScrollTolerance = 40;
        private const double VerticalAutoScrollOffset = 10;

        private const double HorizontalAutoScrollTolerance = 40;
        private const double HorizontalAutoScrollOffset = 10;

        /// <summary>
        /// A folder expands only after being hovered this many seconds, counted from the last
        /// DragEnter or DragLeave.
        /// </summary>
        private const double HoverOverFolderTolerance = 0.5;

        /// <summary>
        /// Holds every tree item whose AllowDrop was turned off during this drag, so ResetAllowDrop
        /// can turn each one back on when the drag completes.
        /// </summary>
        private readonly List<TreeViewItem> allowDropIsFalseList = new List<TreeViewItem>();

        private readonly Stopwatch stopwatch = new Stopwatch();

        /// <summary>
        /// currentItem and currentTreeItem are the model and container under the pointer.
        /// previousItem is the model hovered before, kept so its highlight can be cleared.
        /// </summary>
        private ViewItemModel currentItem;
        private ViewItemModel previousItem;
        private ViewNavigationViewModel viewModel;
        private TreeViewItem currentTreeItem;

        /// <summary>
        /// This is the pointer's zone on the current container. It persists across items, so a new
        /// item entered in the same zone does not count as a zone change.
        /// </summary>
        private DragOverItemPosition currentPosition;
        private DragOverItemPosition previousPosition;

        private InsertionAdorner insertionAdorner;
        private FrameworkElement currentContainer;
        /// <summary>
        /// Edit permission is read once on attach. Without it, newly entered items are made to
        /// refuse drops and the adorner stays hidden.
        /// </summary>
        private bool hasAccess = false;

        public Brush SeparatorBrush
        {
            get
            {
                return (Brush)GetValue(SeparatorBrushProperty);
            }
            set
            {
                SetValue(SeparatorBrushProperty, value);
            }
        }

        /// <summary>
        /// Called after the behavior is attached.
        /// </summary>
        protected override void Initialize()
        {
            base.Initialize();
            AssociatedObject.DragEnter += OnDragEnter;
            AssociatedObject.DragOver += OnDragOver;
            AssociatedObject.DragLeave += OnDragLeave;
            DragAndDropManager.DragDropCompleted += OnDragDropCompleted;

            var userPermissionService = ServiceLocator.Get<IUserPermissionService>();
            // The permission is read synchronously by waiting on the task's Result.
            hasAccess = userPermissionService.CanEditViewsAsync().Result;
        }

        /// <summary>
        /// Called when the behavior is being detached.
        /// </summary>
        protected override void Uninitialize()
        {
            base.Uninitialize();
            AssociatedObject.DragEnter -= OnDragEnter;
            AssociatedObject.DragOver -= OnDragOver;
            AssociatedObject.DragLeave -= OnDragLeave;
            DragAndDropManager.DragDropCompleted -= OnDragDropCompleted;
        }

        /// <summary>
        /// Restarting the stopwatch here and in DragEnter makes hover time count from the latest
        /// boundary crossing. When SetProperties reports a new item, the highlight it just set and
        /// the adorner it just created are removed again.
        /// </summary>
        private void OnDragLeave(object sender, DragEventArgs e)
        {
            AutoScrollOnDrag(e);
            stopwatch.Restart();
            if (!SetProperties(e)) return;

            UnHighlight();

            RemoveInsertionAdorner(currentContainer);
        }

        /// <summary>
        /// AllowDrop is re-evaluated only when the hovered item changes, because SetProperties
        /// returns false otherwise.
        /// </summary>
        private void OnDragOver(object sender, DragEventArgs e)
        {
            AutoScrollOnDrag(e);
            if (!SetProperties(e)) return;
            AdjustAllowDrop(e);
        }

        private void OnDragEnter(object sender, DragEventArgs e)
        {
            AutoScrollOnDrag(e);
            stopwatch.Restart();
            if (!SetProperties(e)) return;
            AdjustAllowDrop(e);
        }

        /// <summary>
        /// Only drags carrying one or several views are cleaned up here. The reset walks the whole
        /// model tree from the root, so highlights on items that are no longer tracked are cleared
        /// too.
        /// </summary>
        private void OnDragDropCompleted(object sender, AfterDragDropEventArgs afterDragDropEventArgs)
        {
            var key = afterDragDropEventArgs.Key;
            if (!DragAndDropManager.MultipleViewsKey.Equals(key) && !DragAndDropManager.OneViewKey.Equals(key))
                return;

            viewModel = AssociatedObject.DataContext as ViewNavigationViewModel;
            if (viewModel == null)
            {
                Log.Info($"Associated object datacontext is null or not of type: {nameof(ViewNavigationViewModel)}");
                return;
            }

            ResetAllowDrop();
            ResetHighLight(viewModel.RootItem);
            RemoveInsertionAdorner(currentContainer);
        }

        /// <summary>
        /// Clears the highlight depth-first over the whole subtree. Recursion depth equals the
        /// nesting depth of the tree.
        /// </summary>
        private static void ResetHighLight(ViewItemModel item)
        {
            item.IsHighLighted = false;
            foreach (var child in item.Children)
            {
                ResetHighLight(child);
            }
        }

        /// <summary>
        /// Clears the previous item's highlight first. For a folder under the pointer, it expands
        /// the folder once 0.5 s or more have passed and highlights it only in the Middle zone,
        /// where a drop goes inside it. For example, a folder's middle held for 0.6 s expands it
        /// and highlights it; moving to its top zone keeps it expanded but clears the highlight.
        /// Non-folders get no highlight here.
        /// </summary>
        private void AdjustHighlight()
        {
            if (previousItem != null)
            {
                previousItem.IsHighLighted = false;
            }

            if (!(currentItem?.ViewFrame is FolderViewFrame))
                return;

            var spentTime = stopwatch.Elapsed;
            if (spentTime >= TimeSpan.FromSeconds(HoverOverFolderTolerance))
            {
                currentItem.IsExpanded = true;
            }

            currentItem.IsHighLighted = currentPosition == DragOverItemPosition.Middle;
        }

        private void UnHighlight()
        {
            if (currentItem != null)
                currentItem.IsHighLighted = false;

            if (previousItem != null)
                previousItem.IsHighLighted = false;
        }

        private void ResetAllowDrop()
        {
            foreach (var item in allowDropIsFalseList)
            {
                item.AllowDrop = true;
            }
            allowDropIsFalseList.Clear();
        }

        /// <summary>
        /// Turns AllowDrop off on the current container when the target is one of the dragged views
        /// or their descendants, or when the user lacks edit rights, so WPF stops treating it as a
        /// drop target. Nothing turns it back on until the drag completes.
        /// </summary>
        private void AdjustAllowDrop(DragEventArgs e)
        {
            if (currentItem == null)
                return;

            var viewItems = GetViewData(e);
            // One must not drag and drop a view into itself or into one of its children.
            var isTargetAMemberOfDraggedItems = !currentItem.CanMoveInto(viewItems);
            if (isTargetAMemberOfDraggedItems || !hasAccess)
            {
                SetAllowDropToFalse(currentTreeItem);
            }
        }

        /// <summary>
        /// Recording the item is what lets ResetAllowDrop undo the change later.
        /// </summary>
        private void SetAllowDropToFalse(TreeViewItem item)
        {
            item.AllowDrop = false;
            allowDropIsFalseList.Add(item);
        }

        /// <summary>
        /// Runs on every drag event. It returns false when the drag carries no views, has no
        /// source, or the data context is not the navigation view model. It also returns false
        /// while the pointer stays over the same tree item, but first refreshes the adorner if the
        /// zone changed and refreshes the highlight. On a new item it shifts current to previous,
        /// builds a fresh adorner, and returns true so callers can run their item-change logic.
        /// </summary>
        private bool SetProperties(DragEventArgs e)
        {
            ViewItemModel viewData = DragAndDropManager.GetViewData(e.Data);
            IEnumerable<ViewItemModel> viewsData = DragAndDropManager.GetViewsData(e.Data);

            if (viewData == null && viewsData == null)
            {
                return false;
            }

            if (e.Source == null)
            {
                return false;
            }

            viewModel = AssociatedObject.DataContext as ViewNavigationViewModel;
            if (viewModel == null)
            {
                Log.Info($"Associated object datacontext is null or not of type: {nameof(ViewNavigationViewModel)}");
                return false;
            }

            // The border hosts the adorner and is also the element the pointer zone is measured
            // on.
            var border = e.OriginalSource as Border ?? (e.OriginalSource as FrameworkElement).
                                                                     FindParent<Border>();

            currentContainer = border;

            var treeViewItem = currentContainer.FindParent<TreeViewItem>();

            if (!HasCurrentItemChanged(treeViewItem))
            {
                if (SetInternalPosition(currentContainer, e))
                {
                    UpdateInsertionAdorner(e);
                }
                AdjustHighlight();
                return false;
            }

            // The old adorner must be removed before a new one is made, because the single
            // insertionAdorner field tracks only one.
            RemoveInsertionAdorner(currentContainer);

            currentTreeItem = treeViewItem;
            previousItem = currentItem;
            currentItem = (currentTreeItem?.DataContext as ViewItemModel);

            // The adorner starts in first-half mode. The zone reading and update that follow set
            // it to the real zone, and the update runs even when the zone has not changed.
            CreateInsertionAdorner(currentContainer, true);
            SetInternalPosition(currentContainer, e);
            UpdateInsertionAdorner(e);
            AdjustHighlight();

            return true;
        }

        /// <summary>
        /// True when exactly one side is null, or when both are set and unequal. Two nulls count as
        /// unchanged.
        /// </summary>
        private bool HasCurrentItemChanged(TreeViewItem newItem) =>
            newItem != null && !newItem.Equals(currentTreeItem)
            || currentTreeItem != null && !currentTreeItem.Equals(newItem);

        /// <summary>
        /// Classifies the pointer into Top, Middle or Bottom on the element and stores the result.
        /// It returns true only when the zone differs from the stored one; previousPosition keeps
        /// the old zone for the log line.
        /// </summary>
        private bool SetInternalPosition(FrameworkElement item, DragEventArgs e)
        {
            var newPosition = item.GetModifiedMousePosition(e.GetPosition(item));

            if (currentPosition == newPosition)
            {
                return false;
            }
            previousPosition = currentPosition;
            currentPosition = newPosition;
            Log.Debug(string.Format(
                CultureInfo.InvariantCulture,
                "New pos: {0}, prev pos: {1}, " +
                "abs pos Y : {2}, item actual height: {3}, for: {4}",
                currentPosition, previousPosition, e.GetPosition(item).Y, item.ActualHeight, currentItem?.LayoutItem?.ViewFrame?.Name));
            return true;
        }

        /// <summary>
        /// The new adorner is kept in insertionAdorner so that later updates and removal can reach
        /// it.
        /// </summary>
        private void CreateInsertionAdorner(FrameworkElement item, bool isInFirstHalf)
        {
            var layer = AdornerLayer.GetAdornerLayer(item);
            insertionAdorner = new InsertionAdorner(true, isInFirstHalf, item, SeparatorBrush);
            layer.Add(insertionAdorner);
        }

        /// <summary>
        /// Removal happens only when an adorner exists and a layer is found for the element. Only
        /// then is the field cleared.
        /// </summary>
        private void RemoveInsertionAdorner(FrameworkElement item)
        {
            if (insertionAdorner == null || item == null)
                return;

            var layer = AdornerLayer.GetAdornerLayer(item);
            if (layer != null)
            {
                layer.Remove(insertionAdorner);
                insertionAdorner = null;
                Log.Debug(string.Format(
                    CultureInfo.InvariantCulture,
                    "Removed InsertionAdorner for: {0}",
                    (item.DataContext as ViewItemModel)?.ViewFrame?.Name));
            }
        }

        /// <summary>
        /// Hides the line without edit rights, or when the target is among the dragged views or
        /// their descendants. On a folder, Top shows it on the first half and Bottom on the second
        /// half. Middle hides it, since the folder highlight marks that drop. On other items, Top
        /// selects the first half and every other zone the second half, and visibility is left as
        /// it was.
        /// </summary>
        private void UpdateInsertionAdorner(DragEventArgs e)
        {
            // One must not drag and drop a view into itself or into one of its children.
            Log.Debug(string.Format(CultureInfo.InvariantCulture, "Updating InsertionAdorner for: {0}", currentItem?.ViewFrame?.Name));
            if (!hasAccess)
            {
                if (insertionAdorner != null)
                {
                    insertionAdorner.Visibility = Visibility.Hidden;
                    insertionAdorner.InvalidateVisual();
                }

                return;
            }

            var viewItems = GetViewData(e);
            var isTargetAMemberOfDraggedItems = currentItem != null && !currentItem.CanMoveInto(viewItems);
            if (isTargetAMemberOfDraggedItems)
            {
                if (insertionAdorner != null)
                {
                    insertionAdorner.Visibility = Visibility.Hidden;
                    insertionAdorner.InvalidateVisual();
                }
            }
            else
            {
                if (currentItem?.ViewFrame is FolderViewFrame)
                {
                    switch (currentPosition)
                    {
                        case DragOverItemPosition.Top:
                            if (insertionAdorner != null)
                            {
                                insertionAdorner.IsInFirstHalf = true;
                                insertionAdorner.Visibility = Visibility.Visible;
                                insertionAdorner.InvalidateVisual();
                            }
                            return;
                        case DragOverItemPosition.Bottom:
                            if (insertionAdorner != null)
                            {
                                insertionAdorner.IsInFirstHalf = false;
                                insertionAdorner.Visibility = Visibility.Visible;
                                insertionAdorner.InvalidateVisual();
                            }
                            return;
                        case DragOverItemPosition.Middle:
                            if (insertionAdorner != null)
                            {
                                insertionAdorner.Visibility = Visibility.Hidden;
                                insertionAdorner.InvalidateVisual();
                            }
                            return;
                        default:
                            return;
                    }
                }

                if (insertionAdorner != null)
                {
                    insertionAdorner.IsInFirstHalf = currentPosition == DragOverItemPosition.Top;
                    insertionAdorner.InvalidateVisual();
                }
            }
        }

        /// <summary>
        /// The single dragged view is preferred and wrapped in a list; otherwise the collection is
        /// copied to a list. Callers reach this only after SetProperties has confirmed that one of
        /// the two is present.
        /// </summary>
        private static List<ViewItemModel> GetViewData(DragEventArgs e)
        {
            ViewItemModel viewData = DragAndDropManager.GetViewData(e.Data);
            IEnumerable<ViewItemModel> viewsData = DragAndDropManager.GetViewsData(e.Data);
            if (viewData == null)
                return viewsData.ToList();

            return new List<ViewItemModel> { viewData };
        }


        /// <summary>
        /// Looks for a ScrollViewer inside the tree first, then among its ancestors. It runs before
        /// any drag-data check, so any drag over the tree scrolls it. The two axes are checked
        /// separately, so a corner scrolls both ways. For example, in a viewer 300 high, Y 20
        /// scrolls up by 10, Y 270 scrolls down by 10, and Y from 40 to 260 does nothing.
        /// </summary>
        private void AutoScrollOnDrag(DragEventArgs e)
        {
            var scrollViewer = AssociatedObject.FindVisualChild<ScrollViewer>()
                               ?? AssociatedObject.FindVisualParent<ScrollViewer>();

            if (scrollViewer == null)
                return;

            double verticalPos = e.GetPosition(scrollViewer).Y;
            if (verticalPos < VerticalAutoScrollTolerance)
                scrollViewer.ScrollToVerticalOffset(scrollViewer.VerticalOffset - VerticalAutoScrollOffset);
            else if (verticalPos > scrollViewer.ActualHeight - VerticalAutoScrollTolerance)
                scrollViewer.ScrollToVerticalOffset(scrollViewer.VerticalOffset + VerticalAutoScrollOffset);

            double horizontalPos = e.GetPosition(scrollViewer).X;
            if (horizontalPos < HorizontalAutoScrollTolerance)
                scrollViewer.ScrollToHorizontalOffset(scrollViewer.HorizontalOffset - HorizontalAutoScrollOffset);
            else if (horizontalPos > scrollViewer.ActualWidth - HorizontalAutoScrollTolerance)
                scrollViewer.ScrollToHorizontalOffset(scrollViewer.HorizontalOffset + HorizontalAutoScrollOffset);
        }
    }
}
