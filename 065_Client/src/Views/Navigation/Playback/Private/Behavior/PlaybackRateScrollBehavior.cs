/*
 * Turns the mouse wheel over a ComboBox into one-step changes of its selected index: wheel up
 * selects the previous item and wheel down the next, clamped at the first and last items. The
 * ComboBox never handles the wheel itself.
 */
using Telvonex.UI.Mvvm;
using System;
using System.Windows.Controls;
using System.Windows.Input;

namespace Client.Views.Navigation.Playback.Private.Behavior
{
    class PlaybackRateScrollBehavior : BehaviorBase<ComboBox>
    {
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
            e.Handled = true;
            // Timestamps are in milliseconds, so a step is accepted at 1000, a second at 1200 is
            // ignored, and one at 1260 is accepted. Nothing happens while nothing is selected.
            if (AssociatedObject.SelectedIndex < 0 || Math.Abs(e.Timestamp - lastScrolledTimestamp) < 250)
                return;

            lastScrolledTimestamp = e.Timestamp;
            if (e.Delta > 0)
                AssociatedObject.SelectedIndex = Math.Max(AssociatedObject.SelectedIndex - 1, 0);
            else
                AssociatedObject.SelectedIndex = Math.Min(AssociatedObject.SelectedIndex + 1, AssociatedObject.Items.Count - 1);
        }
    }
}
