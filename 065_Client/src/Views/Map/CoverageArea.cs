/*
 * Draws a ring sector centred on the local origin, or a pie wedge when the inner radius is 0,
 * opening symmetrically around straight up. Its angular width in degrees and its inner and outer
 * radii are dependency properties. Changing any of those three invalidates the visual, and WPF
 * then reads DefiningGeometry, which rebuilds the geometry from the current values on each read.
 * Separately, the opacity pulses on one shared looping animation while both HasActivity and
 * FlashOnActivity are true, and the animation is removed as soon as either becomes false.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Shapes;
using Telvonex.Core.Logging;

namespace Client.Views.Map
{
    public class CoverageArea : Shape 
    {
        /// <summary>
        /// Angular width in degrees, spread evenly from -width/2 to +width/2 around straight up; a
        /// negative value is stored but does not trigger a redraw in OnFovValuesChanged.
        /// </summary>
        public static readonly DependencyProperty CoverageAreaWidthProperty =
            DependencyProperty.Register(nameof(CoverageAreaWidth), typeof(int), typeof(CoverageArea),
                                        new FrameworkPropertyMetadata(OnFovValuesChanged));

        public static readonly DependencyProperty InnerRadiusProperty =
            DependencyProperty.Register(nameof(InnerRadius), typeof(double), typeof(CoverageArea),
                                        new FrameworkPropertyMetadata(OnFovValuesChanged));

        public static readonly DependencyProperty OuterRadiusProperty =
            DependencyProperty.Register(nameof(OuterRadius), typeof(double), typeof(CoverageArea),
                                        new FrameworkPropertyMetadata(OnFovValuesChanged));

        /// <summary>
        /// This flag and FlashOnActivity share one change callback, and flashing needs both to be
        /// true.
        /// </summary>
        public static readonly DependencyProperty HasActivityProperty =
            DependencyProperty.Register(nameof(HasActivity), typeof(bool), typeof(CoverageArea),
                                        new FrameworkPropertyMetadata(false, OnFlashAnimationPropertyChanged));

        public static readonly DependencyProperty FlashOnActivityProperty =
            DependencyProperty.Register(nameof(FlashOnActivity), typeof(bool), typeof(CoverageArea),
                                        new FrameworkPropertyMetadata(false, OnFlashAnimationPropertyChanged));

        /// <summary>
        /// Created once in the static constructor and reused by every instance.
        /// </summary>
        private static readonly DoubleAnimation FlashAnimation;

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

        public bool HasActivity
        {
            get => (bool)GetValue(HasActivityProperty);
            set => SetValue(HasActivityProperty, value);
        }

        public bool FlashOnActivity
        {
            get => (bool)GetValue(FlashOnActivityProperty);
            set => SetValue(FlashOnActivityProperty, value);
        }

        /// <summary>
        /// Shape reads this whenever it needs the outline, and each read builds a new
        /// StreamGeometry from the current property values.
        /// </summary>
        protected override Geometry DefiningGeometry
        {
            get => GenerateGeometry();
        }

        private Geometry GenerateGeometry()
        {
            // Define angles from -width/2 to +width/2 and calculate coordinates
            double startAngle = -CoverageAreaWidth / 2.0;
            // For an int width this equals width/2, so the sweep from start to end equals the
            // width; for example, width 90 gives -45 to 45 degrees.
            double endAngle   = CoverageAreaWidth - CoverageAreaWidth / 2.0;
            
            // One ArcTo with isLargeArc false cannot sweep more than 180 degrees, so widths above
            // 180 split each arc into two pieces below.
            bool isReflexArc = Math.Abs(endAngle - startAngle) > 180;

            StreamGeometry geometry = new();
            using (StreamGeometryContext context = geometry.Open())
            {
                // Angles run clockwise from straight up: x = r·sin, y = -r·cos, so 0 degrees maps
                // to (0, -r), above the origin on WPF's downward y axis; with width 90 and inner
                // radius 10 the start is about (-7.07, -7.07).
                double angle = startAngle * Math.PI / 180;
                double innerX = InnerRadius * Math.Sin(angle);
                double innerY = InnerRadius * -Math.Cos(angle);
                context.BeginFigure(new Point(innerX, innerY), isFilled: true, isClosed: true);

                angle = startAngle * Math.PI / 180;
                double outerX = OuterRadius * Math.Sin(angle);
                double outerY = OuterRadius * -Math.Cos(angle);
                // The edges and arcs are all added with isStroked false, so they shape the filled
                // area but add no stroke of their own.
                context.LineTo(new Point(outerX, outerY), isStroked: false, isSmoothJoin: false);

                if (!isReflexArc)
                {
                    // Calculate outer end point and draw arc segment
                    angle = endAngle * Math.PI / 180;
                    double x = OuterRadius * Math.Sin(angle);
                    double y = OuterRadius * -Math.Cos(angle);

                    context.ArcTo(new Point(x, y), new Size(OuterRadius, OuterRadius), 0, false,
                                  SweepDirection.Clockwise, false, false);
                }
                else
                {
                    // The midpoint is 180 degrees past the start; for width 270 the outer arcs run
                    // from -135 to 45 and then from 45 to 135, each within 180 degrees.
                    angle = (startAngle + 180) * Math.PI / 180;
                    double x = OuterRadius * Math.Sin(angle);
                    double y = OuterRadius * -Math.Cos(angle);

                    context.ArcTo(new Point(x, y), new Size(OuterRadius, OuterRadius), 0, false,
                                  SweepDirection.Clockwise, false, false);

                    angle = endAngle * Math.PI / 180;
                    x = OuterRadius * Math.Sin(angle);
                    y = OuterRadius * -Math.Cos(angle);

                    context.ArcTo(new Point(x, y), new Size(OuterRadius, OuterRadius), 0, false,
                                  SweepDirection.Clockwise, false, false);
                }
                
                angle = endAngle * Math.PI / 180;
                double endInnerX = InnerRadius * Math.Sin(angle);
                double endInnerY = InnerRadius * -Math.Cos(angle);
                // This edge runs back in from the outer end; when InnerRadius is 0, both this
                // point and the figure's start are the origin.
                context.LineTo(new Point(endInnerX, endInnerY), isStroked: false, isSmoothJoin: false);

                // Draw inner arc (if radius > 0)
                if (InnerRadius > 0)
                {
                    // The inner arc runs counterclockwise, tracing the outer sweep in reverse back
                    // to the figure's start point to close the band; with radius 0 it is skipped
                    // and the two radial edges meet at the origin as a wedge.
                    if (!isReflexArc)
                    {
                        context.ArcTo(new Point(innerX, innerY), new Size(InnerRadius, InnerRadius),
                                      0, false, SweepDirection.Counterclockwise, false, false);
                    }
                    else
                    {
                        angle = (startAngle + 180) * Math.PI / 180;
                        double x = InnerRadius * Math.Sin(angle);
                        double y = InnerRadius * -Math.Cos(angle);

                        context.ArcTo(new Point(x, y), new Size(InnerRadius, InnerRadius), 0, false,
                                      SweepDirection.Counterclockwise, false, false);

                        context.ArcTo(new Point(innerX, innerY), new Size(InnerRadius, InnerRadius),
                                      0, false, SweepDirection.Counterclockwise, false, false);
                    }
                }
            }

            return geometry;
        }

        private void UpdateAnimation()
        {
            // If either flag is false, passing null removes the animation and Opacity returns to
            // its non-animated value.
            bool hasActivity = FlashOnActivity && HasActivity;
            BeginAnimation(OpacityProperty, hasActivity ? FlashAnimation : null);
        }

        /// <summary>
        /// This callback is shared by the width and both radii.
        /// </summary>
        private static void OnFovValuesChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
        {
            if (o is not CoverageArea area)
            {
                return;
            }

            // A negative width does not request a redraw. The metadata has no AffectsRender
            // flag, so InvalidateVisual is the only redraw trigger here.
            if (area.CoverageAreaWidth < 0)
            {
                return;
            }

            // Exceptions for which IsNotFatal is true are logged as warnings rather than
            // propagated out of the property change.
            try
            {
                area.InvalidateVisual();
            }
            catch (Exception ex) when (ex.IsNotFatal())
            {
                Log.Warn(ex);
            }
        }
        
        /// <summary>
        /// Both activity flags use this callback, so the animation follows their combined state
        /// whichever one changes.
        /// </summary>
        private static void OnFlashAnimationPropertyChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
        {
            if (o is CoverageArea area)
            {
                area.UpdateAnimation();
            }
        }

        static CoverageArea()
        {
            // Opacity rises from 0.4 to 0.8 in half a second and reverses, repeating forever, so
            // one full pulse lasts one second.
            FlashAnimation = new DoubleAnimation(fromValue: 0.4, toValue: 0.8, new Duration(TimeSpan.FromSeconds(0.5)))
            {
                RepeatBehavior = RepeatBehavior.Forever,
                AutoReverse = true
            };
        }
    }
}
