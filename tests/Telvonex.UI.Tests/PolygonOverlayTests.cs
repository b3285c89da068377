using System.Collections.Generic;
using System.Windows;
using Telvonex.UI.Controls.PolygonOverlay;
using Xunit;

namespace Telvonex.UI.Tests
{
    /// <summary>
    /// The edits the client's PolygonOverlayControl makes on its view model (a Thumb dragged, a point added on an edge,
    /// a selected point removed): within the view model's limits, each one a PolygonChanged; the polygons a dialog
    /// loads are no user change, only the property change the control redraws on.
    /// </summary>
    public class PolygonOverlayTests
    {
        [Fact]
        public void Overlay_EditsWithinItsLimits_RaisingPolygonChangedForEachUserEdit()
        {
            IPolygonOverlayControlViewModel overlay = new PolygonOverlayControlViewModel();
            var events = new List<string>();
            overlay.PolygonChanged += (s, e) => events.Add("changed");
            overlay.ReachedMinPointLimit += (s, e) => events.Add("min");
            overlay.ReachedMaxPointLimit += (s, e) => events.Add("max");
            overlay.PropertyChanged += (s, e) => events.Add(e.PropertyName == nameof(overlay.IncludePolygon) ? "redraw" : null);

            overlay.InitializePolygons(new[] { new Point(-1, -1), new Point(1, -1), new Point(0, 1) }, null);
            Assert.Equal(new[] { "redraw" }, events.FindAll(e => e != null));
            events.Clear();

            // as the control hands them over: the include polygon and a pressed point's index
            var include = (IList<Point>)overlay.IncludePolygon;
            overlay.SelectedPolygon = include;
            overlay.SelectedPointIndex = 0;
            overlay.RemoveSelectedPointCommand.Execute(null);
            Assert.Equal(3, include.Count);

            overlay.MovePoint(include, 2, new Point(0, 0.5));
            Assert.Equal(new Point(0, 0.5), include[2]);

            while (include.Count < PolygonOverlayControlViewModel.MaxNumberOfPoints)
            {
                overlay.InsertPoint(include, 1, new Point(0, -1));
            }

            overlay.InsertPoint(include, 1, new Point(0.5, -1));
            Assert.Equal(PolygonOverlayControlViewModel.MaxNumberOfPoints, include.Count);

            overlay.RemoveSelectedPointCommand.Execute(null);
            Assert.Equal(PolygonOverlayControlViewModel.MaxNumberOfPoints - 1, include.Count);
            Assert.Equal(new Point(0, -1), include[0]);

            // the removal at the fewest points, the move, each insertion up to the most points, the one refused, the removal
            var expected = new List<string> { "min", "changed" };
            for (var count = 3; count < PolygonOverlayControlViewModel.MaxNumberOfPoints; count++)
            {
                expected.Add("changed");
            }

            expected.AddRange(new[] { "max", "changed" });
            Assert.Equal(expected, events.FindAll(e => e == "min" || e == "max" || e == "changed"));
        }
    }
}
