/*
 * Lets the mouse wheel step a combo box's selection by one item per accepted notch, throttled so
 * fast scrolling does not skip through the list.
 */
using System;
using System.Windows.Controls;
using System.Windows.Input;
using Telvonex.UI.Mvvm;

namespace Client.Views.Tab.Playback.Private.Behavior
{
    class PlaybackRateScrollBehavior : BehaviorBase<ComboBox>
    {
        /// <summary>
        /// Timestamp of the last wheel event that changed the selection, used for throttling.
        /// </summary>
        private int lastScrolledTimestamp;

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
            // Marked handled on every event, including ignored ones, so the wheel never reaches
            // the combo box's own handling.
            e.Handled = true;

            // Skips the event when nothing is selected, or when it arrives within 250 ms of the
            // last accepted one.
            if (AssociatedObject.SelectedIndex < 0 || Math.Abs(e.Timestamp - lastScrolledTimestamp) < 250)
            {
                return;
            }

            lastScrolledTimestamp = e.Timestamp;

            // A positive delta (wheel rolled forward) moves to a lower index, clamped at zero.
            if (e.Delta > 0)
            {
                AssociatedObject.SelectedIndex = Math.Max(AssociatedObject.SelectedIndex - 1, 0);

                return;
            }

            // A negative or zero delta moves to a higher index, clamped at the last item. For
            // example, index 4 of 5 items stays at 4.
            AssociatedObject.SelectedIndex = Math.Min(AssociatedObject.SelectedIndex + 1, AssociatedObject.Items.Count - 1);
        }
    }
}
