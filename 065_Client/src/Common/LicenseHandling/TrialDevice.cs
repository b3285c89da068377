/*
 * Describes a device still in its trial period, with its identifiers, the time the trial record
 * was created and the accumulated time span. IsNonLicensable defaults to false and stays publicly
 * settable after construction.
 */
using System;
using System.Collections.Generic;

namespace Client.Common.LicenseHandling
{
    public class TrialDevice
    {
        public TrialDevice(IReadOnlyCollection<string> deviceIdentifiers, DateTime creationTimestamp, TimeSpan accumulatedTimestamp, bool isNonLicensable = false)
        {
            this.DeviceIdentifiers = deviceIdentifiers;
            this.CreationTimestamp = creationTimestamp;
            this.AccumulatedTimestamp = accumulatedTimestamp;
            this.IsNonLicensable = isNonLicensable;
        }

        public IReadOnlyCollection<string> DeviceIdentifiers { get; private set; }

        public DateTime CreationTimestamp { get; private set; }

        public TimeSpan AccumulatedTimestamp { get; private set; }

        public bool IsNonLicensable { get; set; }
    }
}
