/*
 * Adds digital pan-tilt-zoom to a video element. A left click or touch recenters the zoomed view
 * on the pointed pixel, and the mouse wheel zooms around the cursor. Each handler first checks
 * IsEnabled and whether the point lies on the bound StreamController's video surface, then
 * converts the element position to pixels. Click recentering and zoom changes are recorded with
 * the stored zoom service before the controller applies them. Turning IsEnabled off while zoomed
 * in, or setting IsZoomedIn to false, zooms back to level 1 around the surface center.
 */
namespace Client.LiveView.Ptz
{
    using System;
    using System.Windows;
    using System.Windows.Input;
    using Telvonex.DependencyInjection;
    using Telvonex.MediaEngine.Streaming;
    using Telvonex.UI.Mvvm;
    using Client.Common;
    using Client.Common.RenderWindow;
    using Client.Common.UI;
    using Client.Common.UI.Controls.Streaming;

    /// <summary>
    /// Responsible for handling Digital PTZ
    /// </summary>
    public class DigitalMousePtzBehavior : BehaviorBase<FrameworkElement>
    {
        /// <summary>
        /// Zoom levels are clamped to the range 1 to 30, and level 1 means not zoomed.
        /// </summary>
        private const double MinZoomFactor = 1;
        private const double MaxZoomFactor = 30;
        private readonly IStoredZoomService storedZoomService;
        private static readonly DependencyProperty StreamControllerProperty =
            DependencyProperty.Register(nameof(StreamController), typeof(IStreamController), typeof(DigitalMousePtzBehavior));

        /// <summary>
        /// Defaults to true, and every change runs ZoomEnabledChanged through IsEnabledChanged.
        /// </summary>
        private static readonly DependencyProperty IsEnabledProperty =
            DependencyProperty.Register(nameof(IsEnabled), typeof(bool), typeof(DigitalMousePtzBehavior), new PropertyMetadata(true, IsEnabledChanged));
        /// <summary>
        /// Has no default, so it starts false; only a change to false has an effect, a zoom-out.
        /// </summary>
        private static readonly DependencyProperty IsZoomedInProperty =
            DependencyProperty.Register(nameof(IsZoomedIn), typeof(bool), typeof(DigitalMousePtzBehavior), new PropertyMetadata(OnIsZoomedInChanged));

        /// <summary>
        /// Initializes a new instance of the <see cref="DigitalMousePtzBehavior"/> class.
        /// </summary>
        public DigitalMousePtzBehavior()
        {
            // Resolved once per instance; Zoom does nothing while this is null.
            this.storedZoomService = ServiceResolver.Resolve<IStoredZoomService>();
        }

        /// <summary>
        /// Gets or sets the stream controller.
        /// </summary>
        /// <value>
        /// The stream controller.
        /// </value>
        public IStreamController StreamController
        {
            get { return (IStreamController)this.GetValue(StreamControllerProperty); }
            set { this.SetValue(StreamControllerProperty, value); }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is enabled.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is enabled; otherwise, <c>false</c>.
        /// </value>
        public bool IsEnabled
        {
            get { return (bool)this.GetValue(IsEnabledProperty); }
            set { this.SetValue(IsEnabledProperty, value); }
        }

        /// <summary>
        /// Gets or sets a value indicating that the video has been zoomed in.
        /// </summary>
        /// <value>
        /// <c>true</c> if the element is zoomed in; otherwise, <c>false</c>.
        /// </value>
        public bool IsZoomedIn
        {
            get { return (bool)this.GetValue(IsZoomedInProperty); }
            set { this.SetValue(IsZoomedInProperty, value); }
        }

        /// <summary>
        /// The three handlers attached here must stay in step with the ones Uninitialize detaches.
        /// </summary>
        protected override void Initialize()
        {
            this.AssociatedObject.MouseLeftButtonUp += this.OnMouseUp;
            this.AssociatedObject.MouseWheel += this.OnMouseWheel;
            this.AssociatedObject.TouchUp += this.OnTouch;
            base.Initialize();
        }

        protected override void Uninitialize()
        {
            this.AssociatedObject.MouseLeftButtonUp -= this.OnMouseUp;
            this.AssociatedObject.MouseWheel -= this.OnMouseWheel;
            this.AssociatedObject.TouchUp -= this.OnTouch;
            base.Uninitialize();
        }

        private void OnTouch(object sender, TouchEventArgs args)
        {
            // Converted to an absolute position so the touch point goes through the same surface
            // test as the mouse handlers.
            var position = this.AssociatedObject.ConvertToAbsolutePosition((args.GetTouchPoint(this.AssociatedObject)).Position);
            if (!this.IsEnabled || !VideoSurfaceGeometry.ContainsPoint(this.StreamController, position, this.AssociatedObject))
            {
                return;
            }

            // Touch sets the center straight on the controller, bypassing Center, so no zoom-level
            // check and no stored record apply.
            this.StreamController.SetCenterPoint(this.AssociatedObject.PointToPixel(position));
        }

        private void OnMouseUp(object sender, MouseButtonEventArgs e)
        {
            var position = e.GetAbsolutePosition(this.AssociatedObject);
            if (!this.IsEnabled || !VideoSurfaceGeometry.ContainsPoint(this.StreamController, position, this.AssociatedObject))
            {
                return;
            }

            // Center ignores the click while the view is at level 1.
            this.Center(this.AssociatedObject.PointToPixel(position));
        }

        private void OnMouseWheel(object sender, MouseWheelEventArgs e)
        {
            var mousePositionWithinElement = e.GetAbsolutePosition(this.AssociatedObject);
            if (!this.IsEnabled || !VideoSurfaceGeometry.ContainsPoint(this.StreamController, mousePositionWithinElement, this.AssociatedObject))
            {
                return;
            }

            var currZoomFactor = this.StreamController.ZoomLevel;
            // One wheel notch (Delta 120) changes the level by 10% of its current value. At 2.0
            // one notch up gives 2.0 + 2.0 * 0.1 * 120 / 120 = 2.2, and one notch down gives 1.8.
            // At 1.0 a notch down clamps back to 1.0.
            var newZoomFactor = Math.Min(Math.Max(currZoomFactor + (currZoomFactor * 0.1 * e.Delta) / 120, MinZoomFactor), MaxZoomFactor);
            // At a clamp bound the level is unchanged; returning here leaves the event unhandled
            // so it keeps routing.
            if (newZoomFactor == currZoomFactor)
            {
                return;
            }

            var mousePositionWithDpiIncluded = this.AssociatedObject.PointToPixel(mousePositionWithinElement);
            this.Zoom(mousePositionWithDpiIncluded, newZoomFactor);
            // Once a zoom is applied, the wheel event is marked handled so it stops routing.
            e.Handled = true;
        }

        private Point GetCenter()
        {
            // Uses the controller's surface size, so the center is in the same pixel space as the
            // converted pointer positions.
            var size = this.StreamController.SurfaceSize;
            return new Point(size.Width / 2, size.Height / 2);
        }

        private void ZoomEnabledChanged()
        {
            // Only disabling while zoomed in triggers a reset; re-enabling leaves the level as it
            // is.
            if (!this.IsEnabled && this.StreamController != null && this.StreamController.ZoomLevel > MinZoomFactor)
            {
                this.Zoom(this.GetCenter(), 1);
            }
        }

        private static void OnIsZoomedInChanged(DependencyObject o, DependencyPropertyChangedEventArgs args)
        {
            var zoomBehavior = o as DigitalMousePtzBehavior;
            if (zoomBehavior == null)
            {
                return;
            }

            // A change to true does nothing here; the flag only drives the zoom-out.
            var isZoomedIn = (bool)args.NewValue;
            if (!isZoomedIn)
            {
                zoomBehavior.Zoom(zoomBehavior.GetCenter(), 1);
            }
        }

        private static void IsEnabledChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((DigitalMousePtzBehavior)d).ZoomEnabledChanged();
        }

        private void Zoom(Point center, double level)
        {
            if (this.StreamController == null || this.storedZoomService == null)
            {
                return;
            }
            
            // Level 1, whether reached by clamping or by a reset, is recorded as a zoom-out
            // instead of a zoom with center and size.
            if (level != 1)
            {
                this.storedZoomService.RegisterZoom(
                    this.StreamController.SurfaceId,
                    center,
                    this.AssociatedObject.GetPixelSize(),
                    level);
            }
            else
            {
                this.storedZoomService.RegisterZoomOut(this.StreamController.SurfaceId);
            }
            
            this.StreamController.Zoom(center, level);
        }

        private void Center(Point center)
        {
            if (this.StreamController == null || this.StreamController.ZoomLevel == MinZoomFactor)
            {
                return;
            }
            
            // A null level records the new center without recording a new zoom level.
            this.storedZoomService.RegisterZoom(
                this.StreamController.SurfaceId,
                center,
                this.AssociatedObject.GetPixelSize(),
                null);
            this.StreamController.SetCenterPoint(center);
        }
    }
}
