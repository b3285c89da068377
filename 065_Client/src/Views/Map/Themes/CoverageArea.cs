/*
 * A WPF shape that draws a wedge of a ring, centred on the shape's origin. The wedge is centred on
 * straight up and spans CoverageAreaWidth degrees, split evenly to each side. It lies between
 * InnerRadius and OuterRadius; with an inner radius of zero it becomes a pie slice. A change to
 * any of the three properties requests a re-render through OnFovValuesChanged, and
 * DefiningGeometry builds a new geometry on every read.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Shapes;
using Telvonex.Core.Logging;

namespace Client.Views.Map.Themes
{
    public class CoverageArea : Shape
    {
        /// <summary>
        /// Angular width of the wedge in degrees; all three properties share the same change
        /// callback.
        /// </summary>
        public static readonly DependencyProperty CoverageAreaWidthProperty =
            DependencyProperty.Register("CoverageAreaWidth", typeof(int), typeof(CoverageArea),
                new FrameworkPropertyMetadata(new PropertyChangedCallback(OnFovValuesChanged)));

        public static readonly DependencyProperty InnerRadiusProperty =
            DependencyProperty.Register("InnerRadius", typeof(double), typeof(CoverageArea),
                new FrameworkPropertyMetadata(new PropertyChangedCallback(OnFovValuesChanged)));

        public static readonly DependencyProperty OuterRadiusProperty =
            DependencyProperty.Register("OuterRadius", typeof(double), typeof(CoverageArea),
                new FrameworkPropertyMetadata(new PropertyChangedCallback(OnFovValuesChanged)));

        public int CoverageAreaWidth
        {
            get => (int)GetValue(CoverageAreaWidthProperty);
            set => SetValue(CoverageAreaWidthProperty, value);
        }

        public double InnerRadius
        {
            get => (double)GetValue(InnerRadiusProperty);
            set => SetValue(InnerRadiusProperty, value);
        }

        public double OuterRadius
        {
            get => (double)GetValue(OuterRadiusProperty);
            set => SetValue(OuterRadiusProperty, value);
        }

        protected override Geometry DefiningGeometry => GenerateGeometry();

        private Geometry GenerateGeometry()
        {
            // The span from start to end always equals the width, even for odd values. Width 90
            // gives -45 to 45; width 91 gives -45.5 to 45.5.
            var fovStartAngle = -CoverageAreaWidth / 2.0;
            var fovEndAngle = CoverageAreaWidth - CoverageAreaWidth / 2.0;
            // ArcTo is given isLargeArc false, which picks the shorter arc between two points.
            // Spans over 180 degrees are therefore drawn as two arcs, each at most 180 degrees.
            var largeArc = Math.Abs(fovEndAngle - fovStartAngle) > 180.0;

            var geometry = new StreamGeometry();
            using (var context = geometry.Open())
            {
                // Angles run clockwise from straight up: x = r·sin(a) and y = -r·cos(a), because
                // screen y grows downward. Angle 0 gives (0, -r) and angle 90 gives (r, 0).
                var startAngleRadians = fovStartAngle * Math.PI / 180.0;

                var innerLeft = InnerRadius * Math.Sin(startAngleRadians);
                var innerTop = InnerRadius * -Math.Cos(startAngleRadians);

                // The figure is filled and closed, so its last segment returns to this inner start
                // point. When InnerRadius is 0 that point is the origin.
                context.BeginFigure(new Point(innerLeft, innerTop), true, true);

                startAngleRadians = fovStartAngle * Math.PI / 180.0;

                var outerLeft = OuterRadius * Math.Sin(startAngleRadians);
                var outerTop = OuterRadius * -Math.Cos(startAngleRadians);

                // Segments are passed isStroked false, so they shape the fill but draw no stroke
                // line of their own.
                context.LineTo(new Point(outerLeft, outerTop), false, false);

                if (!largeArc)
                {
                    var endAngleRadians = fovEndAngle * Math.PI / 180.0;

                    var arcLeft = OuterRadius * Math.Sin(endAngleRadians);
                    var arcTop = OuterRadius * -Math.Cos(endAngleRadians);
                    // Clockwise outer arc from the start edge to the end edge, used for spans of
                    // 180 degrees or less.
                    context.ArcTo(new Point(arcLeft, arcTop), new Size(OuterRadius, OuterRadius), 0, false,
                        SweepDirection.Clockwise, false, false);
                }
                else
                {
                    // The first arc stops exactly half a circle past the start; the second covers
                    // the rest. Width 270 runs from -135 to 45 (180 degrees), then from 45 to 135
                    // (90 degrees).
                    var halfwayAngle = fovStartAngle + 180.0;
                    var halfwayAngleRadians = halfwayAngle * Math.PI / 180.0;

                    var halfrackLeft = OuterRadius * Math.Sin(halfwayAngleRadians);
                    var halfrackTop = OuterRadius * -Math.Cos(halfwayAngleRadians);
                    context.ArcTo(new Point(halfrackLeft, halfrackTop), new Size(OuterRadius, OuterRadius), 0, false,
                        SweepDirection.Clockwise, false, false);

                    var endAngleRadians = fovEndAngle * Math.PI / 180.0;

                    var arcLeft = OuterRadius * Math.Sin(endAngleRadians);
                    var arcTop = OuterRadius * -Math.Cos(endAngleRadians);
                    context.ArcTo(new Point(arcLeft, arcTop), new Size(OuterRadius, OuterRadius), 0, false,
                        SweepDirection.Clockwise, false, false);
                }

                // Straight line inward along the end edge, down to the inner radius.
                var lastAngleRadians = fovEndAngle * Math.PI / 180.0;

                var armLeft = InnerRadius * Math.Sin(lastAngleRadians);
                var armTop = InnerRadius * -Math.Cos(lastAngleRadians);
                context.LineTo(new Point(armLeft, armTop), false, false);

                // With no positive inner radius, no inner arc is drawn; closing the figure joins
                // the end edge back to the start point.
                if (InnerRadius > 0)
                {
                    if (!largeArc)
                    {
                        // Counterclockwise inner arc back to the start point, mirroring the outer
                        // arc.
                        context.ArcTo(new Point(innerLeft, innerTop), new Size(InnerRadius, InnerRadius), 0, false,
                            SweepDirection.Counterclockwise, false, false);
                    }
                    else
                    {
                        // The same two-part split as the outer arc, in reverse direction, so no
                        // single inner arc exceeds 180 degrees.
                        var halfwayAngle = fovStartAngle + 180.0;
                        var halfwayAngleRadians = halfwayAngle * Math.PI / 180.0;

                        var halfrackLeft = InnerRadius * Math.Sin(halfwayAngleRadians);
                        var halfrackTop = InnerRadius * -Math.Cos(halfwayAngleRadians);
                        context.ArcTo(new Point(halfrackLeft, halfrackTop), new Size(InnerRadius, InnerRadius), 0, false,
                            SweepDirection.Counterclockwise, false, false);
                        context.ArcTo(new Point(innerLeft, innerTop), new Size(InnerRadius, InnerRadius), 0, false,
                            SweepDirection.Counterclockwise, false, false);
                    }
                }
            }

            return geometry;
        }

        /// <summary>
        /// Changes are ignored unless the sender is a CoverageArea with a non-negative width.
        /// Non-fatal errors from the re-render request are logged as warnings rather than raised
        /// from the property setter.
        /// </summary>
        private static void OnFovValuesChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
        {
            if (!(o is CoverageArea fieldOfView) || fieldOfView.CoverageAreaWidth < 0) return;

            try
            {
                fieldOfView.InvalidateVisual();
            }
            catch (Exception ex) when (ex.IsNotFatal())
            {
                Log.Warn(ex);
            }
        }
    }
}
