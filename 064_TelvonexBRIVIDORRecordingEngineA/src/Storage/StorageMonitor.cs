/*
 * Samples the write rate and write queue length of the logical disk that holds a storage path,
 * using Windows performance counters. The disk is found by matching the start of the path against
 * the logical-disk instance names that WMI returns. The base ResourceMonitor is created with an
 * interval of 1000 and calls Measure, which appends one sample to each list and signals
 * measureEvent. StopAsync waits for that signal before stopping, so a final measurement can be
 * taken first. If no disk matches or the counters cannot be created, the monitor reports itself as
 * not initialized.
 */
using Telvonex.BRIVIDOR.RecordingEngineAMP.Reports;
using Telvonex.BRIVIDOR.RecordingEngineAMP.Util;
using Telvonex.Core.Logging;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Management;
using System.Security.Principal;
using System.Threading;
using System.Threading.Tasks;

namespace Telvonex.BRIVIDOR.RecordingEngineAMP.Storage
{
    class StorageMonitor : ResourceMonitor
    {
        static readonly string LogicalDiskText = "LogicalDisk";

        string id;
        string diskName;

        PerformanceCounter writeBytesPerSecondPerformanceCounter;
        PerformanceCounter writeQueueLengthPerformanceCounter;

        SampleList writeRateKiloBitSampleList;
        SampleList writeQueueLengthSampleList;

        bool isInitialized = false;

        /// <summary>
        /// Set by Measure and waited on by StopAsync; auto-reset, so one signal releases one wait.
        /// </summary>
        AutoResetEvent measureEvent = new AutoResetEvent(false);

        /// <summary>
        /// The value 1000 passed to the base class is the measurement interval that StopAsync
        /// counts on when it waits for two intervals.
        /// </summary>
        internal StorageMonitor(string id, string path, DateTime startTime)
            : base(1000)
        {
            this.id = id;

            writeRateKiloBitSampleList = new SampleList(startTime);
            writeQueueLengthSampleList = new SampleList(startTime);

            // The first disk name that prefixes the path is chosen; for example the path "D:\rec"
            // matches "D:". A null path or a path with no matching disk leaves diskName empty, so
            // no counters are created.
            diskName = path == null ? null : DiskNames.Where(name => path.StartsWith(name)).FirstOrDefault();
            if (string.IsNullOrEmpty(diskName) == false)
            {
                try
                {
                    writeBytesPerSecondPerformanceCounter = CreatePerformanceCounter(LogicalDiskText, "Disk Write Bytes/sec", diskName);
                    writeQueueLengthPerformanceCounter = CreatePerformanceCounter(LogicalDiskText, "Avg. Disk Write Queue Length", diskName);

                    // Set only after both counters are created; if the second one throws, the
                    // monitor stays uninitialized.
                    isInitialized = true;
                }
                catch (Exception e)
                {
                    Log.Warn("Failed to initiate logical disk monitor. " + e.Message);
                }
            }
        }

        public override string Id
        {
            get
            {
                return id;
            }
        }

        public override bool IsInitialized
        {
            get
            {
                if (isInitialized)
                {
                    return base.IsInitialized;
                }

                return false;
            }
        }

        /// <summary>
        /// Each list is reported as an average, and only when it has at least one sample.
        /// </summary>
        public override List<Measurable> Measurables 
        {
            get
            {
                var measurables = new List<Measurable>();

                if (writeRateKiloBitSampleList.Count > 0)
                {
                    measurables.Add(new Measurable("write_rate", "kbps", writeRateKiloBitSampleList, Reports.ValueType.Average));
                }
                if (writeQueueLengthSampleList.Count > 0)
                {
                    measurables.Add(new Measurable("write_queue_length", "", writeQueueLengthSampleList, Reports.ValueType.Average));
                }

                return measurables;
            }
        }

        public override Task StopAsync()
        {
            return Task.Factory.StartNew(() =>
            {
                if (IsRunning)
                {
                    // Reset clears a signal left from an earlier measurement so the wait needs a
                    // new one, or two measurement intervals (1000 ms each) without one.
                    measureEvent.Reset();
                    measureEvent.WaitOne(2 * 1000);
                }

                // Stop runs whether or not the signal arrived within the wait.
                Stop();
            });
        }

        protected override void Measure()
        {
            // Bytes per second times 0.008 gives kilobits per second; for example 125000 B/s
            // becomes 1000 kbps.
            writeRateKiloBitSampleList.Add(new Sample(0.008 * writeBytesPerSecondPerformanceCounter.NextValue()));
            writeQueueLengthSampleList.Add(new Sample(writeQueueLengthPerformanceCounter.NextValue()));

            measureEvent.Set();
        }

        internal static IList<string> DiskNames
        {
            get
            {
                IList<string> diskNames = new List<string>();
                ObjectQuery query = new ObjectQuery("SELECT Name FROM Win32_PerfFormattedData_PerfDisk_LogicalDisk"); 
                using (ManagementObjectSearcher searcher = new ManagementObjectSearcher(query))
                {
                    var collection = searcher.Get();
                    foreach (ManagementObject instance in collection)
                    {
                        diskNames.Add((string)instance["Name"]);
                    }
                }

                // The aggregate "_Total" instance is removed, so a path is only ever matched to a
                // real logical disk.
                return diskNames.Where(diskName => diskName != "_Total").ToList();
            }
        }
    }
}
