/*
 * Makes an open popup follow its placement target when the target's layout updates or its window
 * moves. Opened attaches handlers to the target's LayoutUpdated and the window's LocationChanged,
 * and Closed removes them. Both steps need a PlacementTarget.
 */
using System;
using System.Windows;
using System.Windows.Controls.Primitives;
using Telvonex.UI.Mvvm;

namespace Client.Application.Workspace.Private
{
    internal class PopupFollowPlacementTargetBehavior : BehaviorBase<Popup>
    {
        //More than 0 but small so that you wont see the difference
        private const double OffsetMovement = 0.0001d;

        protected override void Initialize()
        {
            base.Initialize();
            this.AssociatedObject.Opened += this.PopupOpened;
            this.AssociatedObject.Closed += this.PopupClosed;
        }

        protected override void Uninitialize()
        {
            base.Uninitialize();
            this.AssociatedObject.Opened -= this.PopupOpened;
            this.AssociatedObject.Closed -= this.PopupClosed;
        }

        /// <summary>
        /// Returns early when there is no target. If the target is not inside a Window, only the
        /// layout handler is attached.
        /// </summary>
        private void PopupOpened(object sender, EventArgs e)
        {
            if (this.AssociatedObject.PlacementTarget == null)
                return;
            this.AssociatedObject.PlacementTarget.LayoutUpdated += this.PlacementTarget_LayoutUpdated;
            Window window = Window.GetWindow(this.AssociatedObject.PlacementTarget);
            if (window == null)
                return;
            window.LocationChanged += this.WindowOnLocationChanged;
        }

        private void WindowOnLocationChanged(object sender, EventArgs eventArgs)
        {
            // The two opposite changes leave the offset effectively where it was, but each one
            // changes the property, which makes the popup redo its placement.
            this.AssociatedObject.HorizontalOffset += OffsetMovement;
            this.AssociatedObject.HorizontalOffset -= OffsetMovement;
        }

        private void PlacementTarget_LayoutUpdated(object sender, EventArgs e)
        {
            this.AssociatedObject.HorizontalOffset += OffsetMovement;
            this.AssociatedObject.HorizontalOffset -= OffsetMovement;
        }

        private void PopupClosed(object sender, EventArgs e)
        {
            if (this.AssociatedObject.PlacementTarget == null)
                return;
            this.AssociatedObject.PlacementTarget.LayoutUpdated -= this.PlacementTarget_LayoutUpdated;
            Window window = Window.GetWindow(this.AssociatedObject.PlacementTarget);
            if (window == null)
                return;
            window.LocationChanged -= this.WindowOnLocationChanged;
        }
    }
}
