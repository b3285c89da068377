/*
 * Draws a ring segment, a band between two concentric circles cut off by two angles, as a WPF
 * shape. The circles are centred on the bottom-centre of the element. The shape measures itself as
 * a half-disk of the outer radius. Angles are in degrees, with 0 pointing straight up and larger
 * angles turning clockwise. The outline is rebuilt from the current StartAngle, EndAngle and the
 * two radii each time DefiningGeometry is read.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Shapes;

namespace Client.Recording.WorkspaceRecordings.Playback.Private
{
    public class AnnularSector : Shape
    {
        /// <summary>
        /// Angle changes go through OnAnglesChanged, which calls InvalidateVisual so the outline is
        /// redrawn.
        /// </summary>
        public static readonly DependencyProperty StartAngleProperty =
            DependencyProperty.Register(nameof(StartAngle), typeof(double), typeof(AnnularSector), new PropertyMetadata(OnAnglesChanged));

        public static readonly DependencyProperty EndAngleProperty =
            DependencyProperty.Register(nameof(EndAngle), typeof(double), typeof(AnnularSector), new PropertyMetadata(OnAnglesChanged));

        public static readonly DependencyProperty OuterRadiusProperty =
            DependencyProperty.Register(nameof(OuterRadius), typeof(double), typeof(AnnularSector));

        public static readonly DependencyProperty InnerRadiusProperty =
            DependencyProperty.Register(nameof(InnerRadius), typeof(double), typeof(AnnularSector));

        public double StartAngle
        {
            get { return (double)GetValue(StartAngleProperty); }
            set { SetValue(StartAngleProperty, value); }
        }

        public double EndAngle
        {
            get { return (double)GetValue(EndAngleProperty); }
            set { SetValue(EndAngleProperty, value); }
        }

        public double OuterRadius
        {
            get { return (double)GetValue(OuterRadiusProperty); }
            set { SetValue(OuterRadiusProperty, value); }
        }

        public double InnerRadius
        {
            get { return (double)GetValue(InnerRadiusProperty); }
            set { SetValue(InnerRadiusProperty, value); }
        }

        protected override Geometry DefiningGeometry
        {
            get
            {
                // The smaller angle is taken as the start, so the clockwise sweep over the outer
                // arc runs from the lower angle to the higher one whatever order the properties
                // were set in.
                double startAngle = Math.Min(StartAngle, EndAngle);
                double endAngle = Math.Max(StartAngle, EndAngle);

                // Adding 360 before the modulo maps angles down to -360 into 0..360; for example
                // -45 becomes 315. C# % keeps the sign, so -400 stays -40.
                startAngle = (startAngle + 360) % 360;
                endAngle = (endAngle + 360) % 360;

                // The centre is the bottom-middle point, which matches the OuterRadius*2 by
                // OuterRadius size from MeasureOverride.
                Point origin = new Point(ActualWidth / 2, ActualHeight);

                Point startPoint = GetPoint(origin, startAngle, InnerRadius);
                Point startArc = GetPoint(origin, startAngle, OuterRadius);

                Point endPoint = GetPoint(origin, endAngle, InnerRadius);
                Point endArc = GetPoint(origin, endAngle, OuterRadius);

                // Closed outline: a line from the inner start out to the outer start, a clockwise
                // outer arc to the outer end, a line in to the inner end, and a counterclockwise
                // inner arc back to the start point.
                PathSegment[] segments =
                {
                    new LineSegment(startArc, true),
                    new ArcSegment(endArc, OuterCircleSize, 0, IsLargeArc, SweepDirection.Clockwise, true),
                    new LineSegment(endPoint, true),
                    new ArcSegment(startPoint, InnerCircleSize, 0, IsLargeArc, SweepDirection.Counterclockwise, true),
                };

                PathFigure path = new PathFigure(startPoint, segments, true);

                PathGeometry geometry = new PathGeometry();
                geometry.Figures.Add(path);
                return geometry;
            }
        }

        private Size OuterCircleSize
        {
            get { return new Size(OuterRadius, OuterRadius); }
        }

        private Size InnerCircleSize
        {
            get { return new Size(InnerRadius, InnerRadius); }
        }

        private bool IsLargeArc
        {
            // Uses the raw, unnormalized angles; for example 0 to 270 gives 270 > 180, so both
            // arcs take the long way round.
            get { return Math.Abs(EndAngle - StartAngle) % 360 > 180; }
        }

        protected override Size MeasureOverride(Size constraint)
        {
            // Width covers the full outer diameter, and height covers only one radius above the
            // bottom-centre origin.
            return new Size(OuterRadius * 2, OuterRadius);
        }

        private static void OnAnglesChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            AnnularSector annularSector = (AnnularSector)d;
            annularSector.InvalidateVisual();
        }

        private static Point GetPoint(Point origin, double angle, double radius)
        {
            // Subtracting 90 puts 0° at the top, because WPF's y axis points down. For example,
            // angle 0 gives (0, -radius), above the origin, and angle 90 gives (radius, 0), to the
            // right.
            double x = radius * Math.Cos(AngleToRadians(angle - 90));
            double y = radius * Math.Sin(AngleToRadians(angle - 90));

            Point vector = new Point(x, y);
            vector.Offset(origin.X, origin.Y);
            return vector;
        }

        private static double AngleToRadians(double angle)
        {
            return (angle * Math.PI) / 180.0;
        }
    }
}
