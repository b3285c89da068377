using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Management;
using System.Threading;

using Telvonex.BRIVIDOR.RecordingEngineAMP.Reports;
using Telvonex.BRIVIDOR.RecordingEngineAMP.Util;
using Telvonex.Core.Logging;
using System.Threading.Tasks;

namespace Telvonex.BRIVIDOR.RecordingEngineAMP.SystemDiagnostics
{
    /// <summary>
    /// Samples total processor use and the used share of physical memory once a second; the report
    /// keeps the maximum of each.
    /// </summary>
    class SystemMonitor : ResourceMonitor
    {
        static readonly string ProcessorText = "Processor";
        static readonly string MemoryText = "Memory";

        ulong totalPhysicalMemorykB = 0;
        PerformanceCounter processorTimePerformanceCounter;
        PerformanceCounter availableMemoryKBPerformanceCounter;
        SampleList processorTimeSampleList;
        SampleList usedPhysicalMemorySampleList;
        AutoResetEvent measureEvent = new AutoResetEvent(false);
        bool isInitialized;

        internal SystemMonitor(DateTime startTime) :
            base(1000)
        {
            processorTimeSampleList = new SampleList(startTime);
            usedPhysicalMemorySampleList = new SampleList(startTime);

            // If the WMI query fails, total memory stays 0 and the memory percentage becomes
            // meaningless.
            QueryProperties();

            try
            {
                // Create performance counters
                processorTimePerformanceCounter = CreatePerformanceCounter(ProcessorText, "% Processor Time", "_Total");
                availableMemoryKBPerformanceCounter = CreatePerformanceCounter(MemoryText, "Available kbytes", "");

                // Set only when both counters were created; otherwise the monitor is never
                // started.
                isInitialized = true;
            }
            catch (Exception e)
            {
                Log.Warn(@"Failed to initiate system monitor. " + e.Message);
            }
        }

        public override string Id
        {
            get { return System.Environment.MachineName; }
        }

        public override bool IsInitialized
        {
            // False whenever counter setup failed, whatever the base class reports.
            get { return isInitialized ? base.IsInitialized : false; }
        }

        public override List<Measurable> Measurables
        {
            get
            {
                List<Measurable> measurableList = new List<Measurable>();

                // Measurables with no samples are left out rather than reported empty.
                if (processorTimeSampleList.Count > 0)
                {
                    measurableList.Add(new Measurable("processor_time", "%", processorTimeSampleList, Telvonex.BRIVIDOR.RecordingEngineAMP.Reports.ValueType.Max));
                }
                if (usedPhysicalMemorySampleList.Count > 0)
                {
                    measurableList.Add(new Measurable("used_physical_memory", "%", usedPhysicalMemorySampleList, Telvonex.BRIVIDOR.RecordingEngineAMP.Reports.ValueType.Max));
                }

                return measurableList;
            }
        }

        public override Task StopAsync()
        {
            return Task.Factory.StartNew(() =>
            {
                // Make sure we get one last measurement
                if (IsRunning)
                {
                    // Reset drops any earlier signal, so WaitOne returns only after a fresh
                    // Measure completes, or after two measurement intervals (1000 ms each)
                    // pass without one.
                    measureEvent.Reset();
                    measureEvent.WaitOne(2 * 1000);
                }

                // Stop measurements
                Stop();
            });
        }

        protected override void Measure()
        {
            // Processor time
            processorTimeSampleList.Add(new Sample(processorTimePerformanceCounter.NextValue()));

            // Physical memory
            float availableMemoryKB = availableMemoryKBPerformanceCounter.NextValue();
            // Used percent is (total - available) * 100 / total, e.g. (8,000,000 - 2,000,000) *
            // 100 / 8,000,000 = 75.
            float usedPhysicalMemoryKB = totalPhysicalMemorykB - availableMemoryKB;
            usedPhysicalMemorySampleList.Add(new Sample(usedPhysicalMemoryKB * 100 / totalPhysicalMemorykB));

            // Notify that we have made one measurement - used on shutdown to ensure one last measurement
            measureEvent.Set();
        }

        void QueryProperties()
        {
            // Query system properties
            try
            {
                // Win32_OperatingSystem normally returns a single row, so the properties are added
                // once.
                ObjectQuery wmiQuery = new ObjectQuery("SELECT * FROM Win32_OperatingSystem");
                ManagementObjectSearcher searcher = new ManagementObjectSearcher(wmiQuery);

                foreach (ManagementObject item in searcher.Get())
                {
                    // Physical memory used by the system in kilobytes
                    // (physical memory might be less than the amount of memory installed on the computer because the operating system and device drivers use some physical memory)
                    totalPhysicalMemorykB = (ulong)item["TotalVisibleMemorySize"];
                    Properties.Add("physical_memory", totalPhysicalMemorykB.ToString());

                    // Virtual memory in kilobytes
                    Properties.Add("virtual_memory", item["TotalVirtualMemorySize"].ToString());
                }
            }
            catch (Exception e)
            {
                Log.Warn("Failed to retrieve system properties. " + e.Message);
            }
        }
    }
}
