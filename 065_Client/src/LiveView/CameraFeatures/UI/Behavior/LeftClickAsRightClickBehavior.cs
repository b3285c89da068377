/*
 * Makes a left press on the attached element act as a right-button release: the left press is
 * marked handled, and a synthetic right-button MouseUp with the element as source is pushed
 * through the input manager.
 */
using System;
using System.Windows;
using System.Windows.Input;
using Telvonex.UI.Mvvm;

namespace Client.LiveView.CameraFeatures.UI.Behavior
{
    internal class LeftClickAsRightClickBehavior : BehaviorBase<FrameworkElement>
    {
        protected override void Initialize()
        {
            base.Initialize();
            AssociatedObject.PreviewMouseLeftButtonDown += OnPreviewMouseLeftButtonDown;
        }

        protected override void Uninitialize()
        {
            base.Uninitialize();
            // Detaching stops the element from calling the handler once the behavior is removed.
            AssociatedObject.PreviewMouseLeftButtonDown -= OnPreviewMouseLeftButtonDown;
        }

        private static void OnPreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            e.Handled = true;
            var mouseRightButtonDown = new MouseButtonEventArgs(Mouse.PrimaryDevice, Environment.TickCount, MouseButton.Right)
            {
                RoutedEvent = Mouse.MouseUpEvent,
                Source = sender
            };
            InputManager.Current.ProcessInput(mouseRightButtonDown);
        }
    }
}
