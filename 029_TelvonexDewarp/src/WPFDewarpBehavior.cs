/*
 * Concrete dewarp behavior that keeps the current view in the DewarpData property and renders it
 * with a DewarpEffect on the element. A null DewarpData means the plain view with no effect.
 * Center and Zoom compute new angles through DewarpPtzCalculator and replace DewarpData with a new
 * instance, and the property-changed callback then creates, updates or removes the effect.
 */
using System;
using System.Windows;
using Telvonex.Dewarp.Private;
using Telvonex.UI.Mvvm;

namespace Telvonex.Dewarp
{
    public class WPFDewarpBehavior : DewarpBehavior
    {
        public static readonly DependencyProperty DewarpDataProperty = DependencyProperty.Register("DewarpData",
            typeof(DewarpData), typeof(WPFDewarpBehavior), new FrameworkPropertyMetadata(OnDewarpDataPropertyChanged));

        public DewarpData DewarpData
        {
            get { return (DewarpData)GetValue(DewarpDataProperty); }
            set { SetValue(DewarpDataProperty, value); }
        }

        protected override bool IsDewarpEnabled
        {
            // A non-null DewarpData is what marks the dewarped view as active.
            get { return DewarpData != null; }
        }

        protected override double CurrentFieldOfView
        {
            // Read only while DewarpData is set; the base class uses it through CurrentZoomFactor.
            get { return DewarpData.FieldOfView; }
        }

        protected override void Center(Point pointToCenterOn, bool isTouchPanEvent = false)
        {
            // Centering does nothing in the plain view; a dewarp starts only through Zoom.
            if (DewarpData == null)
            {
                return;
            }

            var coordinates = new PanTilt(DewarpData.Pan, DewarpData.Tilt);

            // Recomputes the field of view from the current zoom, so the zoom level is kept.
            double fieldOfView = TiltFieldOfView(CurrentZoomFactor);

            var centeredAngles = DewarpPtzCalculator.CalculateCenterAngles(pointToCenterOn, coordinates, Width, Height, fieldOfView, TiltOrientation, isTouchPanEvent);

            DewarpData = new DewarpData(new Size(Width, Height), centeredAngles.Pan, centeredAngles.Tilt, fieldOfView, TiltOrientation, NativeImageHeight, LensProfile);
        }

        protected override void Zoom(Point mousePosition, double scaleZoomFactor)
        {
            PanTilt coordinates;
            double zoomFactor;

            if (DewarpData == null)
            {
                // From the plain view, only a zoom-in starts a dewarp, always at zoom 1 (FOV π/4)
                // and aimed at the point under the cursor.
                if (scaleZoomFactor <= 1)
                {
                    return;
                }
                
                zoomFactor = NoZoomFactor;
                coordinates = DewarpPtzCalculator.CalculatePanTiltFromOverviewCoordinates(AdjustInitialHeightPosition(mousePosition), Width, Height, TiltOrientation);
            }
            else
            {
                // Zooming out at or below zoom 1 leaves the dewarp and returns to the plain view.
                if (CurrentZoomFactor <= 1 && scaleZoomFactor < 1)
                {
                    DewarpData = null;
                    return;
                }

                // The new level is clamped to [1, 12]: zoom 4 times 1.5 gives 6, and zoom 10 times
                // 1.5 gives 15, which is clamped to 12.
                zoomFactor = Math.Min(Math.Max(NoZoomFactor, scaleZoomFactor * CurrentZoomFactor), MaxZoomFactor);

                var initialPanTilt = new PanTilt(DewarpData.Pan, DewarpData.Tilt);
                double initialFieldOfView = DewarpData.FieldOfView;

                // Uses the current field of view to find the angles under the cursor before the
                // zoom, along with an adjusted cursor point.
                PanTilt.ZoomPanTilt zoomPantilt = DewarpPtzCalculator.CalculateZoomAngles(mousePosition, initialPanTilt, Width, Height, initialFieldOfView, TiltOrientation);
                coordinates = zoomPantilt.PanTilt;
                mousePosition = zoomPantilt.MousePoint;
            }

            double fieldOfView = TiltFieldOfView(zoomFactor);
            // Derives the new centre angles from those angles, the point and the new field of
            // view.
            PanTilt centeredAngles = DewarpPtzCalculator.CalculateExpectedCenter(coordinates, mousePosition, Width, Height, fieldOfView, TiltOrientation);

            DewarpData = new DewarpData(new Size(Width, Height), centeredAngles.Pan, centeredAngles.Tilt, fieldOfView, TiltOrientation, NativeImageHeight, LensProfile);
        }

        protected override void ResetZoom()
        {
            DewarpData = null;
        }

        /// <summary>
        /// Every assignment of DewarpData, including a reset to null, arrives here and updates the
        /// element's effect.
        /// </summary>
        private static void OnDewarpDataPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((WPFDewarpBehavior)d).DewarpedDataChanged();
        }
        
        private void DewarpedDataChanged()
        {
            if (DewarpData == null)
            {
                ElementToDewarp.Effect = null;
                return;
            }

            // The first view creates the effect; later views reuse it through SetDewarpData.
            if (ElementToDewarp.Effect == null)
            {
                ElementToDewarp.Effect = new DewarpEffect(DewarpData);
            }
            else
            {
                ((DewarpEffect) ElementToDewarp.Effect).SetDewarpData(DewarpData);
            }
        }
    }
}
