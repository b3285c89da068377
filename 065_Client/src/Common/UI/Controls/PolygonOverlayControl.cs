namespace Client.Common.UI.Controls
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;
    using System.Windows.Shapes;
    using Telvonex.UI.Controls.PolygonOverlay;

    /// <summary>
    /// Draws the polygons of its <see cref="IPolygonOverlayControlViewModel"/> (the DataContext) over a video: the include
    /// polygon ("polygonArea", with its edge "polygonTouchableEdge") and, while shown, the exclude polygons. Points are
    /// video coordinates, -1..1 from left to right and from bottom to top.
    /// </summary>
    public class PolygonOverlayControl : Canvas
    {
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
            }

            viewModel = e.NewValue as IPolygonOverlayControlViewModel;
            if (viewModel != null)
            {
                viewModel.PolygonChanged += OnPolygonChanged;
            }

            Redraw();
        }

        private void OnPolygonChanged(object sender, EventArgs e)
        {
            Dispatcher.BeginInvoke(new Action(Redraw));
        }

        private void Redraw()
        {
            Children.Clear();
            if (viewModel == null)
            {
                return;
            }

            if (viewModel.IsExcludePolygonVisible && viewModel.ExcludePolygons != null)
            {
                foreach (var excludePolygon in viewModel.ExcludePolygons)
                {
                    Children.Add(new Polygon
                    {
                        Points = ToView(excludePolygon),
                        Fill = new SolidColorBrush(Color.FromArgb(0x40, 0xFF, 0x00, 0x00)),
                        Stroke = Brushes.Red,
                        StrokeThickness = 1
                    });
                }
            }

            var includePoints = ToView(viewModel.IncludePolygon);
            Children.Add(new Polygon
            {
                Name = "polygonArea",
                Points = includePoints,
                Fill = new SolidColorBrush(Color.FromArgb(0x30, 0xFF, 0xFF, 0x00))
            });
            Children.Add(new Polygon
            {
                Name = "polygonTouchableEdge",
                Points = includePoints,
                Stroke = Brushes.Yellow,
                StrokeThickness = 2
            });
        }

        private PointCollection ToView(IEnumerable<Point> videoPoints)
        {
            return new PointCollection((videoPoints ?? Enumerable.Empty<Point>())
                .Select(p => new Point((p.X + 1) / 2 * ActualWidth, (1 - p.Y) / 2 * ActualHeight)));
        }
    }
}
