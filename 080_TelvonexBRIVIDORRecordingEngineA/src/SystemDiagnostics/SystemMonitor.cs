/*
 * Samples machine-wide processor load and used physical memory once a second on the
 * ResourceMonitor thread. The constructor reads total and virtual memory through WMI into the
 * report properties and creates two performance counters; if counter creation fails the monitor
 * reports itself uninitialized and the engine does not start it. Each Measure adds one sample per
 * series and signals measureEvent, which StopAsync waits on so that a measurement finishes before
 * the thread is interrupted. Measurables reports the maximum of each series and omits a series
 * with no samples.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Management;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Brividor.RecordingEngineAmp.Reports;
using Telvonex.Brividor.RecordingEngineAmp.Util;
using Telvonex.Core.Logging;

namespace Telvonex.Brividor.RecordingEngineAmp.SystemDiagnostics
{
    class SystemMonitor : ResourceMonitor
    {
        const string ProcessorText = "Processor";
        const string MemoryText = "Memory";
        PerformanceCounter processorTimePerformanceCounter;
        PerformanceCounter availableMemoryKBPerformanceCounter;
        ulong totalPhysicalMemorykB;
        SampleItems processorTimeSamples;
        SampleItems usedPhysicalMemorySamples;
        bool isInitialized;

        AutoResetEvent measureEvent = new AutoResetEvent(false);

        internal SystemMonitor(DateTime startTime)
            : base(1000)
        {
            this.processorTimeSamples = new SampleItems(startTime);
            this.usedPhysicalMemorySamples = new SampleItems(startTime);

            // Runs before the counters are created; a failure is only logged and leaves
            // totalPhysicalMemorykB at 0.
            QueryProperties();

            try
            {
                this.processorTimePerformanceCounter =
                    CreatePerformanceCounter(SystemMonitor.ProcessorText, "% Processor Time", "_Total");

                // The Memory category is queried with an empty instance name.
                this.availableMemoryKBPerformanceCounter =
                    CreatePerformanceCounter(SystemMonitor.MemoryText, "Available kbytes", "");

                this.isInitialized = true;
            }
            catch (Exception e)
            {
                Log.Warn("Failed to initiate system monitor. " + e.Message);
            }
        }

        public override bool IsInitialized
        {
            get
            {
                // Requires this monitor's own counter setup as well as the base check, which is
                // always true.
                return this.isInitialized && base.IsInitialized;
            }
        }

        public override string Id
        {
            get
            {
                // The machine name serves as the subject id in the report.
                return Environment.MachineName;
            }
        }

        public override List<Reports.Measurable> Measurables
        {
            get
            {
                var measurables = new List<Measurable>();
                if(processorTimeSamples.Count > 0)
                {
                    measurables.Add(new Measurable("processor_time", "%",
                        processorTimeSamples, Reports.ValueType.Max));
                }
                if (usedPhysicalMemorySamples.Count > 0)
                {
                    measurables.Add(new Measurable("used_physical_memory", "%",
                        usedPhysicalMemorySamples, Reports.ValueType.Max));
                }
                return measurables;
            }
        }

        protected override void Measure()
        {
            try
            {
            // If the processor read throws, no memory sample is taken in that round, but finally
            // still signals.
            this.processorTimeSamples.Add(
                new Sample(this.processorTimePerformanceCounter.NextValue()));

            float availableMemoryKB = this.availableMemoryKBPerformanceCounter.NextValue();

            // Used memory as a percentage of total, e.g. 16,000,000 kB total and 4,000,000 kB
            // available gives 12,000,000 kB, or 75%.
            var usedMemoryKB = this.totalPhysicalMemorykB - availableMemoryKB;
            var usedMemoryPercent = usedMemoryKB * 100f / this.totalPhysicalMemorykB;

            this.usedPhysicalMemorySamples.Add(new Sample(usedMemoryPercent));
            }
            finally
            {
                // Signalled whether or not the reads succeeded, so a waiting StopAsync is released
                // every period.
                this.measureEvent.Set();
            }
        }

        public override Task StopAsync()
        {
            return Task.Factory.StartNew(() =>
            {
                // Skipping the wait when the thread is not alive avoids blocking on a signal no
                // Measure would send.
                if (IsRunning)
                {
                    // Reset discards an earlier signal, so WaitOne blocks until the next Measure
                    // ends, successfully or not, about one period.
                    measureEvent.Reset();
                    measureEvent.WaitOne();
                }
                // After the signal the thread is usually in its Sleep, where the interrupt ends
                // the loop.
                Stop();
            });
        }

        void QueryProperties()
        {
            try
            {
                var os = new ObjectQuery("SELECT * FROM Win32_OperatingSystem");
                var searcher = new ManagementObjectSearcher(os);
                foreach (ManagementObject managementObject in searcher.Get())
                {
                    // The value is in kilobytes; an unexpected type or a missing property throws
                    // and is caught below, leaving the properties partly filled.
                    this.totalPhysicalMemorykB = (ulong)managementObject["TotalVisibleMemorySize"];
                    this.Properties.Add("physical_memory", this.totalPhysicalMemorykB.ToString(CultureInfo.InvariantCulture));
                    this.Properties.Add("virtual_memory", managementObject["TotalVirtualMemorySize"].ToString());
                }
            }
            catch(Exception e)
            {
                Log.Warn("Failed to retrieve system properties. " + e.Message);
            }
        }
    }
}
