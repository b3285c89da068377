namespace Client.Common.UI.Controls
{
    using System;
    using System.Windows;
    using System.Windows.Controls.Primitives;
    using System.Windows.Input;

    /// <summary>
    /// A popup with better keyboard focus controls.
    /// </summary>
    public class FriendlyPopup : Popup
    {
        /// <summary>
        /// Focuses the inner content of the popup when it is opened
        /// <see cref="Popup.OnOpened"/>
        /// </summary>
        /// <param name="e">Event data for the event.</param>
        protected override void OnOpened(EventArgs e)
        {
            // When interacting with touch we need to turn focus onto our content
            // as the focus’ normal way is using keyboard
            base.OnOpened(e);
            // Moves focus into the first focusable element of Child, so Child must be set before
            // the popup opens.
            this.Child.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
            // Without a window for PlacementTarget, the popup does not follow window moves.
            var window = Window.GetWindow(this.PlacementTarget);
            if (window != null)
            {
                // Move our popup if the owning window moves (details in WindowOnLocationChanged below)
                window.LocationChanged += this.WindowOnLocationChanged;
                // Resizing can also shift the placement target, so it uses the same handler.
                window.SizeChanged += this.WindowOnLocationChanged;
            }
        }

        /// <summary>
        /// Removes window event handlers when closing the popup.
        /// </summary>
        /// <param name="e">Event data for the event.</param>
        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);
            // Detaching here stops the window's events from keeping a reference to the closed
            // popup.
            var window = Window.GetWindow(this.PlacementTarget);
            if (window != null)
            {
                window.LocationChanged -= this.WindowOnLocationChanged;
                window.SizeChanged -= this.WindowOnLocationChanged;
            }
        }

        /// <summary>
        /// Bump our offset so that we get our update our popup target location
        /// </summary>
        /// <param name="sender">
        /// ignored
        /// </param>
        /// <param name="eventArgs">
        /// ignored
        /// </param>
        private void WindowOnLocationChanged(object sender, System.EventArgs eventArgs)
        {
            // Changing the offset and then restoring it makes the popup recompute its placement;
            // the final offset is unchanged.
            var offset = this.HorizontalOffset;
            this.HorizontalOffset = offset + 1;
            this.HorizontalOffset = offset;
        }
    }
}
