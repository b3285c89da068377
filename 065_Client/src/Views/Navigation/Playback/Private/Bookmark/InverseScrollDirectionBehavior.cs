/*
 * Reverses mouse-wheel scrolling on a ListBox while it is loaded. Each PreviewMouseWheel event is
 * marked handled and replaced by a new wheel event that carries the opposite delta and names the
 * behavior as its source. The handler is hooked on attach and unhooked on detach.
 */
using System.Windows.Controls;
using System.Windows.Input;
using Telvonex.UI.Mvvm;

namespace Client.Views.Navigation.Playback.Private.Bookmark
{
    public class InverseScrollDirectionBehavior : BehaviorBase<ListBox>
    {
        /// Called after the behavior is attached.
        protected override void Initialize()
        {
            base.Initialize();
            AssociatedObject.PreviewMouseWheel += OnMouseWheel;
        }

        /// Called when the behavior is being detached.
        protected override void Uninitialize()
        {
            base.Uninitialize();
            AssociatedObject.PreviewMouseWheel -= OnMouseWheel;
        }

        private void OnMouseWheel(object sender, MouseWheelEventArgs e)
        {
            if (AssociatedObject?.IsLoaded != true)
                return;

            if (ReferenceEquals(e.OriginalSource, this))
                return;

            e.Handled = true;
            var args = new MouseWheelEventArgs(Mouse.PrimaryDevice, 0, -e.Delta)
            {
                RoutedEvent = e.RoutedEvent,
                Source = this
            };
            // Sending the new event back through the input manager lets it travel as ordinary
            // wheel input. For example, a notch with delta 120 arrives as -120, so the list
            // scrolls the other way.
            InputManager.Current.ProcessInput(args);
        }
    }
}
