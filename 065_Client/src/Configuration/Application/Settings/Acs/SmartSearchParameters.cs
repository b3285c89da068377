/*
 * Holds a sensitivity and a polygon of WPF points for one smart search, and can make a copy that
 * shares no list with the original.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows;

namespace Client.Configuration.Application.Settings.Acs
{
    [System.Serializable]
    public class SmartSearchParameters : System.ICloneable
    {
        public SmartSearchParameters()
        {
            // Clone depends on this: it appends to the new instance's Polygon without creating a
            // list first.
            Polygon = new List<Point>();
        }

        public double Sensitivity { get; set; }

        [SuppressMessage("Microsoft.Design", "CA1002:DoNotExposeGenericLists", Justification = "Can't serialize interface list.")]
        public List<Point> Polygon { get; set; }

        public object Clone()
        {
            var parameters = new SmartSearchParameters();
            parameters.Sensitivity = Sensitivity;
            // Each point is copied into a new list, so later edits to either polygon leave the
            // other unchanged.
            parameters.Polygon.AddRange(Polygon.Select(point => new Point(point.X, point.Y)));
            return parameters;
        }
    }
}
