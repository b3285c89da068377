/*
 * Handles drag and drop inside a navigation items list. On each DragOver it works out the target
 * item, the parent that would receive the drop and the insertion index, and asks the plugin that
 * owns the parent whether the drop is allowed. It then draws an insertion line as an adorner and
 * handles folder hovering: holding over the middle of a folder expands it in tree mode after 0.5
 * s, or navigates into it in basic mode after 1 s. OnDrop repeats the same checks and hands the
 * items to the plugin. The highlight, adorner and stopwatch are shared state that every rejection
 * path and the end of a drag session clear.
 */
namespace Client.Views.Tab.Navigation.Private.Behaviors;

using System;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Media;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Threading.CrashOnFaulted;
using Telvonex.DependencyInjection;
using Telvonex.UI.Mvvm;
using Client.Common.UI.DragAndDrop;
using Client.Common.UI.UIHelpers;
using Client.Views.Data;

public sealed class DropBehavior : BehaviorBase<ItemsControl>, IDragSessionParticipant
{
    /// <summary>
    /// Brush passed to the insertion adorner for the separator line.
    /// </summary>
    public static readonly DependencyProperty SeparatorBrushProperty = DependencyProperty.Register(nameof(SeparatorBrush), typeof(Brush), typeof(DropBehavior));
    /// <summary>
    /// True for a horizontally laid-out list. It drives drop-position detection, and the adorner
    /// receives the opposite value.
    /// </summary>
    public static readonly DependencyProperty IsHorizontalProperty = DependencyProperty.Register(nameof(IsHorizontal), typeof(bool), typeof(DropBehavior));

    private static readonly TimeSpan TreeViewHoverTime = TimeSpan.FromSeconds(0.5);
    private static readonly TimeSpan BasicViewHoverTime = TimeSpan.FromSeconds(1);

    private readonly IDragSessionCoordinator dragSessionCoordinator;
    /// <summary>
    /// The single live insertion adorner, reused across DragOver events until it is removed.
    /// </summary>
    private NavigationInsertionAdorner? insertionAdorner;
    /// <summary>
    /// The folder currently marked IsHighLighted, so the highlight can be cleared exactly once.
    /// </summary>
    private NavigationItem? highlightedItem;

    /// <summary>
    /// Times how long the same folder has been hovered.
    /// </summary>
    private readonly Stopwatch stopwatch = new();

    public DropBehavior()
    {
        this.dragSessionCoordinator = ServiceResolver.Resolve<IDragSessionCoordinator>();
    }

    public Brush? SeparatorBrush
    {
        get => (Brush?)this.GetValue(SeparatorBrushProperty);
        set => this.SetValue(SeparatorBrushProperty, value);
    }

    public bool IsHorizontal
    {
        get => (bool)this.GetValue(IsHorizontalProperty);
        set => this.SetValue(IsHorizontalProperty, value);
    }

    void IDragSessionParticipant.OnDragSessionStarted()
    {
    }

    void IDragSessionParticipant.OnDragSessionEnded()
    {
        // Clearing here catches drags that end without a Drop or DragLeave on this control.
        this.RemoveHighlight();
        this.RemoveAdorner();
        this.stopwatch.Reset();
    }

    protected override void Initialize()
    {
        base.Initialize();
        this.AssociatedObject.DragOver += this.OnDragOver;
        this.AssociatedObject.Drop += this.OnDrop;
        this.AssociatedObject.DragLeave += this.OnDragLeave;
        this.dragSessionCoordinator.AddParticipant(this);
    }

    protected override void Uninitialize()
    {
        base.Uninitialize();
        this.AssociatedObject.DragOver -= this.OnDragOver;
        this.AssociatedObject.Drop -= this.OnDrop;
        this.AssociatedObject.DragLeave -= this.OnDragLeave;
        this.dragSessionCoordinator.RemoveParticipant(this);
    }

    private void RemoveHighlight()
    {
        if (this.highlightedItem == null)
        {
            return;
        }

        // Resets the flag before forgetting the item, so no item stays highlighted.
        this.highlightedItem.IsHighLighted = false;
        this.highlightedItem = null;
    }

    private void SetHighlight(NavigationItem item)
    {
        // Only one item is highlighted at a time, so the old one is cleared before the new one is
        // set.
        this.RemoveHighlight();
        if (item == null)
        {
            return;
        }

        item.IsHighLighted = true;
        this.highlightedItem = item;
    }

    private void RemoveAdorner()
    {
        if (this.insertionAdorner == null)
        {
            return;
        }

        // The adorner was added to the ScrollContentPresenter's layer, so it is removed from that
        // same layer.
        var scrollContentPresenter = this.AssociatedObject.FindVisualChild<ScrollContentPresenter>();
        if (scrollContentPresenter != null)
        {
            AdornerLayer.GetAdornerLayer(scrollContentPresenter)?.Remove(this.insertionAdorner);
        }

        // The field is cleared even if no presenter was found, so the next AddOrUpdateAdorner
        // builds a fresh adorner.
        this.insertionAdorner = null;
    }

    private void AddOrUpdateAdorner(UIElement? item, bool isInFirstHalf)
    {
        // The existing adorner is updated in place, and the invalidations make it measure, arrange
        // and draw again at the new target.
        if (this.insertionAdorner != null)
        {
            this.insertionAdorner.IsHorizontal = !this.IsHorizontal;
            this.insertionAdorner.IsInFirstHalf = isInFirstHalf;
            this.insertionAdorner.Target = item;
            this.insertionAdorner.AddOrUpdateSeparator(this.SeparatorBrush);
            this.InvalidateInsertionAdorner();
            return;
        }

        var scrollContentPresenter = this.AssociatedObject.FindVisualChild<ScrollContentPresenter>();
        if (scrollContentPresenter == null)
        {
            return;
        }

        // Without an adorner layer no line can be shown, and the drag itself goes on unaffected.
        var layer = AdornerLayer.GetAdornerLayer(scrollContentPresenter);
        if (layer == null)
        {
            return;
        }

        // The flipped IsHorizontal makes a horizontal list get a separator that runs across the
        // item flow.
        this.insertionAdorner = new NavigationInsertionAdorner(scrollContentPresenter, item, isInFirstHalf, !this.IsHorizontal, this.SeparatorBrush);
        layer.Add(this.insertionAdorner);
    }

    private void InvalidateInsertionAdorner()
    {
        if (this.insertionAdorner == null)
        {
            return;
        }

        this.insertionAdorner.InvalidateMeasure();
        this.insertionAdorner.InvalidateArrange();
        this.insertionAdorner.InvalidateVisual();
    }

    /// <summary>
    /// Chooses where the insertion line goes; this must match GetIndex so the line shows where the
    /// items will land.
    /// </summary>
    private void HandleAdorner(DragEventArgs e, NavigationItem? item)
    {
        if (item != null)
        {
            var dropPosition = DragAndDropHelper.GetDropPosition(e, this.IsHorizontal);
            // The line is drawn against the item's Border, found directly from the hit element or
            // by walking up to its nearest Border parent.
            var border = e.OriginalSource as Border ?? (e.OriginalSource as FrameworkElement).FindVisualParent<Border>();

            switch (dropPosition)
            {
                case DropPosition.Before:
                // The middle regions of a non-folder count as before or after it. Over a folder
                // they fall to the default case, which drops the line because the folder itself is
                // highlighted instead.
                case DropPosition.MiddleBefore when item.ViewFrame is not FolderViewFrame:
                    this.AddOrUpdateAdorner(border, true);
                    break;
                case DropPosition.MiddleAfter when item.ViewFrame is not FolderViewFrame:
                case DropPosition.After:
                    this.AddOrUpdateAdorner(border, false);
                    break;
                default:
                    this.RemoveAdorner();
                    break;
            }

            return;
        }

        // An empty list gets a line with no target at its start, matching index 0.
        if (!this.AssociatedObject.HasItems)
        {
            this.AddOrUpdateAdorner(null, true);
            return;
        }

        // On empty space the pointer is compared with the first container: before it gives a line
        // before the first item, anything else a line after the last.
        var firstChild = (FrameworkElement)this.AssociatedObject.ItemContainerGenerator.ContainerFromIndex(0);
        if (firstChild != null && DragAndDropHelper.IsBeforePosition(e.GetPosition(firstChild), this.IsHorizontal))
        {
            this.AddOrUpdateAdorner(firstChild, true);
        }
        else
        {
            var lastChild = (FrameworkElement)this.AssociatedObject.ItemContainerGenerator.ContainerFromIndex(this.AssociatedObject.Items.Count - 1);
            this.AddOrUpdateAdorner(lastChild, false);
        }
    }

    private void HandleFolderHovering(DragEventArgs e, NavigationItem? dropTarget)
    {
        // Only the middle regions of a folder start hover timing; any other target clears the
        // timing and the highlight.
        if (dropTarget?.ViewFrame is not FolderViewFrame || this.AssociatedObject.DataContext is not INavigationViewModel vm)
        {
            this.stopwatch.Reset();
            this.RemoveHighlight();
            return;
        }

        var dropPosition = DragAndDropHelper.GetDropPosition(e, this.IsHorizontal);
        if (dropPosition == DropPosition.After || dropPosition == DropPosition.Before)
        {
            this.stopwatch.Reset();
            this.RemoveHighlight();
            return;
        }

        // A change of folder restarts the timing from zero, while staying on the same folder keeps
        // adding to it.
        if (this.highlightedItem != dropTarget)
        {
            this.stopwatch.Restart();
        }
        else
        {
            this.stopwatch.Start();
        }

        this.SetHighlight(dropTarget);

        var elapsed = this.stopwatch.Elapsed;
        // In tree mode the folder expands in place after 0.5 s; in basic mode the list navigates
        // into it after 1 s. The stopwatch is not reset, so later DragOver events reapply the same
        // action.
        if (vm.IsTreeMode && elapsed >= TreeViewHoverTime)
        {
            dropTarget.IsExpanded = true;
        }
        else if (!vm.IsTreeMode && elapsed >= BasicViewHoverTime)
        {
            vm.NavigatedParent = dropTarget;
        }
    }

    /// <summary>
    /// Insertion index in parent. With a target item the helper decides from the drop position. On
    /// empty space an empty list or a point before the first container gives 0, and any other point
    /// gives the child count, which appends at the end.
    /// </summary>
    private int GetIndex(DragEventArgs e, NavigationItem parent, NavigationItem? dropTarget, INavigationViewModel viewModel)
    {
        if (dropTarget != null)
        {
            return DragAndDropHelper.GetIndex(DragAndDropHelper.GetDropPosition(e, this.IsHorizontal), parent, dropTarget, viewModel.IsTreeMode);
        }

        if (!this.AssociatedObject.HasItems)
        {
            return 0;
        }

        var firstChild = (FrameworkElement)this.AssociatedObject.ItemContainerGenerator.ContainerFromIndex(0);
        if (firstChild != null && DragAndDropHelper.IsBeforePosition(e.GetPosition(firstChild), this.IsHorizontal))
        {
            return 0;
        }

        return parent.Children.Count();
    }

    /// <summary>
    /// The single rejection path: it refuses the drag and clears every piece of visual and timing
    /// state.
    /// </summary>
    private void SetDragEffectNone(DragEventArgs e)
    {
        this.stopwatch.Reset();
        e.Handled = true;
        e.Effects = DragDropEffects.None;
        this.RemoveHighlight();
        this.RemoveAdorner();
    }

    private void OnDragOver(object sender, DragEventArgs e)
    {
        // Auto-scroll runs before any check, so the list still scrolls while the pointer is over a
        // spot that refuses the drop.
        this.AssociatedObject.AutoScrollOnDrag(e);

        var items = DragAndDropHelper.GetNavigationItemsData(e);
        if (!items.Any() || this.AssociatedObject.DataContext is not NavigationViewModel vm)
        {
            this.SetDragEffectNone(e);
            return;
        }

        var originalSource = e.OriginalSource as FrameworkElement;
        // The target is the NavigationItem of the hit element or of its nearest ancestor with one.
        // It is null over empty space.
        var dropTarget = originalSource?.DataContext as NavigationItem ?? originalSource.FindDataContextParent<NavigationItem>();
        var dropPosition = DragAndDropHelper.GetDropPosition(e, this.IsHorizontal);

        // A tree has no implied parent for empty space, so there a drop needs an item under the
        // pointer.
        if (dropTarget == null && vm.IsTreeMode)
        {
            this.SetDragEffectNone(e);
            return;
        }

        // When the helper gives no parent, the drop goes into the currently navigated folder.
        var parent = DragAndDropHelper.GetParent(dropPosition, dropTarget, vm.IsTreeMode) ?? vm.NavigatedParent;

        var plugin = vm.GetPlugin(parent.Owner);
        var index = this.GetIndex(e, parent, dropTarget, vm);
        // The plugin that owns the parent decides. A refusal shows the no-drop cursor and removes
        // the line and the highlight.
        if (!DragAndDropHelper.CanDrop(plugin, parent, index, items))
        {
            this.SetDragEffectNone(e);
            return;
        }

        this.HandleAdorner(e, dropTarget);
        this.HandleFolderHovering(e, dropTarget);
    }

    private void OnDrop(object sender, DragEventArgs e)
    {
        // Repeats the DragOver checks in the same order, so a drop only goes ahead where hovering
        // showed it as allowed.
        this.AssociatedObject.AutoScrollOnDrag(e);

        var items = DragAndDropHelper.GetNavigationItemsData(e);
        if (!items.Any() || this.AssociatedObject.DataContext is not NavigationViewModel vm)
        {
            this.SetDragEffectNone(e);
            return;
        }

        var originalSource = e.OriginalSource as FrameworkElement;
        var dropTarget = originalSource?.DataContext as NavigationItem ?? originalSource.FindDataContextParent<NavigationItem>();
        var dropPosition = DragAndDropHelper.GetDropPosition(e, this.IsHorizontal);

        if (dropTarget == null && vm.IsTreeMode)
        {
            this.SetDragEffectNone(e);
            return;
        }

        var parent = DragAndDropHelper.GetParent(dropPosition, dropTarget, vm.IsTreeMode) ?? vm.NavigatedParent;

        var plugin = vm.GetPlugin(parent.Owner);
        var index = this.GetIndex(e, parent, dropTarget, vm);
        if (!DragAndDropHelper.CanDrop(plugin, parent, index, items))
        {
            this.SetDragEffectNone(e);
            return;
        }

        e.Handled = true;
        this.stopwatch.Reset();
        // Items are dropped on a background task and the UI thread is not blocked. The adorner and
        // highlight are left for the drag-session end to clear.
        Task.Run(() => plugin.Drop(vm.Owner, parent, index, items)).CrashOnFaulted();
    }

    private void OnDragLeave(object sender, DragEventArgs e)
    {
        // Only the highlight and timing are cleared here; the adorner is removed by rejection or
        // by the end of the drag session.
        this.RemoveHighlight();
        this.stopwatch.Reset();
    }
}
