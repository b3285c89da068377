/*
 * An adorner that draws an insertion marker: a 2-unit line across the whole adorned element with a
 * small filled arrow at each end pointing inward. The line lies on the leading or trailing edge of
 * Target, chosen by IsInFirstHalf, and along X or Y according to IsHorizontal. The brush can be
 * swapped later through AddOrUpdateSeparator, which rebuilds the pen and arrow shape only when the
 * brush changes. OnRender reads the current properties on each pass.
 */
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;

namespace Client.Views.Tab.Navigation.Private
{
    public class NavigationInsertionAdorner : Adorner
    {
        private Pen pen;
        private PathGeometry triangle;

        public NavigationInsertionAdorner(UIElement adornedElement, UIElement target, bool isInFirstHalf, bool isHorizontal, Brush separatorBrush)
           : base(adornedElement)
        {
            IsHorizontal = isHorizontal;
            IsInFirstHalf = isInFirstHalf;
            Target = target;
            // Not hit-testable and disabled, so pointer input passes through to the elements
            // beneath.
            IsHitTestVisible = false;
            IsEnabled = false;

            AddOrUpdateSeparator(separatorBrush);
        }

        public bool IsHorizontal { get; set; }

        public bool IsInFirstHalf { get; set; }

        public UIElement Target { get; set; }

        public void AddOrUpdateSeparator(Brush separatorBrush)
        {
            // Compared by reference; while pen is null, pen?.Brush is null, so the first non-null
            // brush always builds.
            if (separatorBrush == pen?.Brush)
            {
                return;
            }

            pen = new Pen
            {
                Brush = separatorBrush,
                Thickness = 2
            };

            // Frozen objects cannot change, which lets every render reuse them.
            pen.Freeze();

            var sideLine1 = new LineSegment(new Point(0, -5), false);
            sideLine1.Freeze();

            var sideLine2 = new LineSegment(new Point(0, 5), false);
            sideLine2.Freeze();

            // Apex at (5,0) and base from (0,-5) to (0,5): a 5-unit arrow pointing along +X from
            // its origin.
            var figure = new PathFigure { StartPoint = new Point(5, 0) };
            figure.Segments.Add(sideLine1);
            figure.Segments.Add(sideLine2);
            figure.Freeze();

            triangle = new PathGeometry();
            triangle.Figures.Add(figure);
            triangle.Freeze();
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            CalculateStartAndEndPoint(out Point startPoint, out Point endPoint);
            drawingContext.DrawLine(pen, startPoint, endPoint);

            // The rotations turn each arrow toward the middle of the line: 0 and 180 degrees on a
            // horizontal line, 90 (down, as Y grows downward) and -90 on a vertical one.
            if (IsHorizontal)
            {
                DrawTriangle(drawingContext, startPoint, 0);
                DrawTriangle(drawingContext, endPoint, 180);
            }
            else
            {
                DrawTriangle(drawingContext, startPoint, 90);
                DrawTriangle(drawingContext, endPoint, -90);
            }
        }

        private void DrawTriangle(DrawingContext drawingContext, Point origin, double angle)
        {
            // The rotation is pushed last, so it applies first, about the endpoint; the two pops
            // restore the context.
            drawingContext.PushTransform(new TranslateTransform(origin.X, origin.Y));
            drawingContext.PushTransform(new RotateTransform(angle));
            drawingContext.DrawGeometry(pen.Brush, null, triangle);
            drawingContext.Pop();
            drawingContext.Pop();
        }

        private void CalculateStartAndEndPoint(out Point startPoint, out Point endPoint)
        {
            startPoint = new Point();
            endPoint = new Point();

            Size size = AdornedElement.RenderSize;
            var renderSize = new Size(0, 0);
            Point offset;

            // Without a target the line crosses the adorned element's centre and renderSize stays
            // zero, so IsInFirstHalf has no effect.
            if (Target != null)
            {
                // The target's top-left in the adorned element's coordinates.
                offset = Target.TranslatePoint(new Point(), AdornedElement);
                renderSize = Target.RenderSize;
            }
            else
            {
                offset = new Point(size.Width / 2, size.Height / 2);
            }

            // A horizontal line runs from x 0 to the full width at the target's top edge, or its
            // bottom edge in the second half; a target at y 40 with height 20 gives y 40 or 60.
            if (IsHorizontal)
            {
                endPoint.X = size.Width;
                startPoint.Y = IsInFirstHalf ? offset.Y : offset.Y + renderSize.Height;
                endPoint.Y = IsInFirstHalf ? offset.Y : offset.Y + renderSize.Height;
            }
            else
            {
                endPoint.Y = size.Height;
                startPoint.X = IsInFirstHalf ? offset.X : offset.X + renderSize.Width;
                endPoint.X = IsInFirstHalf ? offset.X : offset.X + renderSize.Width;
            }
        }
    }
}
