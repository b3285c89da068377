/*
 * Holds one license plate event as parsed from a device event's JSON; events for the same car
 * share a CarId.
 */
using System;

namespace Lpr.Plugin.LicensePlateEvents
{
    public class LicensePlateData
    {
        public string DeviceId { get; set; }
        public string LicensePlateText { get; set; }
        public DateTime OccurenceTime { get; set; }
        public string State { get; set; }
        public string CarId { get; set; }
    }
}
