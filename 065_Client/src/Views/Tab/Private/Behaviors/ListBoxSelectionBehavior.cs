#nullable enable
using System;
using System.Linq;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using Telvonex.UI.Mvvm;
using Timer = System.Timers.Timer;

namespace Client.Views.Tab.Private.Behaviors;

/// <summary>
/// Publishes the list selection as DelayedSelectedItem. Keyboard changes are published 300 ms after
/// the last change. Mouse clicks are published at button up.
/// </summary>
public class ListBoxSelectionBehavior : BehaviorBase<ListBox>
{
    #region Dependency Properties

    private static readonly DependencyProperty DelayedSelectedItemProperty = DependencyProperty.Register(
        nameof(DelayedSelectedItem), typeof(object),
        typeof(ListBoxSelectionBehavior), new FrameworkPropertyMetadata {
            BindsTwoWayByDefault = true,
            DefaultUpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
        });

    /// <summary>
    /// SelectedItem with a delay.<br/>
    /// Needed to load content progressively.
    /// </summary>
    public object DelayedSelectedItem
    {
        get => GetValue(DelayedSelectedItemProperty);
        set => SetValue(DelayedSelectedItemProperty, value);
    }


    private static readonly DependencyProperty NavigateBackCommandProperty = DependencyProperty.Register(
        nameof(NavigateBackCommand), typeof(ICommand), typeof(ListBoxSelectionBehavior),
        new FrameworkPropertyMetadata() { DefaultUpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged });

    public ICommand? NavigateBackCommand
    {
        get => (ICommand?)GetValue(NavigateBackCommandProperty);
        set => SetValue(NavigateBackCommandProperty, value);
    }

    private static readonly DependencyProperty IgnoreNextAutoScrollProperty = DependencyProperty.Register(
        nameof(IgnoreNextAutoScroll), typeof(bool), typeof(ListBoxSelectionBehavior), new FrameworkPropertyMetadata {
            BindsTwoWayByDefault = true,
            DefaultUpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
        });

    public bool IgnoreNextAutoScroll
    {
        get => (bool)GetValue(IgnoreNextAutoScrollProperty);
        set => SetValue(IgnoreNextAutoScrollProperty, value);
    }

    #endregion

    private Timer? delayedTriggerTimer;

    private MouseClickEnum mouseClickEnum = MouseClickEnum.None;

    #region AttachedProperties protected Members

    protected override void Initialize()
    {
        base.Initialize();

        AssociatedObject.PreviewMouseRightButtonDown += OnPreviewMouseRightButtonDown;
        AssociatedObject.PreviewMouseRightButtonUp += OnPreviewMouseRightButtonUp;
        AssociatedObject.PreviewMouseLeftButtonDown += OnPreviewMouseLeftButtonDown;
        AssociatedObject.PreviewMouseMove += OnPreviewMouseMove;
        AssociatedObject.MouseLeftButtonUp += OnMouseLeftButtonUp;
        AssociatedObject.MouseDoubleClick += OnMouseDoubleClick;
        AssociatedObject.SelectionChanged += OnSelectionChanged;

        // The timer is one-shot (AutoReset false) and raises Elapsed on a thread-pool thread, so
        // its handler must marshal onto the dispatcher.
        delayedTriggerTimer ??= new Timer(300) { Enabled = false, AutoReset = false };
        delayedTriggerTimer.Elapsed += DelayedTriggerTimerOnElapsed;
    }

    protected override void Uninitialize()
    {
        base.Uninitialize();

        AssociatedObject.PreviewMouseRightButtonDown -= OnPreviewMouseRightButtonDown;
        AssociatedObject.PreviewMouseRightButtonUp -= OnPreviewMouseRightButtonUp;
        AssociatedObject.PreviewMouseLeftButtonDown -= OnPreviewMouseLeftButtonDown;
        AssociatedObject.PreviewMouseMove -= OnPreviewMouseMove;
        AssociatedObject.MouseLeftButtonUp -= OnMouseLeftButtonUp;
        AssociatedObject.MouseDoubleClick -= OnMouseDoubleClick;
        AssociatedObject.SelectionChanged -= OnSelectionChanged;

        if (delayedTriggerTimer != null) {
            delayedTriggerTimer.Stop();
            delayedTriggerTimer.Elapsed -= DelayedTriggerTimerOnElapsed;
            delayedTriggerTimer.Dispose();
            delayedTriggerTimer = null;
        }
    }

    #endregion

    #region Event Processing

    private void TriggerDelayed()
    {
        // The timer can fire after the list has unloaded, and then nothing is published.
        if (AssociatedObject?.IsLoaded != true) {
            return;
        }

        var selectedItem = GetSelectedItem();
        // A null selection never clears DelayedSelectedItem, so the last published item stays.
        if (selectedItem != null) {
            DelayedSelectedItem = selectedItem;
        }
    }

    private object? GetSelectedItem()
    {
        if (AssociatedObject.SelectionMode == SelectionMode.Single) {
            return AssociatedObject.SelectedItem;
        }

        // With multiple selection, only exactly one selected item counts. Zero or two or more
        // items give null.
        return AssociatedObject.SelectedItems.Count != 1
                   ? null
                   : AssociatedObject.SelectedItems.Cast<object>().First();
    }

    private void OnMouseDoubleClick(object sender, MouseButtonEventArgs e)
    {
        // Double is neither Left nor Right, so a SelectionChanged that follows goes through the
        // timer path.
        mouseClickEnum = MouseClickEnum.Double;

        var selectedItem = GetSelectedItem();
        // Reference comparison: navigate back only once the clicked item has already been
        // published.
        if (DelayedSelectedItem != selectedItem) {
            return;
        }

        NavigateBackCommand?.Execute(null);
    }

    private void OnPreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
    {
        mouseClickEnum = MouseClickEnum.Left;
    }

    private void OnMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
    {
        mouseClickEnum = MouseClickEnum.None;
        if ((e.OriginalSource as FrameworkElement)?.DataContext != GetSelectedItem()) {
            // Ignore clicks in-between the item controls (e.g. empty spaces in between list items),
            // only clicks inside the items should trigger the delayed selection
            return;
        }

        // Set before TriggerDelayed, so the two-way bound source already holds the flag when
        // DelayedSelectedItem changes.
        IgnoreNextAutoScroll = true;
        TriggerDelayed();
    }

    private void OnPreviewMouseRightButtonDown(object sender, MouseButtonEventArgs e)
    {
        mouseClickEnum = MouseClickEnum.Right;
    }

    private void OnPreviewMouseRightButtonUp(object sender, MouseButtonEventArgs e)
    {
        if (mouseClickEnum == MouseClickEnum.Right) {
            mouseClickEnum = MouseClickEnum.None;
        }
    }

    private void OnPreviewMouseMove(object sender, MouseEventArgs mouseEventArgs)
    {
        if (mouseClickEnum == MouseClickEnum.Left) {
            // MouseCapture is taken when mouse down event is triggered on the listbox item or datagrid row
            // We need to release this capture when the behavior detects a drag operation in progress
            // It is needed for the drag drop area to work inside the same control (draggable items)
            // Otherwise the dragged item will not be inserted in the collection
            (sender as ListBox)?.ReleaseMouseCapture();
            // Reset so capture is released only once per press, and later SelectionChanged events
            // are no longer treated as mouse selections.
            mouseClickEnum = MouseClickEnum.None;
        }
    }

    private void OnSelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        if (mouseClickEnum is MouseClickEnum.Right or MouseClickEnum.Left) {
            // The mouse selection is handled by mouse left button up event, only keyboard selection is handled here
            mouseClickEnum = MouseClickEnum.None;
            return;
        }

        if (DelayedSelectedItem == null) {
            // this is the first selection event ever triggered,
            // we have to avoid the animation (delay) due to it's slow
            TriggerDelayed();
            return;
        }

        // Clears a leftover Double from a double click.
        mouseClickEnum = MouseClickEnum.None;

        // Stop then Start restarts the full 300 ms countdown. Stepping through five items quickly
        // publishes only the fifth, 300 ms after it was selected.
        delayedTriggerTimer?.Stop();
        delayedTriggerTimer?.Start();
    }

    private void DelayedTriggerTimerOnElapsed(object? sender, ElapsedEventArgs elapsedEventArgs)
    {
        try {
            // Invoke blocks the timer thread until TriggerDelayed has run on the UI thread.
            Dispatcher.Invoke(TriggerDelayed);
        } catch (Exception ex) when (ex.IsNotFatal()) {
            // the selection event can happen after window closing, so clicking on a control when the View is still
            // visible, and the dispatched method will try to execute when the window is no longer visible and throws
        }
    }
    #endregion
}
