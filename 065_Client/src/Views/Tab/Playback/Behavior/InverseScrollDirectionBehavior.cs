using System.Windows.Controls;
using System.Windows.Input;
using Telvonex.UI.Mvvm;

namespace Client.Views.Tab.Playback.Behavior
{
    /// <summary>
    /// Due to the old Client Timeline not being able to support negative scroll values, it was decided to inverse the scroll wheel direction 
    /// in order to fit the old implementation when scrolling the cameras list.
    /// </summary>
    public class InverseScrollDirectionBehavior : BehaviorBase<ListBox>
    {
        /// <summary>
        /// The handler is attached once per attach; Uninitialize below removes it, so a re-attached
        /// behavior does not invert twice.
        /// </summary>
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
            // An event whose original source is this behavior is the one re-raised below, so it
            // passes through unchanged and is not flipped back.
            if (AssociatedObject?.IsLoaded != true || e.OriginalSource == this)
            {
                return;
            }

            // The original wheel event is swallowed and replayed with the opposite delta, so a
            // delta of 120 scrolls as -120.
            e.Handled = true;
            MouseWheelEventArgs mouseWheelEventArgs = new MouseWheelEventArgs(
                mouse: Mouse.PrimaryDevice,
                timestamp: 0,
                delta: -e.Delta)
                {
                    RoutedEvent = e.RoutedEvent,
                    Source = this,
                };

            InputManager.Current.ProcessInput(mouseWheelEventArgs);
        }
    }
}
