/*
 * Holds one speed-monitoring event as deserialized from device JSON. Its attributes let the data
 * validation service reject out-of-range or incomplete records. The three speed setters scale the
 * raw value by the static Configuration.SpeedMultiplicator and round the result to one decimal.
 */
using System;
using System.ComponentModel.DataAnnotations;
using Telvonex.Vehicle.Data.Common.DataValidation;
using Telvonex.Vehicle.Data.ComponentConfiguration.Model;

namespace Telvonex.Vehicle.Data.Service.SpeedMonitoring.Model {
    public class SpeedMonitorData {
        private double averageSpeed;
        private double maximumSpeed;
        private double minimumSpeed;

        [Required]
        [StringLength(128, MinimumLength = 1)]
        public string DeviceId { get; set; }

        [Required]
        [NotFutureOrDefaultDateTime]
        public DateTime OccurrenceTime { get; set; }

        [Range(0, 1000)]
        public double AverageSpeed {
            get => averageSpeed;
            // The multiplicator is read at assignment time, so the Range check applies to the
            // scaled value. For example, with a multiplicator of 2, a raw 12.34 becomes 24.68 and
            // is stored as 24.7. Changing the multiplicator later does not rescale values already
            // set.
            set => averageSpeed = Math.Round(value * Configuration.SpeedMultiplicator, 1);
        }

        [Range(0, 1000)]
        public double MaximumSpeed {
            get => maximumSpeed;
            set => maximumSpeed = Math.Round(value * Configuration.SpeedMultiplicator, 1);
        }

        [Range(0, 1000)]
        public double MinimumSpeed {
            get => minimumSpeed;
            set => minimumSpeed = Math.Round(value * Configuration.SpeedMultiplicator, 1);
        }

        [StringLength(64)]
        public string Classification { get; set; }
        
        [StringLength(128)]
        public string ZoneProfile { get; set; }

        [Range(-360, 360)]
        public double EnterBearing { get; set; }

        [Range(-360, 360)]
        public double ExitBearing { get; set; }
    }
}
