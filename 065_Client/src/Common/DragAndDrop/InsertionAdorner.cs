using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;

namespace Client.Common.DragAndDrop;

/// <summary>
/// Draws a line along one edge of the target item, with small triangles at both ends
/// pointing inwards.
/// </summary>
public class InsertionAdorner : Adorner {
    private readonly bool isSeparatorHorizontal;
    private Pen pen;
    private PathGeometry triangle;

    public InsertionAdorner(bool isSeparatorHorizontal, bool isInFirstHalf, UIElement adornedElement, Brush separatorBrush) : base(adornedElement) {
        this.isSeparatorHorizontal = isSeparatorHorizontal;
        IsInFirstHalf = isInFirstHalf;
        IsHitTestVisible = false;
        CreateSeparator(separatorBrush);
    }

    public bool IsInFirstHalf { get; set; }

    protected override void OnRender(DrawingContext drawingContext) {
        Point startPoint, endPoint;
        CalculateStartAndEndPoint(out startPoint, out endPoint);
        drawingContext.DrawLine(pen, startPoint, endPoint);
        if (isSeparatorHorizontal) {
            DrawTriangle(drawingContext, startPoint, 0d);
            DrawTriangle(drawingContext, endPoint, 180d);
        }
        else {
            DrawTriangle(drawingContext, startPoint, 90d);
            DrawTriangle(drawingContext, endPoint, -90d);
        }
    }

    private void DrawTriangle(DrawingContext drawingContext, Point origin, double angle) {
        drawingContext.PushTransform(new TranslateTransform(origin.X, origin.Y));
        drawingContext.PushTransform(new RotateTransform(angle));
        drawingContext.DrawGeometry(pen.Brush, null, triangle);
        drawingContext.Pop();
        drawingContext.Pop();
    }

    private void CalculateStartAndEndPoint(out Point startPoint, out Point endPoint) {
        startPoint = new Point();
        endPoint = new Point();
        double width, height;
        width = AdornedElement.RenderSize.Width;
        height = AdornedElement.RenderSize.Height;
        if (isSeparatorHorizontal) {
            endPoint.X = width;
            // Horizontal separators go on the bottom edge when the drop falls on the
            // second half, otherwise the top.
            if (!IsInFirstHalf) {
                startPoint.Y = height;
                endPoint.Y = height;
            }
        }
        else {
            endPoint.Y = height;
            // Vertical separators go on the right edge for the second half, otherwise the
            // left.
            if (!IsInFirstHalf) {
                startPoint.X = width;
                endPoint.X = width;
            }
        }
    }

    private void CreateSeparator(Brush separatorBrush) {
        pen = new Pen {
            Brush = separatorBrush,
            Thickness = 2d
        };
        // Frozen so the pen and geometry can be reused across renders without change
        // tracking.
        pen.Freeze();
        // segment 1
        LineSegment lineSegment1 = new LineSegment(new Point(0d, -5d), false);
        lineSegment1.Freeze();
        // segment 2
        LineSegment lineSegment2 = new LineSegment(new Point(0d, 5d), false);
        lineSegment2.Freeze();
        // path
        PathFigure pathFigure = new PathFigure {
            StartPoint = new Point(5d, 0d)
        };
        pathFigure.Segments.Add(lineSegment1);
        pathFigure.Segments.Add(lineSegment2);
        pathFigure.Freeze();
        triangle = new PathGeometry();
        triangle.Figures.Add(pathFigure);
        triangle.Freeze();
    }
}
