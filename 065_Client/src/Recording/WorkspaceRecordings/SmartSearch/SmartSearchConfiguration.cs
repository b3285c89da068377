/*
 * Holds the settings of one camera's smart search: a detection polygon with coordinates in -1..1,
 * a sensitivity, and the camera, server and enabled state. The bounding box is derived from the
 * polygon on each read. Clone produces a copy with its own point list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Contracts;
using Client.SmartSearch;

namespace Client.Recording.WorkspaceRecordings.SmartSearch
{
    public class SmartSearchConfiguration : ICloneable
    {
        private const double DefaultSensitivity = 0.4;
        /// <summary>
        /// A centered square covering half of each axis. Default instances all reference this same
        /// list.
        /// </summary>
        private static readonly IEnumerable<Point> DefaultDetectionArea = new List<Point>
        {
            new Point(-0.5, 0.5),
            new Point(+0.5, 0.5),
            new Point(+0.5, -0.5),
            new Point(-0.5, -0.5)
        };

        public SmartSearchConfiguration(IEnumerable<Point> detectionArea, double sensitivity)
        {
            // Range checks run only here; the DetectionArea setter assigns without checking.
            foreach (var polygonPoint in detectionArea)
            {
                Parameter.Requires(polygonPoint.X >= -1d);
                Parameter.Requires(polygonPoint.X <= 1d);
                Parameter.Requires(polygonPoint.Y >= -1d);
                Parameter.Requires(polygonPoint.Y <= 1d);
            }
            DetectionArea = detectionArea;
            Sensitivity = sensitivity;
        }

        public SmartSearchConfiguration() : this(DefaultDetectionArea, DefaultSensitivity)
        {
        }

        public int CameraId
        {
            get;
            set;
        }

        public ServerId ServerId
        {
            get;
            set;
        }

        public bool IsEnabled
        {
            get;
            set;
        }

        public double Sensitivity
        {
            get;
            set;
        }

        public IEnumerable<Point> DetectionArea
        {
            get;
            set;
        }

        public BoundingBox BoundingBox
        {
            // Recomputed from the current polygon on each access, so it follows any newly assigned
            // DetectionArea.
            get { return new BoundingBox(DetectionArea.ToList()); }
        }

        public object Clone()
        {
            var clonedPolygon = DetectionArea.Select(point => new Point(point.X, point.Y));
            // The copy is built through the default constructor and then overwritten, so it gets
            // its own materialized list of points.
            return new SmartSearchConfiguration()
            {
                CameraId = CameraId,
                ServerId = ServerId,
                DetectionArea = clonedPolygon.ToList(),
                IsEnabled = IsEnabled,
                Sensitivity = Sensitivity
            };
        }
    }
}
