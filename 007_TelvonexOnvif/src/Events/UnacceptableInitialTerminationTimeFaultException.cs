/*
 * Wraps a fault that rejects a requested initial termination time, and extracts the minimum time,
 * the maximum time and a device timestamp from the fault detail nodes.
 */
using System;
using System.Globalization;
using System.Linq;
using System.ServiceModel;
using Telvonex.Onvif.Api;
using DateTime = System.DateTime;
namespace Telvonex.Onvif.Events
{
    public class UnacceptableInitialTerminationTimeFaultException : OnvifResponseException
    {
        internal UnacceptableInitialTerminationTimeFaultException(
            FaultException<UnacceptableInitialTerminationTimeFaultType> terminationTimeFault, 
            string message)
            : base(terminationTimeFault, message)
        {
            // Takes the first node whose name contains "MinimumTime", compared ordinally and
            // case-sensitively, so prefixed names also match. Its text is parsed with the
            // invariant culture, shifted to UTC and written as sortable text plus "Z", so
            // 10:00:00+02:00 becomes 08:00:00Z. A missing node gives an empty string, and
            // unparseable text makes DateTime.Parse throw.
            var minimumTime = terminationTimeFault.Detail?.Nodes?.FirstOrDefault(x => x.Name.Contains(nameof(MinimumTime), StringComparison.Ordinal))?.InnerText;
            this.MinimumTime = minimumTime == null ? string.Empty : DateTime.Parse(minimumTime, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal).ToString("s", CultureInfo.InvariantCulture) + "Z";

            var maximumTime = terminationTimeFault.Detail?.Nodes?.FirstOrDefault(x => x.Name.Contains(nameof(MaximumTime), StringComparison.Ordinal))?.InnerText;
            this.MaximumTime = maximumTime == null ? string.Empty : DateTime.Parse(maximumTime, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal).ToString("s", CultureInfo.InvariantCulture) + "Z";

            var timestamp = terminationTimeFault.Detail?.Nodes?.FirstOrDefault(x => x.Name.Contains("Timestamp", StringComparison.Ordinal))?.InnerText;
            DateTime deviceTimestamp;
            // Unlike the minimum and maximum values, the timestamp is read with TryParse, so
            // absent or malformed text leaves DeviceTimestamp at DateTime.MinValue.
            if (timestamp != null && DateTime.TryParse(timestamp, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal, out deviceTimestamp))
            {
                this.DeviceTimestamp = deviceTimestamp;
            }
        }

        public string MinimumTime { get; }
        public string MaximumTime { get; }
        public DateTime DeviceTimestamp { get; }
    }
}
