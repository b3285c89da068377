/*
 * Provides an attached IsVisible property that turns visibility changes into routed Expand and
 * Collapse events. The events are raised on the element, so templates or handlers can run
 * animations instead of switching visibility directly. The Add and Remove handler pairs follow the
 * attached-event naming pattern, so handlers can be attached from XAML. The property defaults to
 * true, so nothing fires until the value is changed.
 */
using System.Windows;

namespace Client.Application.Workspace.Private
{
    public static class AnimatedVisibility
    {
        public static void SetIsVisible(DependencyObject element, bool value)
        {
            element.SetValue(IsVisibleProperty, value);
        }

        public static bool GetIsVisible(DependencyObject element)
        {
            return (bool)element.GetValue(IsVisibleProperty);
        }

        /// <summary>
        /// The change callback fires only when the value actually changes. Setting true on an
        /// element that still has the default true raises no Expand event.
        /// </summary>
        public static readonly DependencyProperty IsVisibleProperty =
            DependencyProperty.RegisterAttached("IsVisible", typeof(bool), typeof(AnimatedVisibility),
                new PropertyMetadata(true, OnIsVisibleChanged));

        /// <summary>
        /// Tunnel routing sends the event from the tree root down to the element, so ancestors see
        /// it before the element does.
        /// </summary>
        public static readonly RoutedEvent ExpandEvent =
            EventManager.RegisterRoutedEvent("Expand", RoutingStrategy.Tunnel, typeof(RoutedEventHandler),
                typeof(AnimatedVisibility));

        public static readonly RoutedEvent CollapseEvent =
            EventManager.RegisterRoutedEvent("Collapse", RoutingStrategy.Tunnel, typeof(RoutedEventHandler),
                typeof(AnimatedVisibility));

        public static void AddExpandHandler(DependencyObject d, RoutedEventHandler handler)
        {
            // Objects that are not UIElements are ignored silently, because only UIElement can
            // host routed event handlers.
            if (d is UIElement e)
                e.AddHandler(ExpandEvent, handler);
        }

        public static void RemoveExpandHandler(DependencyObject d, RoutedEventHandler handler)
        {
            if (d is UIElement e)
                e.RemoveHandler(ExpandEvent, handler);
        }

        public static void AddCollapseHandler(DependencyObject d, RoutedEventHandler handler)
        {
            if (d is UIElement e)
                e.AddHandler(CollapseEvent, handler);
        }

        public static void RemoveCollapseHandler(DependencyObject d, RoutedEventHandler handler)
        {
            if (d is UIElement e)
                e.RemoveHandler(CollapseEvent, handler);
        }

        private static void OnIsVisibleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // The cast requires the property to be set on a UIElement, since RaiseEvent is defined
            // there, unlike the handler methods, which check the type first.
            var element = (UIElement) d;

            // true raises Expand and false raises Collapse. Each change raises exactly one event.
            if ((bool) e.NewValue)
            {
                element.RaiseEvent(new RoutedEventArgs(ExpandEvent));
            }
            else
            {
                element.RaiseEvent(new RoutedEventArgs(CollapseEvent));
            }
        }
    }
}
