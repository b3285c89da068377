namespace Client.Common.UI.Controls
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Media;
    using System.Windows.Shapes;
    using Telvonex.UI.Controls.PolygonOverlay;

    /// <summary>
    /// Draws the polygons of its <see cref="IPolygonOverlayControlViewModel"/> (the DataContext) over a video: the include
    /// polygon ("polygonArea", with its edge "polygonTouchableEdge") and, while shown, the exclude polygons. Points are
    /// video coordinates, -1..1 from left to right and from bottom to top. Each shown point has a Thumb: dragged, it moves
    /// the point; pressed, it selects the point (for RemoveSelectedPointCommand); right-clicked, it removes the point. A
    /// click on a polygon's edge adds a point there. The view model keeps the limits and raises PolygonChanged.
    /// </summary>
    public class PolygonOverlayControl : Canvas
    {
        private const double ThumbSize = 8;

        private IPolygonOverlayControlViewModel viewModel;

        public PolygonOverlayControl()
        {
            Background = Brushes.Transparent;
            ClipToBounds = true;
            DataContextChanged += OnDataContextChanged;
            SizeChanged += (sender, e) => Redraw();
        }

        private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (viewModel != null)
            {
                viewModel.PolygonChanged -= OnPolygonChanged;
                viewModel.PropertyChanged -= OnViewModelPropertyChanged;
            }

            viewModel = e.NewValue as IPolygonOverlayControlViewModel;
            if (viewModel != null)
            {
                viewModel.PolygonChanged += OnPolygonChanged;
                viewModel.PropertyChanged += OnViewModelPropertyChanged;
            }

            Redraw();
        }

        private void OnPolygonChanged(object sender, EventArgs e)
        {
            Dispatcher.BeginInvoke(new Action(Redraw));
        }

        /// <summary>
        /// InitializePolygons and the exclude areas' switches raise only PropertyChanged; a selection or a motion state
        /// changes nothing drawn (a redraw would end a drag).
        /// </summary>
        private void OnViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(IPolygonOverlayControlViewModel.IncludePolygon) || e.PropertyName == nameof(IPolygonOverlayControlViewModel.IsExcludePolygonVisible) || e.PropertyName == nameof(IPolygonOverlayControlViewModel.NumberOfExcludedAreas))
            {
                OnPolygonChanged(sender, e);
            }
        }

        private void Redraw()
        {
            Children.Clear();
            if (viewModel == null)
            {
                return;
            }

            // Vmd2 shows its exclude polygon by IsExcludePolygonVisible, ACAP VMD its first NumberOfExcludedAreas
            if (viewModel.ExcludePolygons != null)
            {
                foreach (var excludePolygon in viewModel.ExcludePolygons.Take(viewModel.IsExcludePolygonVisible ? int.MaxValue : viewModel.NumberOfExcludedAreas))
                {
                    var excludeShape = new Polygon
                    {
                        Points = ToView(excludePolygon),
                        Fill = new SolidColorBrush(Color.FromArgb(0x40, 0xFF, 0x00, 0x00)),
                        Stroke = Brushes.Red,
                        StrokeThickness = 1
                    };
                    Children.Add(excludeShape);
                    AddEditing(excludeShape, (IList<Point>)excludePolygon);
                }
            }

            var includePoints = ToView(viewModel.IncludePolygon);
            Children.Add(new Polygon
            {
                Name = "polygonArea",
                Points = includePoints,
                Fill = new SolidColorBrush(Color.FromArgb(0x30, 0xFF, 0xFF, 0x00))
            });
            var includeEdge = new Polygon
            {
                Name = "polygonTouchableEdge",
                Points = includePoints,
                Stroke = Brushes.Yellow,
                StrokeThickness = 2
            };
            Children.Add(includeEdge);
            AddEditing(includeEdge, (IList<Point>)viewModel.IncludePolygon);
        }

        /// <summary>
        /// A click within a Thumb's size of the shape's nearest edge adds a point there; each point gets its Thumb. The
        /// shapes lie over the include area and the Thumbs over all shapes. While dragged, a point moves on screen only
        /// (within the control); the view model gets it when the drag ends.
        /// </summary>
        private void AddEditing(Polygon shape, IList<Point> polygon)
        {
            var points = shape.Points;
            SetZIndex(shape, 1);
            shape.MouseLeftButtonDown += (sender, e) =>
            {
                var click = e.GetPosition(this);
                var nearest = Enumerable.Range(0, points.Count).Select(i => (Index: i, Distance: DistanceToEdge(click, points[i], points[(i + 1) % points.Count]))).OrderBy(n => n.Distance).First();
                if (nearest.Distance <= ThumbSize)
                {
                    viewModel.InsertPoint(polygon, nearest.Index + 1, ToVideo(click));
                }
            };

            for (var i = 0; i < points.Count; i++)
            {
                var index = i;
                var thumb = new Thumb { Width = ThumbSize, Height = ThumbSize };
                SetZIndex(thumb, 2);
                MoveThumb(thumb, points[index]);
                thumb.DragStarted += (sender, e) => Select(polygon, index);
                thumb.DragDelta += (sender, e) => MoveThumb(thumb, points[index] = new Point(
                    Math.Max(0, Math.Min(ActualWidth, points[index].X + e.HorizontalChange)),
                    Math.Max(0, Math.Min(ActualHeight, points[index].Y + e.VerticalChange))));
                thumb.DragCompleted += (sender, e) =>
                {
                    if (points[index] != ToView(polygon[index]))
                    {
                        viewModel.MovePoint(polygon, index, ToVideo(points[index]));
                    }
                };
                thumb.MouseRightButtonDown += (sender, e) =>
                {
                    Select(polygon, index);
                    viewModel.RemoveSelectedPointCommand.Execute(null);
                };
                Children.Add(thumb);
            }
        }

        private void Select(IList<Point> polygon, int index)
        {
            viewModel.SelectedPolygon = polygon;
            viewModel.SelectedPointIndex = index;
        }

        private static void MoveThumb(Thumb thumb, Point center)
        {
            SetLeft(thumb, center.X - ThumbSize / 2);
            SetTop(thumb, center.Y - ThumbSize / 2);
        }

        private static double DistanceToEdge(Point point, Point start, Point end)
        {
            var edge = end - start;
            var along = edge.LengthSquared == 0 ? 0 : Math.Max(0, Math.Min(1, (point - start) * edge / edge.LengthSquared));
            return (point - (start + along * edge)).Length;
        }

        private PointCollection ToView(IEnumerable<Point> videoPoints)
        {
            return new PointCollection((videoPoints ?? Enumerable.Empty<Point>()).Select(ToView));
        }

        private Point ToView(Point videoPoint)
        {
            return new Point((videoPoint.X + 1) / 2 * ActualWidth, (1 - videoPoint.Y) / 2 * ActualHeight);
        }

        private Point ToVideo(Point viewPoint)
        {
            return new Point(viewPoint.X / ActualWidth * 2 - 1, 1 - viewPoint.Y / ActualHeight * 2);
        }
    }
}
