/*
 * Holds one license need: the device identifiers it covers, when it was created, an accumulated
 * time span and a non-licensable flag that defaults to false. Only the time span and the flag can
 * change after construction.
 */
using System;
using System.Collections.Generic;

namespace Client.Common.LicenseHandling
{
    public class LicenseNeed
    {
        public LicenseNeed(IReadOnlyCollection<string> deviceIdentifiers, DateTime creationTimestamp, TimeSpan accumulatedTimeSpan, bool isNonLicensable = false)
        {
            CreationTimestamp = creationTimestamp;
            AccumulatedTimeSpan = accumulatedTimeSpan;
            DeviceIdentifiers = deviceIdentifiers;
            IsNonLicensable = isNonLicensable;
        }

        public DateTime CreationTimestamp { get; private set; }

        public TimeSpan AccumulatedTimeSpan { get; set; }

        public IReadOnlyCollection<string> DeviceIdentifiers { get; private set; }

        public bool IsNonLicensable { get; set; }
    }
}
