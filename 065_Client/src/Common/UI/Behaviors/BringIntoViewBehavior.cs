namespace Client.Common.UI.Behaviors
{
    using System.Windows;
    using System.Windows.Threading;

    /// <summary>
    /// The bring into view behavior.
    /// </summary>
    public static class BringIntoViewBehavior
    {
        /// <summary>
        /// The bring into view property.
        /// </summary>
        public static readonly DependencyProperty BringIntoViewProperty = DependencyProperty.RegisterAttached(
            "BringIntoView", typeof(bool), typeof(BringIntoViewBehavior), new FrameworkPropertyMetadata(false, OnBringIntoViewChanged) { BindsTwoWayByDefault = true });

        /// <summary>
        /// Get the BringIntoView value for a dependency object.
        /// </summary>
        /// <param name="dependencyObject">
        /// The dependency object.
        /// </param>
        /// <returns>
        /// True if it should be brought into view.
        /// </returns>
        public static bool GetBringIntoView(DependencyObject dependencyObject)
        {
            return (bool)dependencyObject.GetValue(BringIntoViewProperty);
        }

        /// <summary>
        /// Sets the is BringIntoView for a dependency property.
        /// </summary>
        /// <param name="dependencyObject">
        /// The dependency object.
        /// </param>
        /// <param name="value">
        /// True if it should call BringIntoView and then reset property to false
        /// </param>
        public static void SetBringIntoView(DependencyObject dependencyObject, bool value)
        {
            dependencyObject.SetValue(BringIntoViewProperty, value);
        }

        /// <summary>
        /// Handles changes of the BringIntoView property.
        /// </summary>
        /// <param name="dependencyObject">
        /// The dependency object.
        /// </param>
        /// <param name="e">
        /// Arguments for the event.
        /// </param>
        private static void OnBringIntoViewChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs e)
        {
            var doBringIntoView = (bool)e.NewValue;
            // Only a change to true acts; the later reset to false also passes through this
            // handler and does nothing.
            if (doBringIntoView)
            {
                // A non-FrameworkElement cannot be brought into view, but the flag is still reset
                // so it can be set again later.
                var featureCountFrameworkElement = dependencyObject as FrameworkElement;
                if (featureCountFrameworkElement != null)
                {
                    featureCountFrameworkElement.BringIntoView();
                }

                // Since dispatcher will execute at Background priority it will also execute after a queued BringIntoView on the element we just brought into view
                dependencyObject.Dispatcher.BeginInvoke(DispatcherPriority.Background, (System.Action)(() => dependencyObject.SetValue(BringIntoViewProperty, false)));
            }
        }
    }
}
