/*
 * Reverses the mouse wheel direction over a loaded ListBox. The original event is swallowed, and a
 * copy with the negated delta and this behavior as its source is fed back into the input manager.
 */
using Telvonex.UI.Mvvm;
using System.Windows.Controls;
using System.Windows.Input;

namespace Client.Views.Navigation.Playback.Private.Behavior
{
    public class InverseScrollDirectionBehavior : BehaviorBase<ListBox>
    {
        protected override void Initialize()
        {
            base.Initialize();
            AssociatedObject.PreviewMouseWheel += OnMouseWheel;
        }

        protected override void Uninitialize()
        {
            base.Uninitialize();
            AssociatedObject.PreviewMouseWheel -= OnMouseWheel;
        }

        private void OnMouseWheel(object sender, MouseWheelEventArgs e)
        {
            // The source check lets the re-injected copy pass through untouched, so it is not
            // reversed a second time.
            if (AssociatedObject?.IsLoaded != true || e.OriginalSource == this)
            {
                return;
            }

            e.Handled = true;
            var eventArg = new MouseWheelEventArgs(Mouse.PrimaryDevice, 0, -e.Delta)
            {
                RoutedEvent = e.RoutedEvent,
                Source = this
            };

            InputManager.Current.ProcessInput(eventArg);
        }
    }
}
