/*
 * Scrolls the element's visual child for a bound item into view whenever the bound ScrollIntoView
 * value changes to non-null. The scroll is deferred to ContextIdle dispatcher priority, so item
 * containers and layout can be built first. Binding the same item again does not fire the change
 * callback, so it does not scroll again.
 */
namespace Client.Views.Tab.Navigation.Private.Behaviors;

using System;
using System.Runtime.CompilerServices;
using System.Windows;
using Telvonex.UI.Mvvm;
using Client.Common.UI.UIHelpers;

public class ScrollIntoViewBehavior : BehaviorBase<FrameworkElement>
{
    public static readonly DependencyProperty ScrollIntoViewProperty =
        DependencyProperty.Register(
            nameof(ScrollIntoView),
            typeof(object),
            typeof(ScrollIntoViewBehavior),
            new FrameworkPropertyMetadata(null, HandlePropertyChanged) { BindsTwoWayByDefault = true });

    public object ScrollIntoView
    {
        get => this.GetValue(ScrollIntoViewProperty);
        set => this.SetValue(ScrollIntoViewProperty, value);
    }

    private void ScrollIntoViewInternal(object? item)
    {
        if (item == null)
        {
            return;
        }

        // If the container lookup throws ArgumentOutOfRangeException, that scroll is skipped.
        try
        {
            var container = this.AssociatedObject.FindVisualChild<FrameworkElement>(item);
            container?.BringIntoView();
        }
        catch (ArgumentOutOfRangeException)
        {
        }
    }

    private static void HandlePropertyChanged(DependencyObject o, DependencyPropertyChangedEventArgs args)
    {
        if (args.NewValue is null || o is not ScrollIntoViewBehavior behavior)
            return;

        // args.NewValue is captured now, so the deferred call scrolls to the value from this
        // change.
        behavior.Dispatcher?.BeginInvoke(new System.Action(() => behavior.ScrollIntoViewInternal(args.NewValue)), System.Windows.Threading.DispatcherPriority.ContextIdle);
    }
}
