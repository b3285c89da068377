using System;

namespace CA.Core.Diagnostics
{
    /// <summary>
    /// How <see cref="ResourceMonitor"/> samples: how often, over how long it averages, and whether it may ask WMI
    /// for the machine-wide processor load.
    /// </summary>
    public sealed class MonitorSettings
    {
        public MonitorSettings(TimeSpan samplePeriod, TimeSpan averagePeriod, bool wmiMonitoringDisabled)
        {
            SamplePeriod = samplePeriod;
            AveragePeriod = averagePeriod;
            WmiMonitoringDisabled = wmiMonitoringDisabled;
        }

        public TimeSpan SamplePeriod { get; }

        public TimeSpan AveragePeriod { get; }

        public bool WmiMonitoringDisabled { get; }
    }
}
