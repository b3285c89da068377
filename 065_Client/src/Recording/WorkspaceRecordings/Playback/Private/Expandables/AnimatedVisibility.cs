/*
 * Adds an attached nullable IsVisible flag that turns a value change into tunnelling Expand or
 * Collapse routed events on the element. Views can then react to these events, for example with
 * animations, instead of binding visibility directly. Setting true raises Expand and setting false
 * raises Collapse, while null does nothing. The Add/Remove handler pairs follow the attached-event
 * accessor pattern so the events can be handled on any UIElement.
 */
using System.Windows;

namespace Client.Recording.WorkspaceRecordings.Playback.Private.Expandables
{
    public static class AnimatedVisibility
    {
        /// <summary>
        /// With no default value, the first set to true or false always raises an event. Going from
        /// a value back to null raises no event.
        /// </summary>
        public static readonly DependencyProperty IsVisibleProperty =
            DependencyProperty.RegisterAttached("IsVisible", typeof(bool?), typeof(AnimatedVisibility), new PropertyMetadata(OnIsVisibleChanged));

        /// <summary>
        /// Tunnel routing sends the event from the root of the tree down to the element whose flag
        /// changed.
        /// </summary>
        public static readonly RoutedEvent ExpandEvent = EventManager.RegisterRoutedEvent(
            "Expand", RoutingStrategy.Tunnel, typeof(RoutedEventHandler), typeof(AnimatedVisibility));

        public static readonly RoutedEvent CollapseEvent = EventManager.RegisterRoutedEvent(
            "Collapse", RoutingStrategy.Tunnel, typeof(RoutedEventHandler), typeof(AnimatedVisibility));

        public static void SetIsVisible(DependencyObject element, bool? value)
        {
            element.SetValue(IsVisibleProperty, value);
        }

        public static bool? GetIsVisible(DependencyObject element)
        {
            return (bool?)element.GetValue(IsVisibleProperty);
        }

        /// <summary>
        /// Objects that are not UIElements are silently ignored, since only UIElement can hold
        /// routed-event handlers.
        /// </summary>
        public static void AddExpandHandler(DependencyObject d, RoutedEventHandler handler)
        {
            UIElement source = d as UIElement;
            if (source != null)
            {
                source.AddHandler(ExpandEvent, handler);
            }
        }

        public static void RemoveExpandHandler(DependencyObject d, RoutedEventHandler handler)
        {
            UIElement source = d as UIElement;
            if (source != null)
            {
                source.RemoveHandler(ExpandEvent, handler);
            }
        }

        public static void AddCollapseHandler(DependencyObject d, RoutedEventHandler handler)
        {
            UIElement source = d as UIElement;
            if (source != null)
            {
                source.AddHandler(CollapseEvent, handler);
            }
        }

        public static void RemoveCollapseHandler(DependencyObject d, RoutedEventHandler handler)
        {
            UIElement source = d as UIElement;
            if (source != null)
            {
                source.RemoveHandler(CollapseEvent, handler);
            }
        }

        private static void OnIsVisibleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // The flag only works on UIElements, because the cast throws for any other
            // DependencyObject.
            UIElement element = (UIElement)d;

            // A change to null (cleared or reset) raises neither event, so the element keeps its
            // current expanded or collapsed look.
            if (e.NewValue == null)
            {
                return;
            }

            if ((bool)e.NewValue)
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
