namespace Client.Views.Cameras.Private.Modules.Helpers
{
    using System.Windows;
    using System.Windows.Input;

    using Client.Common.UI;
    using Client.Common.UI.Controls.Streaming;

    using Telvonex.Core.Contracts;
    using Telvonex.DependencyInjection;
    using Telvonex.MediaEngine.Dewarp;
    using Telvonex.MediaEngine.Streaming;

    /// <summary>
    /// Class that handles <see cref="IDewarpController"/> operations that are triggered by pointer
    /// device user input.
    /// </summary>
    internal class DewarpPtzMouseHandler
    {
        /// <summary>
        /// The zoom notification service
        /// </summary>
        private readonly IZoomNotificationService zoomNotificationService;

        /// <summary>
        /// The associated object
        /// </summary>
        private readonly FrameworkElement associatedObject;

        /// <summary>
        /// The is dragging
        /// </summary>
        private bool isDragging;

        /// <summary>
        /// Initializes a new instance of the <see cref="DewarpPtzMouseHandler" /> class.
        /// </summary>
        internal DewarpPtzMouseHandler(FrameworkElement associatedObject)
        {
            // The element is required because the handler subscribes to its events straight away
            // in the constructor.
            Parameter.RequiresNotNull(associatedObject);

            this.zoomNotificationService = ServiceResolver.Resolve<IZoomNotificationService>();

            this.associatedObject = associatedObject;
            // Mouse events are hooked in the constructor, not in an Initialize method, so
            // Uninitialize is the only place that detaches them.
            this.associatedObject.MouseLeftButtonDown += this.OnMouseLeftDown;
            this.associatedObject.MouseLeftButtonUp += this.OnMouseLeftUp;
            this.associatedObject.MouseMove += this.OnMouseMove;
            this.associatedObject.MouseWheel += this.OnMouseWheel;
        }

        /// <summary>
        /// Gets or sets the stream controller.
        /// </summary>
        public IStreamController StreamController { get; set; }

        /// <summary>
        /// Gets or sets the dewarp controller.
        /// </summary>
        public IDewarpController DewarpController { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="DewarpPtzMouseHandler" /> is enabled.
        /// </summary>
        public bool IsEnabled { get; set; }

        /// <summary>
        /// Uninitializes this instance.
        /// </summary>
        public void Uninitialize()
        {
            this.associatedObject.MouseLeftButtonDown -= this.OnMouseLeftDown;
            this.associatedObject.MouseLeftButtonUp -= this.OnMouseLeftUp;
            this.associatedObject.MouseMove -= this.OnMouseMove;
            this.associatedObject.MouseWheel -= this.OnMouseWheel;
        }

        /// <summary>
        /// Handles the <see cref="E:MouseWheel" /> event.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="MouseWheelEventArgs"/> instance containing the event data.</param>
        private void OnMouseWheel(object sender, MouseWheelEventArgs e)
        {
            if (!this.IsEnabled)
            {
                return;
            }

            var position = e.GetPosition(this.associatedObject);
            // The raw wheel delta is passed on unscaled, together with the cursor position in
            // pixels, so the zoom centers on the cursor.
            this.DewarpController?.Zoom(e.Delta, this.associatedObject.PointToPixel(position));
        }

        /// <summary>
        /// Handles the <see cref="E:MouseMove" /> event.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="MouseEventArgs"/> instance containing the event data.</param>
        private void OnMouseMove(object sender, MouseEventArgs e)
        {
            // Moves are only forwarded between a left button down and up that this handler
            // accepted.
            if (!this.IsEnabled || !this.isDragging)
            {
                return;
            }

            var position = e.GetPosition(this.associatedObject);
            this.DewarpController?.Drag(this.associatedObject.PointToPixel(position));
        }

        /// <summary>
        /// Called when [mouse left up].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="MouseButtonEventArgs"/> instance containing the event data.</param>
        private void OnMouseLeftUp(object sender, MouseButtonEventArgs e)
        {
            // Releases after double clicks are ignored, as the matching presses were, so double
            // clicks do not enter or leave drag state.
            if (!this.IsEnabled || e.ClickCount > 1)
            {
                return;
            }

            this.isDragging = false;

            // Capture is released only if this element holds it, so capture taken by another
            // element is left alone.
            if (this.associatedObject.IsMouseCaptured)
            {
                Mouse.Capture(null);
            }

            var position = e.GetPosition(this.associatedObject);
            this.DewarpController?.ExitDragState(this.associatedObject.PointToPixel(position));
        }

        /// <summary>
        /// Called when [mouse left down].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="MouseButtonEventArgs"/> instance containing the event data.</param>
        private void OnMouseLeftDown(object sender, MouseButtonEventArgs e)
        {
            if (!this.IsEnabled || e.ClickCount > 1)
            {
                return;
            }

            // Capturing the mouse keeps move and up events coming to this element when the pointer
            // leaves it during a drag.
            Mouse.Capture(this.associatedObject);
            this.isDragging = true;
            // The press is marked handled so other handlers on the route do not also treat it as a
            // click or drag.
            e.Handled = true;

            var position = e.GetPosition(this.associatedObject);
            this.DewarpController?.EnterDragState(this.associatedObject.PointToPixel(position));
        }
    }
}
