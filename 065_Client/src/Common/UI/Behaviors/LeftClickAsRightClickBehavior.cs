namespace Client.Common.UI.Behaviors
{
    using System;
    using System.Windows;
    using System.Windows.Input;

    using Telvonex.UI.Mvvm;

    /// <summary>
    /// Behavior for converting left click to right click on an element
    /// </summary>
    internal class LeftClickAsRightClickBehavior : BehaviorBase<FrameworkElement>
    {
        /// <summary>
        /// Initializes the behavior when it is attached to an element.
        /// </summary>
        protected override void Initialize()
        {
            base.Initialize();

            // The preview (tunneling) event is used so the left press is caught before child
            // elements handle it.
            AssociatedObject.PreviewMouseLeftButtonDown += OnPreviewMouseLeftButtonDown;
        }

        /// <summary>
        /// Removes event handlers when the behavior is detached from the element.
        /// </summary>
        protected override void Uninitialize()
        {
            base.Uninitialize();

            AssociatedObject.PreviewMouseLeftButtonDown -= OnPreviewMouseLeftButtonDown;
        }

        /// <summary>
        /// Executes handler to mark event as already handled and calls the right click event
        /// </summary>
        /// <param name="sender">
        /// object that sends data to the event method
        /// </param>
        /// <param name="e">
        /// Mouse event args
        /// </param>
        private static void OnPreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // fake mark the event as handled, it will prevent any existing left click from getting it out of this event
            e.Handled = true;

            // create a new mouse event
            var newMouseEventArgs = new MouseButtonEventArgs(Mouse.PrimaryDevice, Environment.TickCount, MouseButton.Right) { RoutedEvent = Mouse.MouseUpEvent, Source = sender };

            // raise the right button event
            InputManager.Current.ProcessInput(newMouseEventArgs);
        }
    }
}
