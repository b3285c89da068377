/*
 * Lets the user reorder views in a navigation ListBox by drag and drop, drawing an insertion
 * marker while dragging. Each preview drag handler checks through CanDropInViewNavigationPanel
 * that the dragged data is a ViewItemModel whose frame has edit access, and refuses the drag
 * otherwise. On enter and over, ShowViewNavigationPanelDropTarget derives targetItem,
 * insertionIndex and isInFirstHalf from the pointer position, and the adorner is created or
 * redrawn from those fields. On drop, the views are renumbered in their new order and MoveCommand
 * runs; the adorner is removed on drop, on leave, and when the drag-and-drop manager reports
 * completion.
 */
namespace Client.Views.Navigation.Basic.Views.Behaviors
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Documents;
    using System.Windows.Input;
    using System.Windows.Media;
    using System.Windows.Media.Animation;
    using Telvonex.UI.Mvvm;
    using Client.Common;
    using Client.Common.DragAndDrop;
    using Client.Common.UI.DragAndDrop;
    using Properties;
    using Telvonex.Core.Logging;
    using Client.Application.ViewNavigation.Private;

    /// <inheritdoc />
    public class DropMoveBehavior : BehaviorBase<ListBox>
    {
        /// <summary>
        /// Registered as dependency properties, so they can be set by binding, with this behavior
        /// as the owner type.
        /// </summary>
        private static readonly DependencyProperty SeparatorBrushProperty = DependencyProperty.Register("SeparatorBrush", typeof(Brush), typeof(DropMoveBehavior));
        private static readonly DependencyProperty MoveCommandProperty = DependencyProperty.Register("MoveCommand", typeof(ICommand), typeof(DropMoveBehavior));
        /// <summary>
        /// Drag state shared by the handlers: the container the marker is drawn on, the index a
        /// drop would insert at, and whether the marker sits before (first half) or after that
        /// container.
        /// </summary>
        private InsertionAdorner insertionAdorner;
        private FrameworkElement targetItem;
        private int insertionIndex;
        private bool isInFirstHalf;

        /// <summary>
        /// Gets or sets the insertion separator color.
        /// </summary>
        public Brush SeparatorBrush
        {
            get => (Brush)this.GetValue(SeparatorBrushProperty);
            set => this.SetValue(SeparatorBrushProperty, value);
        }

        /// <summary>
        /// Gets or sets the command to execute when moving a view.
        /// </summary>
        public ICommand MoveCommand
        {
            get => (ICommand)this.GetValue(MoveCommandProperty);
            set => this.SetValue(MoveCommandProperty, value);
        }

        /// <inheritdoc />
        protected override void Initialize()
        {
            this.AssociatedObject.PreviewDragEnter += this.PreviewDragEnter;
            this.AssociatedObject.PreviewDragOver += this.PreviewDragOver;
            this.AssociatedObject.PreviewDragLeave += this.PreviewDragLeave;
            this.AssociatedObject.PreviewDrop += this.PreviewDrop;

            DragAndDropManager.DragDropCompleted += this.OnDragDropCompleted;
        }

        /// <inheritdoc />
        protected override void Uninitialize()
        {
            this.AssociatedObject.PreviewDrop -= this.PreviewDrop;
            this.AssociatedObject.PreviewDragEnter -= this.PreviewDragEnter;
            this.AssociatedObject.PreviewDragOver -= this.PreviewDragOver;
            this.AssociatedObject.PreviewDragLeave -= this.PreviewDragLeave;

            DragAndDropManager.DragDropCompleted -= this.OnDragDropCompleted;
        }

        private void PreviewDragEnter(object sender, DragEventArgs e)
        {
            this.DecideDropTarget(e);

            // Only the null test matters here; a refused drag has already had its Effects set to
            // None and been marked handled.
            if ((ViewItemModel)CanDropInViewNavigationPanel(e) == null)
            {
                return;
            }

            // Enter creates a new adorner, while drag-over only moves the existing one.
            this.CreateInsertionAdorner();

            e.Handled = true;
        }

        private void PreviewDragOver(object sender, DragEventArgs e)
        {
            this.DecideDropTarget(e);

            if ((ViewItemModel)CanDropInViewNavigationPanel(e) == null)
            {
                return;
            }

            this.UpdateInsertionAdornerPosition();

            e.Handled = true;
        }

        private void PreviewDragLeave(object sender, DragEventArgs e)
        {
            if ((ViewItemModel)CanDropInViewNavigationPanel(e) == null)
            {
                return;
            }

            // Removing the marker on leave keeps it from staying on screen when the pointer leaves
            // the list during a drag.
            this.RemoveInsertionAdorner();

            e.Handled = true;
        }

        private void PreviewDrop(object sender, DragEventArgs e)
        {
            if (!(CanDropInViewNavigationPanel(e) is ViewItemModel viewToHandle))
            {
                return;
            }

            int oldIndex = viewToHandle.LayoutItem.LayoutIndex;
            int newIndex = this.insertionIndex;

            e.Handled = true;
            this.RemoveInsertionAdorner();

            // Correct new position based on dragging direction
            if (oldIndex < this.insertionIndex)
            {
                newIndex--;
            }

            if (newIndex == oldIndex)
            {
                return;
            }

            Log.Info("ControlEvent- User is reordering views. Moved view at position {0} to position {1}", oldIndex, newIndex);

            // Order the views by layout index and
            // move the item from the old index to the new index
            IList<ViewItemModel> views = this.AssociatedObject.ItemsSource
                .Cast<ViewItemModel>()
                .OrderBy(i => i.LayoutItem.LayoutIndex)
                .ToList();

            if (oldIndex >= 0 && oldIndex < views.Count)
            {
                views.RemoveAt(oldIndex);
            }

            views.Insert(newIndex, viewToHandle);

            // Set the new layout indexes
            int index = 0;
            // Renumbers every view 0..n-1 in its new order.
            foreach (ViewItemModel view in views)
            {
                view.LayoutItem.LayoutIndex = index;
                index++;
            }

            // The command receives the uncorrected insertionIndex, not newIndex.
            this.MoveCommand?.Execute(new MoveData(viewToHandle, this.insertionIndex));
        }

        private void OnDragDropCompleted(object sender, AfterDragDropEventArgs e)
        {
            // The manager's completion event also clears the marker for drags that end without a
            // drop on this list.
            this.RemoveInsertionAdorner();
        }

        /// <summary>
        /// Returns the dragged view, or null after refusing the drag. A drag is refused when the
        /// data holds no view or the view's frame lacks edit access; a null view also fails the !=
        /// true test. The return type is object so callers can pattern-match on it.
        /// </summary>
        private static object CanDropInViewNavigationPanel(DragEventArgs e)
        {
            // Only Drop when a view is dragged
            ViewItemModel viewModel = DragAndDropManager.GetViewData(e.Data);
            if (viewModel?.ViewFrame.HasEditAccess != true)
            {
                viewModel = null;
                e.Effects = DragDropEffects.None;
                e.Handled = true;
            }

            return viewModel;
        }

        private void DecideDropTarget(DragEventArgs e)
        {
            this.ShowViewNavigationPanelDropTarget(e);
        }

        private void ShowViewNavigationPanelDropTarget(DragEventArgs e)
        {
            // When the pointer is not over a container (a gap, or past the last item), the
            // previous insertionIndex decides the target. An index of 0 keeps the marker before
            // the first item. Otherwise the end is chosen when the dragged item's container is
            // found and the pointer lies right of its left edge, and the start is chosen in all
            // other cases. For example, with 5 items the end case sets insertionIndex to 5.
            if ((ViewItemModel)CanDropInViewNavigationPanel(e) == null)
            {
                return;
            }

            int count = this.AssociatedObject.Items.Count;

            if (count > 0)
            {
                this.targetItem = this.AssociatedObject.ContainerFromElement(e.OriginalSource as DependencyObject) as FrameworkElement;

                if (this.targetItem != null)
                {
                    // Get ListBoxItem in First or Second half
                    Point currentPoint = e.GetPosition(this.targetItem);

                    // Starts from the hovered container's index; a pointer in the right half adds
                    // one, so the drop goes after that item.
                    this.insertionIndex = this.AssociatedObject.ItemContainerGenerator.IndexFromContainer(this.targetItem);

                    this.isInFirstHalf = IsInFirstHalf(this.targetItem, currentPoint);

                    if (!this.isInFirstHalf)
                    {
                        this.insertionIndex++;
                    }
                }
                else
                {
                    // Get First or Previous ListBoxItem
                    if (this.insertionIndex == 0)
                    {
                        this.targetItem = this.AssociatedObject.ItemContainerGenerator.ContainerFromIndex(0) as FrameworkElement;
                        this.isInFirstHalf = true;
                    }
                    else
                    {
                        ListBoxItem dragged = this.AssociatedObject.ItemContainerGenerator.ContainerFromItem(CanDropInViewNavigationPanel(e)) as ListBoxItem;

                        if (dragged != null && e.GetPosition(dragged).X > 0)
                        {
                            this.targetItem = this.AssociatedObject.ItemContainerGenerator.ContainerFromIndex(count - 1) as FrameworkElement;
                            this.isInFirstHalf = false;
                            this.insertionIndex = count;
                        }
                        else
                        {
                            this.targetItem = this.AssociatedObject.ItemContainerGenerator.ContainerFromIndex(0) as FrameworkElement;
                            this.isInFirstHalf = true;
                            this.insertionIndex = 0;
                        }
                    }
                }
            }
            else
            {
                // An empty list has no container to mark, and a drop inserts at 0.
                this.targetItem = null;
                this.insertionIndex = 0;
            }
        }

        private void CreateInsertionAdorner()
        {
            // Without a target container, no adorner is made, and later updates do nothing.
            if (this.targetItem != null)
            {
                // Here, I need to get adorner layer from targetItem not from AssociatedObject.
                // Finally I could render the adorner over targetItem
                AdornerLayer layer = AdornerLayer.GetAdornerLayer(this.targetItem);
                this.insertionAdorner = new InsertionAdorner(false, this.isInFirstHalf, this.targetItem, this.SeparatorBrush);
                layer.Add(this.insertionAdorner);
            }
        }

        private void UpdateInsertionAdornerPosition()
        {
            if (this.insertionAdorner != null)
            {
                // Only the side changes; the adorner stays on the container it was created on,
                // even if targetItem changes during the drag.
                this.insertionAdorner.IsInFirstHalf = this.isInFirstHalf;
                this.insertionAdorner.InvalidateVisual();
            }
        }

        private void RemoveInsertionAdorner()
        {
            // insertionAdorner is cleared only when the layer is found, so a later call can still
            // remove it.
            if (this.insertionAdorner != null && this.targetItem != null)
            {
                AdornerLayer layer = AdornerLayer.GetAdornerLayer(this.targetItem);
                if (layer != null)
                {
                    layer.Remove(this.insertionAdorner);
                    this.insertionAdorner = null;
                }
            }
        }

        private static bool IsInFirstHalf(FrameworkElement listItem, Point mousePoint)
        {
            // Splits by horizontal position: for an item 200 wide, X 60 falls in the first half
            // (insert before) and X 150 in the second (insert after).
            return mousePoint.X < listItem.ActualWidth / 2;
        }
    }
}
