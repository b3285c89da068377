/*
 * Lets the user drag a tab out of a tab control and previews where it would be inserted. A single
 * left press on a tab (not on a button inside it) arms a drag: it records the window, the start
 * point, the pressed TabItem and its TabNavigationItem. A large enough mouse move then starts the
 * drag through the drag-and-drop service, with monitor drop areas shown when allowed. While
 * something is dragged over the control, DecideDropTarget works out the target tab, side and
 * index, which the insertion adorner draws. Drop or leave removes the adorner. This behavior moves
 * no tab itself.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using System.Windows.Media;
using Telvonex.UI.Mvvm;
using Telvonex.DependencyInjection;
using Client.Common;
using Client.Common.DragAndDrop;
using Client.Common.UI.DragAndDrop;
using Client.Common.UI.UIHelpers;
using Client.Tabs.Monitor;
using Client.Tabs.Private;
using System.Windows.Threading;
using Client.Application.ViewNavigation.Private;

namespace Client.Tabs;

internal class DragTabBehavior : BehaviorBase<TabControl>
{
    /// <summary>
    /// Bindable flag that is true from a press on a draggable tab until release or the end of the
    /// drag; it is also set from the monitor service's ShowingDropAreasChanged event.
    /// </summary>
    public static readonly DependencyProperty IsShowingDropAreasProperty =
        DependencyProperty.Register(nameof(IsShowingDropAreas), typeof(bool), typeof(DragTabBehavior));

    public bool IsShowingDropAreas
    {
        get => (bool)GetValue(IsShowingDropAreasProperty);
        set => SetValue(IsShowingDropAreasProperty, value);
    }

    private readonly IMonitorService monitorService;
    private readonly IDragAndDropService dragAndDropService;

    /// <summary>
    /// Container under the last single press; DecideDropTarget computes no target while it is null.
    /// </summary>
    private TabItem? sourceItem;
    private TabItem? targetItem;
    private Window? topWindow;
    /// <summary>
    /// Start point in window coordinates; mouse moves are compared against it so that small jitters
    /// don't start a drag.
    /// </summary>
    private Point initialMousePosition;
    /// <summary>
    /// Holds the pressed tab's TabNavigationItem between a press and the drag or release; only a
    /// non-null value lets a mouse move start a drag.
    /// </summary>
    private object? draggedData;
    /// <summary>
    /// Slot where the tab would land: the target's index, or that index plus one when the pointer
    /// is over the target's second half.
    /// </summary>
    private int insertionIndex;
    private bool isInFirstHalf;
    /// <summary>
    /// Marker on the target tab's adorner layer, present between drag enter and drop or leave.
    /// </summary>
    private InsertionAdorner? insertionAdorner;

    public DragTabBehavior()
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
        AssociatedObject.PreviewDragEnter += OnPreviewDragEnter;
        AssociatedObject.PreviewDragOver += OnPreviewDragOver;
        AssociatedObject.PreviewDragLeave += OnPreviewDragLeave;
        AssociatedObject.PreviewDrop += OnPreviewDrop;

        // The flag follows the monitor service for as long as the behavior is attached;
        // Uninitialize removes this handler again.
        monitorService.ShowingDropAreasChanged += OnShowingDropAreasChanged;
    }

    protected override void Uninitialize()
    {
        base.Uninitialize();
        AssociatedObject.PreviewMouseMove -= OnPreviewMouseMove;
        AssociatedObject.PreviewMouseLeftButtonDown -= OnPreviewMouseLeftButtonDown;
        AssociatedObject.PreviewMouseLeftButtonUp -= OnPreviewMouseLeftButtonUp;
        AssociatedObject.PreviewDragEnter -= OnPreviewDragEnter;
        AssociatedObject.PreviewDragOver -= OnPreviewDragOver;
        AssociatedObject.PreviewDragLeave -= OnPreviewDragLeave;
        AssociatedObject.PreviewDrop -= OnPreviewDrop;

        monitorService.ShowingDropAreasChanged -= OnShowingDropAreasChanged;
    }

    private void OnShowingDropAreasChanged(object? sender, Telvonex.Core.Threading.EventArgs<bool> e)
    {
        IsShowingDropAreas = e.Data;
    }

    private void OnPreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
    {
        // Double clicks and later clicks of a sequence don't arm a drag.
        if (e.ClickCount != 1)
        {
            return;
        }

        // Don't initiate a requestedDragOperation when the user clicks on a Button inside the TabItem.
        if (e.OriginalSource is not Visual visual)
        {
            return;
        }

        if (DataBindingHelper.FindParent<Button>(visual) is not null)
        {
            return;
        }

        // The start point is measured against the top window, the same reference
        // OnPreviewMouseMove uses.
        topWindow = Window.GetWindow(AssociatedObject);
        initialMousePosition = e.GetPosition(topWindow);

        sourceItem = AssociatedObject.ContainerFromElement(visual) as TabItem;
        // Only tab items whose DataContext is a TabNavigationItem arm a drag and switch the
        // drop-area flag on.
        if (sourceItem?.DataContext is TabNavigationItem)
        {
            draggedData = sourceItem.DataContext;
            IsShowingDropAreas = true;
        }
    }

    private void OnPreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
    {
        // A release before the pointer moved far enough disarms the drag.
        draggedData = null;
        IsShowingDropAreas = false;
    }

    private void OnPreviewDrop(object sender, DragEventArgs e)
    {
        RemoveInsertionAdorner();
    }

    private void OnPreviewDragEnter(object sender, DragEventArgs e)
    {
        DecideDropTarget(e);
        CreateInsertionAdorner();
        AssociatedObject.Focus();
    }

    private void OnPreviewDragOver(object sender, DragEventArgs e)
    {
        DecideDropTarget(e);
        UpdateInsertionAdornerPosition();
    }

    private void OnPreviewDragLeave(object sender, DragEventArgs e)
    {
        RemoveInsertionAdorner();
    }

    private void OnPreviewMouseMove(object sender, MouseEventArgs e)
    {
        // Nothing happens unless a drag is armed and IsMovementBigEnough reports that the pointer
        // has left the start area.
        if (draggedData is null || !initialMousePosition.IsMovementBigEnough(e.GetPosition(topWindow)))
        {
            return;
        }

        // draggedData is only ever assigned a TabNavigationItem or null, so this cast holds here.
        var tabNavigationItem = (TabNavigationItem)draggedData;
        var tab = tabNavigationItem.TabViewModel;

        if (!tab.IsDraggable)
        {
            return;
        }

        // Monitor drop areas appear only when the tab may go to a monitor and its close command
        // can run; a tab that can't be closed is still dragged, but without those areas.
        var showDropAreas = tab.IsDraggableToMonitor && tabNavigationItem.CloseCommand.CanExecute(null);
        try
        {
            if (showDropAreas)
            {
                monitorService.ShowDropAreas();
            }
            // The finally block hides the areas it showed and disarms the drag even if this call
            // throws, so the next mouse move does not start a second drag.
            dragAndDropService.DoDragDropTab(tab, (DependencyObject)sender, DragDropEffects.Move);
        }
        finally
        {
            if (showDropAreas)
            {
                monitorService.HideDropAreas();
            }
            draggedData = null;
            IsShowingDropAreas = false;
        }
    }

    /// <summary>
    /// Sets targetItem, insertionIndex and isInFirstHalf from the pointer; with no items or no
    /// source tab it clears the target and resets the index to 0.
    /// </summary>
    private void DecideDropTarget(DragEventArgs e)
    {
        var itemsCount = AssociatedObject.Items.Count;
        if (itemsCount > 0 && sourceItem != null)
        {
            // A null container means the pointer is over the control but not over any tab.
            targetItem = AssociatedObject.ContainerFromElement((DependencyObject)e.OriginalSource) as TabItem;

            if (targetItem != null)
            {
                var dropPosition = e.GetPosition(targetItem);

                insertionIndex = AssociatedObject.ItemContainerGenerator.IndexFromContainer(targetItem);
                isInFirstHalf = IsInFirstHalf(targetItem, dropPosition);

                // E.g. target at index 2 and pointer at X 70 on a 100-wide tab: this is the second
                // half, so insertionIndex becomes 3.
                if (!isInFirstHalf)
                {
                    insertionIndex++;
                }
            }
            else
            {
                // Off any tab, an index of 0 left from earlier keeps the marker at the left of the
                // first tab.
                if (insertionIndex == 0)
                {
                    targetItem = AssociatedObject.ItemContainerGenerator.ContainerFromIndex(0) as TabItem;
                    isInFirstHalf = true;
                    return;
                }

                var sourceDropPosition = e.GetPosition(sourceItem);

                // The pointer's X relative to the source tab picks an end: with 5 items and X 30,
                // the target is item 4 and insertionIndex becomes 5; with X at 0 or less, the
                // target is item 0 and the index is 0.
                if (sourceDropPosition.X > 0)
                {
                    targetItem = AssociatedObject.ItemContainerGenerator.ContainerFromIndex(itemsCount - 1) as TabItem;
                    isInFirstHalf = false;
                    insertionIndex = itemsCount;
                }
                else
                {
                    targetItem = AssociatedObject.ItemContainerGenerator.ContainerFromIndex(0) as TabItem;
                    isInFirstHalf = true;
                    insertionIndex = 0;
                }
            }
        }
        else
        {
            targetItem = null;
            insertionIndex = 0;
        }
    }

    private static bool IsInFirstHalf(FrameworkElement tabItem, Point mousePoint)
    {
        var width = tabItem.ActualWidth;
        // The test is strict, so on a 100-wide tab X 50 counts as the second half.
        return mousePoint.X < width / 2;
    }

    private void CreateInsertionAdorner()
    {
        // A marker is added only when the target holds a TabNavigationItem; the side flag and the
        // tab's border brush are passed to it.
        if (targetItem?.DataContext is not TabNavigationItem)
        {
            return;
        }

        var layer = System.Windows.Documents.AdornerLayer.GetAdornerLayer(targetItem);
        insertionAdorner = new(false, isInFirstHalf, targetItem, targetItem.BorderBrush);
        layer.Add(insertionAdorner);
    }

    private void UpdateInsertionAdornerPosition()
    {
        if (insertionAdorner == null)
        {
            return;
        }

        // Only the side flag is pushed to the existing adorner before it is redrawn.
        insertionAdorner.IsInFirstHalf = isInFirstHalf;
        insertionAdorner.InvalidateVisual();
    }

    private void RemoveInsertionAdorner()
    {
        // Without a target or an adorner layer, the reference is simply dropped.
        if (targetItem is null)
        {
            insertionAdorner = null;
            return;
        }

        var layer = System.Windows.Documents.AdornerLayer.GetAdornerLayer(targetItem);
        if (layer is null)
        {
            insertionAdorner = null;
            return;
        }

        if (insertionAdorner is not null)
        {
            layer.Remove(insertionAdorner);
            insertionAdorner = null;
        }
    }
}
