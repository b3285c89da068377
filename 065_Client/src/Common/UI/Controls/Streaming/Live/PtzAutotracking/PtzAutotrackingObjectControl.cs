/*
 * Draws the PTZ autotracking overlay from a PtzAutotrackingControlViewModel data context: zone
 * polygons first, then one rectangle per object, with a fill added under the mouse. Object
 * coordinates are fractions of the video surface, scaled by the model's surface size. A single
 * mouse-in-rectangle test drives rendering, hit testing and clicks. Hit testing reports a hit only
 * over an object, so clicks elsewhere pass through to whatever lies beneath. A left click asks the
 * model to track an object, or sends id -1 to stop tracking one already tracked.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Telvonex.Core.Threading.CrashOnFaulted;
using Client.Common.UI.Controls.Streaming.Live.PtzAutotracking.Private;
using Client.Common.UI.Converters;
using WindowsClientApi.VideoSourceHandling.PtzAutotracking;

namespace Client.Common.UI.Controls.Streaming.Live.PtzAutotracking
{
    public class PtzAutoTrackingObjectControl : Control
    {
        /// <summary>
        /// Outline colour of untracked objects.
        /// </summary>
        public static readonly DependencyProperty NormalBrushProperty =
            DependencyProperty.Register("NormalBrush", typeof(Brush), typeof(PtzAutoTrackingObjectControl),
                new FrameworkPropertyMetadata(Brushes.LimeGreen));

        /// <summary>
        /// Fill for an untracked object under the mouse; an alpha of 60 out of 255 keeps the video
        /// visible through it.
        /// </summary>
        public static readonly DependencyProperty NormalHoverBrushProperty =
            DependencyProperty.Register("NormalHoverBrush", typeof(Brush), typeof(PtzAutoTrackingObjectControl),
                new FrameworkPropertyMetadata(new SolidColorBrush(Color.FromArgb(60, 50, 205, 50))));

        /// <summary>
        /// Outline colour of the object being tracked.
        /// </summary>
        public static readonly DependencyProperty SelectedBrushProperty =
            DependencyProperty.Register("SelectedBrush", typeof(Brush), typeof(PtzAutoTrackingObjectControl),
                new FrameworkPropertyMetadata(Brushes.Red));

        /// <summary>
        /// Fill for the tracked object under the mouse, with the same 60 alpha as the untracked
        /// hover fill.
        /// </summary>
        public static readonly DependencyProperty SelectedHoverBrushProperty =
            DependencyProperty.Register("SelectedHoverBrush", typeof(Brush), typeof(PtzAutoTrackingObjectControl),
                new FrameworkPropertyMetadata(new SolidColorBrush(Color.FromArgb(60, 255, 0, 0))));
        
        /// <summary>
        /// Fill for zone polygons; an alpha of 25 makes it fainter than the hover fills. The zone
        /// outline pen is fixed in DrawZones and is not a property.
        /// </summary>
        public static readonly DependencyProperty ZoneBrushProperty =
            DependencyProperty.Register("ZoneBrush", typeof(Brush), typeof(PtzAutoTrackingObjectControl),
                new FrameworkPropertyMetadata(new SolidColorBrush(Color.FromArgb(25, 255, 255, 0))));
        
        static PtzAutoTrackingObjectControl()
        {
            // Makes the control look up its default style by its own type.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(PtzAutoTrackingObjectControl), 
                        new FrameworkPropertyMetadata(typeof(PtzAutoTrackingObjectControl)));
        }

        public Brush NormalBrush
        {
            get => (Brush)GetValue(NormalBrushProperty);
            set => SetValue(NormalBrushProperty, value);
        }

        public Brush NormalHoverBrush
        {
            get => (Brush)GetValue(NormalHoverBrushProperty);
            set => SetValue(NormalHoverBrushProperty, value);
        }

        public Brush SelectedBrush
        {
            get => (Brush)GetValue(SelectedBrushProperty);
            set => SetValue(SelectedBrushProperty, value);
        }

        public Brush SelectedHoverBrush
        {
            get => (Brush)GetValue(SelectedHoverBrushProperty);
            set => SetValue(SelectedHoverBrushProperty, value);
        }
        
        public Brush ZoneBrush
        {
            get => (Brush)GetValue(ZoneBrushProperty);
            set => SetValue(ZoneBrushProperty, value);
        }

        protected override void OnPreviewMouseUp(MouseButtonEventArgs e)
        {
            base.OnPreviewMouseUp(e);
            // Only left-button releases select an object; other buttons pass through unhandled.
            if (e.ChangedButton != MouseButton.Left)
            {
                return;
            }

            if (DataContext is not PtzAutotrackingControlViewModel model)
            {
                return;
            }
            
            // Copied to a list so the loop works on a snapshot of the model's collection.
            var sortedObjects = model.Objects.ToList();
            double surfaceWidth = model.VideoSurfaceSize.Width;
            double surfaceHeight = model.VideoSurfaceSize.Height;
            
            // The first object in list order that contains the mouse wins, even where objects
            // overlap.
            foreach (var obj in sortedObjects)
            {
                if (!IsMouseOverObject(surfaceWidth, surfaceHeight, obj))
                {
                    continue;
                }
                // Clicking the tracked object sends -1, which the click handling uses to stop
                // tracking; clicking any other object sends its id.
                if (obj.Tracking)
                {
                    Dispatcher.Invoke(() => model.SetPtzAutotrackingObjectAsync(model.CameraId, -1).
                        CrashOnFaulted());
                }
                else
                {
                    Dispatcher.Invoke(() => model.SetPtzAutotrackingObjectAsync(model.CameraId, obj.Id).
                        CrashOnFaulted());
                }
                // Marking the preview event handled keeps the click from going on to elements that
                // would otherwise see it.
                e.Handled = true;
                return;
            }
        }

        protected override HitTestResult HitTestCore(PointHitTestParameters hitTestParameters)
        {
            if (DataContext is not PtzAutotrackingControlViewModel model)
            {
                // Without the expected model the default hit test applies.
                return base.HitTestCore(hitTestParameters);
            }
            
            var sortedObjects = model.Objects.ToList();
            double surfaceWidth = model.VideoSurfaceSize.Width;
            double surfaceHeight = model.VideoSurfaceSize.Height;
            foreach (var obj in sortedObjects)
            {
                // The test uses the current mouse position, not hitTestParameters.HitPoint.
                if (IsMouseOverObject(surfaceWidth, surfaceHeight, obj))
                {
                    return new PointHitTestResult(this, hitTestParameters.HitPoint);
                }
            }

            // Returning null over empty areas makes the overlay transparent to the mouse, so the
            // video beneath receives those clicks.
            return null;
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            base.OnRender(drawingContext);
            if (DataContext is not PtzAutotrackingControlViewModel model)
            {
                return;
            }

            double surfaceWidth = model.VideoSurfaceSize.Width;
            double surfaceHeight = model.VideoSurfaceSize.Height;

            // Zones are drawn before objects so object rectangles sit on top of them.
            DrawZones(drawingContext, model, surfaceWidth, surfaceHeight);
            DrawObjectIndicators(drawingContext, model, surfaceWidth, surfaceHeight);
        }

        private void DrawObjectIndicators(DrawingContext drawingContext, PtzAutotrackingControlViewModel model,
            double surfaceWidth, double surfaceHeight)
        {
            // Because the check compares with false, a missing frame, camera or settings counts as
            // showing objects; only an explicit false hides them.
            if (!model.Objects.Any() || model.CameraViewFrame?.Camera?.LiveViewSettings?.ShowAutotrackingObjects == false)
            {
                return;
            }
            
            var normalPen = new Pen(NormalBrush, 1);
            var selectedPen = new Pen(SelectedBrush, 1);
            var selectedHoverPen = new Pen(SelectedHoverBrush, 1);
            var normalHoverPen = new Pen(NormalHoverBrush, 1);

            var sortedObjects = model.Objects.ToList();
            foreach (var obj in sortedObjects)
            {
                // For example, on a 1920x1080 surface an object at X 0.5, Y 0.25 with width 0.1
                // and height 0.2 becomes a rectangle at (960, 270) sized 192x216.
                var rectangle = new Rect(obj.X * surfaceWidth, obj.Y * surfaceHeight, obj.Width * surfaceWidth,
                    obj.Height * surfaceHeight);

                // The hover fill is drawn first and the outline after it, so the outline stays on
                // top.
                if (IsMouseOverObject(surfaceWidth, surfaceHeight, obj))
                {
                    if (obj.Tracking)
                    {
                        drawingContext.DrawRectangle(SelectedHoverBrush, selectedHoverPen, rectangle);
                    }
                    else
                    {
                        drawingContext.DrawRectangle(NormalHoverBrush, normalHoverPen, rectangle);
                    }
                }
                // Every object gets an outline, red-by-default when tracked and green-by-default
                // otherwise, hovered or not.
                drawingContext.DrawRectangle(Brushes.Transparent, obj.Tracking ? selectedPen : normalPen, rectangle);
            }
        }
        
        private void DrawZones(DrawingContext drawingContext, PtzAutotrackingControlViewModel model, double surfaceWidth, 
            double surfaceHeight)
        {
            // The same rule as for objects applies: only an explicit false setting hides zones.
            if (!model.Zones.Any() || model.CameraViewFrame?.Camera?.LiveViewSettings?.ShowAutotrackingZones == false)
            {
                return;
            }
            var zonePen = new Pen(Brushes.Goldenrod, 1);
            var sortedObjects = model.Zones.ToList();
            foreach (var zone in sortedObjects)
            {
                if (zone.Polygon == null)
                {
                    continue;
                }

                // The polygon values go to the converter together with the surface size; the first
                // resulting point starts the figure and the rest form the polyline.
                var points = DoubleToPointConverter.ConvertDoubleListToPoints(zone.Polygon, surfaceWidth, surfaceHeight);
                var startPoint = points.First();
                points.RemoveAt(0);
                var geometry = new StreamGeometry();
                using (var ctx = geometry.Open())
                {
                    // Both BeginFigure flags are true, so the figure is filled and closed, and the
                    // last point joins back to the start without being repeated.
                    ctx.BeginFigure(startPoint, true, true);
                    ctx.PolyLineTo(points, true, true);
                }
                drawingContext.DrawGeometry(ZoneBrush, zonePen, geometry);
            }
        }

        private bool IsMouseOverObject(double surfaceWidth, double surfaceHeight, AutotrackingObject obj)
        {
            // The position is read live from the mouse device relative to this control, so the
            // result reflects where the pointer is now, not any event argument.
            var mousePosition = Mouse.GetPosition(this);
            double leftX = obj.X * surfaceWidth;
            double leftY = obj.Y * surfaceHeight;
            double rightX = obj.X * surfaceWidth + obj.Width * surfaceWidth;
            double rightY = obj.Y * surfaceHeight + obj.Height * surfaceHeight;
            // Edges are inclusive. With a 1920-wide surface, X 0.5 and width 0.1 accept a mouse X
            // from 960 to 1056.
            return mousePosition.X >= leftX && mousePosition.Y >= leftY &&
                    mousePosition.X <= rightX && mousePosition.Y <= rightY;
        }
    }
}
