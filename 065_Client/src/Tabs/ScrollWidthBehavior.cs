/*
 * Caps the width of the ScrollViewer around a tab panel so the strip stays inside its window and
 * scrolls when it is too long. Once loaded, it also listens to the window's size changes. On a
 * panel or window resize it compares the panel width plus WidthChange with the window width minus
 * WidthChange, floored at zero. A smaller panel caps the viewer at the panel width; a larger one
 * caps it at the window width and brings the selected tab into view. Equal widths change nothing.
 */
using System;
using Telvonex.UI.Mvvm;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Linq;

namespace Client.Tabs;

/// <summary>
/// Changes maximum width to enable scrolling smoothly.
/// </summary>
internal class ScrollWidthBehavior: BehaviorBase<TabPanel>
{
    /// <summary>
    /// Added to the panel width and taken from the window width before they are compared; 0 unless
    /// set, since no default metadata is given.
    /// </summary>
    private static readonly DependencyProperty WidthChangeProperty =
        DependencyProperty.Register(nameof(WidthChange), typeof(double), typeof(ScrollWidthBehavior));

    private Window? owner;

    public double WidthChange
    {
        get => (double)GetValue(WidthChangeProperty);
        set => SetValue(WidthChangeProperty, value);
    }

    protected override void Initialize()
    {
        base.Initialize();
        AssociatedObject.Loaded += OnLoaded;
        AssociatedObject.SizeChanged += OnSizeChanged;
    }

    protected override void Uninitialize()
    {
        base.Uninitialize();

        if(owner is not null)
        {
            owner.SizeChanged -= OnOwnerSizeChanged;
        }

        AssociatedObject.SizeChanged -= OnSizeChanged;
        AssociatedObject.Loaded -= OnLoaded;
    }

    private void OnLoaded(object sender, RoutedEventArgs e)
    {
        // The window is looked up once the panel is in the visual tree; the size handler does the
        // same if Loaded hasn't run yet.
        owner ??= Window.GetWindow(AssociatedObject);

        if (owner is not null)
        {
            owner.SizeChanged += OnOwnerSizeChanged;
        }
    }

    private void OnSizeChanged(object sender, SizeChangedEventArgs sizeChangedEventArgs)
    {
        var tabPanelWidth = sizeChangedEventArgs.NewSize.Width + WidthChange;
        owner ??= Window.GetWindow(AssociatedObject);
        if (owner is null)
        {
            return;
        }
        // E.g. window 800 and WidthChange 40 give 760; a 500-wide panel gives 540 and caps the
        // viewer at 540, while a 900-wide panel gives 940 and caps it at 760.
        var windowWidth =  Math.Max(0, owner.ActualWidth - WidthChange);
        var border = FindAncestor<ScrollViewer>(AssociatedObject);
        // We are inside window
        if (tabPanelWidth < windowWidth)
        {
            // We configure max width to show scrolling when reaching boundaries
            border.MaxWidth = tabPanelWidth;
        }
        else if (tabPanelWidth > windowWidth)
        {
            // We are outside window and we must scroll the panel
            border.MaxWidth = windowWidth;
            // Cast throws InvalidCastException if a child is not a TabItem; the selected tab, if
            // any, is scrolled to.
            AssociatedObject.Children.Cast<TabItem>().FirstOrDefault(t=>t.IsSelected)?.BringIntoView();
        }

        // Equal
        // We do nothing
    }

    private void OnOwnerSizeChanged(object sender, SizeChangedEventArgs sizeChangedEventArgs)
    {
        var windowWidth = Math.Max(0, sizeChangedEventArgs.NewSize.Width - WidthChange);
        // The panel itself did not resize here, so its DesiredSize stands in for a new width.
        var tabPanelWidth = AssociatedObject.DesiredSize.Width + WidthChange;
        var border = FindAncestor<ScrollViewer>(AssociatedObject);
        if (tabPanelWidth < windowWidth)
        {
            border.MaxWidth = tabPanelWidth;
        }
        else if (tabPanelWidth > windowWidth)
        {
            // We are outside window and we must scroll the panel
            border.MaxWidth = windowWidth;
            AssociatedObject.Children.Cast<TabItem>().FirstOrDefault(t => t.IsSelected)?.BringIntoView();
        }
    }

    private static T? FindAncestor<T>(DependencyObject? current) where T : DependencyObject
    {
        // The search starts at the parent, so the element itself never matches; null comes back
        // when the root is passed without a match.
        current = VisualTreeHelper.GetParent(current);
        while (current is not null)
        {
            if(current is T result)
            {
                return result;
            }
            current=VisualTreeHelper.GetParent(current);
        }

        return null;
    }
}
