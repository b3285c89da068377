/*
 * Holds the criteria for a smart search over recordings: the camera, the time window, the minimum
 * object width, height and duration, and the detection area. Most values are stored through the
 * base class's Get and Set, while DetectionArea is a plain auto-property that bypasses them.
 */
namespace Client.Recordings.SmartSearch
{
    using System;
    using System.Collections.Generic;
    using System.Windows;
    using Client.Common.Cameras.Data;
    using Telvonex.UI.Mvvm;

    public class SmartSearchConfiguration : Notifier
    {
        public SmartSearchConfiguration()
        {
            MinimumDuration = 0;
            MinimumWidth = 0;
            MinimumHeight = 0;
            // Defaults to a unit square centred on the origin, with its four corners listed in
            // order around the edge, so a new configuration starts with a nonempty area.
            DetectionArea = new List<Point>
                            {
                                new Point(-0.5, 0.5),
                                new Point(0.5, 0.5),
                                new Point(0.5, -0.5),
                                new Point(-0.5, -0.5)
                            };
        }

        public CameraModel Camera
        {
            get => Get<CameraModel>();
            set => Set(value);
        }

        public DateTime Start
        {
            get => Get<DateTime>();
            set => Set(value);
        }

        public DateTime End
        {
            get => Get<DateTime>();
            set => Set(value);
        }

        public int MinimumWidth
        {
            get => Get<int>();
            set => Set(value);
        }

        public int MinimumHeight
        {
            get => Get<int>();
            set => Set(value);
        }

        public int MinimumDuration
        {
            get => Get<int>();
            set => Set(value);
        }

        public IEnumerable<Point> DetectionArea { get; set; }
    }
}
