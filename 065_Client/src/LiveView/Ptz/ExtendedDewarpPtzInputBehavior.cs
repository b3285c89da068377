/*
 * Extends the dewarp input behavior with fixed-step pan, tilt, zoom and zoom-reset actions exposed
 * as Action properties. It keeps its own copy of the stream's dewarp controller, refreshed by an
 * extra change callback on the inherited StreamController property. Each action does nothing while
 * IsEnabled is false or no controller is present.
 */
namespace Client.LiveView.Ptz
{
    using System;
    using System.Windows;
    using Telvonex.MediaEngine.Dewarp;

    internal class ExtendedDewarpPtzInputBehavior : DewarpPtzInputBehavior
    {
        /// <summary>
        /// Updated on every StreamController change, whether or not the base behavior is
        /// initialized, so the actions can use it even before the behavior is attached.
        /// </summary>
        private IDewarpController dewarpController;

        public ExtendedDewarpPtzInputBehavior()
            : base()
        {
            // The sign picks the direction: left and down use -2.5, right and up +2.5. Zoom in is
            // +0.5 and zoom out -0.5.
            double panTiltAmount = 2.5;
            this.PanLeftAction = () => this.OnPan(-panTiltAmount);
            this.PanRightAction = () => this.OnPan(panTiltAmount);
            this.TiltUpAction = () => this.OnTilt(panTiltAmount);
            this.TiltDownAction = () => this.OnTilt(-panTiltAmount);
            double zoomAmount = 0.5;
            this.ZoomInAction = () => this.OnZoom(zoomAmount);
            this.ZoomOutAction = () => this.OnZoom(-zoomAmount);
            this.ResetZoomAction = this.OnResetZoom;
        }

        static ExtendedDewarpPtzInputBehavior()
        {
            // WPF merges this metadata with the base registration, so the base change callback
            // still runs and this one also refreshes the cached controller.
            DewarpPtzInputBehavior.StreamControllerProperty.OverrideMetadata(
                typeof(ExtendedDewarpPtzInputBehavior), new PropertyMetadata(StreamControllerPropertyChanged));
        }

        public Action PanLeftAction { get; }

        public Action PanRightAction { get; }

        public Action TiltUpAction { get; }

        public Action TiltDownAction { get; }

        public Action ZoomInAction { get; }

        public Action ZoomOutAction { get; }

        public Action ResetZoomAction { get; }

        /// <summary>
        /// Checks only IsEnabled, not IsSelected, so an action still reaches an unselected view.
        /// </summary>
        private void OnPan(double amount)
        {
            if (!this.IsEnabled)
            {
                return;
            }

            this.dewarpController?.Pan(amount);
        }

        private void OnTilt(double amount)
        {
            if (!this.IsEnabled)
            {
                return;
            }

            this.dewarpController?.Tilt(amount);
        }

        private void OnZoom(double amount)
        {
            if (!this.IsEnabled)
            {
                return;
            }

            this.dewarpController?.Zoom(amount);
        }

        private void OnResetZoom()
        {
            if (!this.IsEnabled)
            {
                return;
            }

            this.dewarpController?.ResetZoom();
        }

        private void OnStreamControllerPropertyChanged()
        {
            this.dewarpController = this.StreamController?.DewarpController;
        }

        private static void StreamControllerPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((ExtendedDewarpPtzInputBehavior)d).OnStreamControllerPropertyChanged();
        }
    }
}
