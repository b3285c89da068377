using System;
using Telvonex.Core.DependencyInjection;

namespace CA.Core.Diagnostics
{
    /// <summary>
    /// The resource monitor of a program started by the container: a sample every 30 seconds, the processor load
    /// averaged over a minute (as the ACM client's start does).
    /// </summary>
    [SingleInstance]
    public class ResourceMonitorService : IResourceMonitor
    {
        private static readonly TimeSpan SamplePeriod = TimeSpan.FromSeconds(30);
        private static readonly TimeSpan AveragePeriod = TimeSpan.FromMinutes(1);

        private ResourceMonitor monitor;

        public void Start(bool wmiMonitoringDisabled)
        {
            if (monitor != null)
            {
                return;
            }

            monitor = new ResourceMonitor(new MonitorSettings(SamplePeriod, AveragePeriod, wmiMonitoringDisabled));
            monitor.Start();
        }

        public void Stop()
        {
            monitor?.Dispose();
            monitor = null;
        }
    }
}
