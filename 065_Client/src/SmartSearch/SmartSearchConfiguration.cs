/*
 * Holds the parameters of one smart search as change-notifying properties: the camera, a time
 * range, sensitivity, minimum area, minimum duration and a detection polygon. Sensitivity is
 * stored as a fraction, and SensitivitySliderValue shows it inverted on a 0 to 100 scale.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using Telvonex.UI.Mvvm;
using Client.Common.Cameras.Data;

namespace Client.SmartSearch
{
    public class SmartSearchConfiguration : Notifier
    {
        public SmartSearchConfiguration()
        {
            MinimumDuration = 0;
            MinimumArea = 10;
            Sensitivity = 0.4D;

            // The default detection area is a square centred on the origin, with corners at plus
            // and minus 0.5 on both axes.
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

        public int SensitivitySliderValue
        {
            // Inverts the stored fraction: a Sensitivity of 0.4 gives 60, and the int cast
            // truncates any fractional part.
            get => (int) (Math.Abs(1 - Sensitivity) * 100);
            set
            {
                // A slider value of 60 stores 1 - 0.6 = 0.4. The slider value has no stored value
                // of its own, so its change is raised here by name.
                Sensitivity = 1 - (value / 100.0);
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(SensitivitySliderValue)));
            }
        }

        public double Sensitivity
        {
            get => Get<double>();
            set => Set(value);
        }

        public int MinimumArea
        {
            get => Get<int>();
            set => Set(value);
        }

        public int MinimumDuration
        {
            get => Get<int>();
            set => Set(value);
        }

        /// <summary>
        /// Unlike the other settings, replacing this list raises no change notification.
        /// </summary>
        public IEnumerable<Point> DetectionArea { get; set; }
    }
}
