namespace Client.Tabs.Private.Themes
{
    using System;
    using System.Windows;
    using System.Windows.Input;

    using JetBrains.Annotations;

    using Telvonex.UI.Mvvm;

    /// <summary>
    /// Turns a left click on the attached element into a right-button mouse-up, so a left click
    /// opens whatever a right click would open, such as a context menu.
    /// </summary>
    internal class LeftClickAsRightClickBehavior : BehaviorBase<FrameworkElement>
    {
        protected override void Initialize()
        {
            base.Initialize();
            this.AssociatedObject.PreviewMouseLeftButtonDown += OnPreviewMouseLeftButtonDown;
        }

        protected override void Uninitialize()
        {
            base.Uninitialize();
            this.AssociatedObject.PreviewMouseLeftButtonDown -= OnPreviewMouseLeftButtonDown;
        }

        private static void OnPreviewMouseLeftButtonDown([NotNull] object sender, [NotNull] MouseButtonEventArgs e)
        {
            // The original left press is swallowed, so the element never sees a normal left click.
            e.Handled = true;
            var eventArgs = new MouseButtonEventArgs(Mouse.PrimaryDevice, Environment.TickCount, MouseButton.Right)
            {
                RoutedEvent = Mouse.MouseUpEvent,
                Source = sender
            };

            // The synthetic right-button event is fed back through the input pipeline with the
            // clicked element as its source.
            InputManager.Current.ProcessInput(eventArgs);
        }
    }
}
