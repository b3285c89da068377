using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Management;
using System.Threading;
using Telvonex.Core.Logging;

namespace CA.Core.Diagnostics
{
    /// <summary>
    /// Logs the process's resource use once per sample period: processor load averaged over the average period,
    /// memory, handles and threads; unless WMI monitoring is disabled, also the machine's processor load (WMI).
    /// </summary>
    public sealed class ResourceMonitor : IDisposable
    {
        private readonly MonitorSettings settings;
        private readonly Queue<Sample> samples = new Queue<Sample>();
        private bool useWmi;
        private Timer timer;

        public ResourceMonitor(MonitorSettings settings)
        {
            this.settings = settings;
            useWmi = !settings.WmiMonitoringDisabled;
        }

        public void Start()
        {
            timer = timer ?? new Timer(_ => Check(), null, TimeSpan.Zero, settings.SamplePeriod);
        }

        public void Dispose()
        {
            timer?.Dispose();
            timer = null;
        }

        private void Check()
        {
            using (var process = Process.GetCurrentProcess())
            {
                var now = new Sample(DateTime.UtcNow, process.TotalProcessorTime);
                samples.Enqueue(now);
                while (samples.Count > 1 && now.Time - samples.Peek().Time > settings.AveragePeriod)
                {
                    samples.Dequeue();
                }

                var first = samples.Peek();
                var elapsed = (now.Time - first.Time).TotalMilliseconds;
                var processorLoad = elapsed > 0
                    ? (now.ProcessorTime - first.ProcessorTime).TotalMilliseconds * 100 / (elapsed * Environment.ProcessorCount)
                    : 0;

                Log.Info("Resources: processor {0:0.0}% (average over {1}), working set {2} MB, private {3} MB, {4} handles, {5} threads{6}",
                    processorLoad, settings.AveragePeriod, process.WorkingSet64 / (1024 * 1024), process.PrivateMemorySize64 / (1024 * 1024),
                    process.HandleCount, process.Threads.Count, MachineLoad());
            }
        }

        private string MachineLoad()
        {
            if (!useWmi)
            {
                return string.Empty;
            }

            try
            {
                using (var searcher = new ManagementObjectSearcher("SELECT LoadPercentage FROM Win32_Processor"))
                {
                    var loads = searcher.Get().Cast<ManagementObject>().Select(o => Convert.ToDouble(o["LoadPercentage"] ?? 0)).ToList();
                    return loads.Count > 0 ? string.Format(", machine processor {0:0}%", loads.Average()) : string.Empty;
                }
            }
            catch (Exception exception)
            {
                // Without WMI (or where it fails) the machine load is left out from then on.
                useWmi = false;
                Log.Warn("Resource monitor: WMI not available, machine load left out: {0}", exception.Message);
                return string.Empty;
            }
        }

        private struct Sample
        {
            public Sample(DateTime time, TimeSpan processorTime)
            {
                Time = time;
                ProcessorTime = processorTime;
            }

            public DateTime Time { get; }

            public TimeSpan ProcessorTime { get; }
        }
    }
}
