/*
 * Thread-safe list of samples that share one start time, written by worker threads and read for
 * reports. Add stamps each sample with StartTime. AddDiff stores the changes between consecutive
 * readings, and Accumulate sums samples that fall in the same second. Integrate groups samples
 * into fixed-length bins whose ends are aligned to StartTime, then reduces each bin through
 * SampleBin. Every member locks lockObj; the lock is reentrant, so AddDiff and Accumulate can call
 * Add while holding it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Telvonex.Core.Contracts;
using Telvonex.Brividor.RecordingEngineAmp.Reports.Private;

namespace Telvonex.Brividor.RecordingEngineAmp.Reports
{
    internal class SampleItems
    {
        private readonly object lockObj = new object();
        private readonly List<Sample> internalList = new List<Sample>();
        private Sample previousSample;

        internal SampleItems(DateTime startTime)
        {
            StartTime = startTime;
        }

        internal DateTime StartTime { get; }

        internal int Count { get { lock (lockObj) return internalList.Count; } }

        internal void Add(Sample sample)
        {
            Parameter.RequiresNotNull(sample);
            // Stamping before storing makes RelativeTime count from this collection's start.
            sample.StartTime = StartTime;

            lock (lockObj)
            {
                internalList.Add(sample);
            }
        }

        /// <summary>
        /// Stores the change from the previous sample's value. The first call only records nothing,
        /// because there is no earlier value to subtract from.
        /// </summary>
        internal void AddDiff(Sample sample)
        {
            lock (lockObj)
            {
                if (previousSample != null)
                {
                    // The delta carries the newer sample's time; e.g. readings of 100 then 130
                    // store 30.
                    var diff = new Sample(sample.Time, sample.Value - previousSample.Value) { Time = sample.Time, Value = sample.Value - previousSample.Value };
                    Add(diff);
                }

                previousSample = sample;
            }
        }

        internal void Accumulate(Sample sample)
        {
            lock (lockObj)
            {
                if (internalList.Count > 0)
                {
                    // Only the seconds field (0–59) is compared; e.g. 10:00:05.2 and 10:00:05.9
                    // merge into one sample.
                    if (sample.Time.Second == internalList.Last().Time.Second)
                    {
                        // The stored sample is changed in place rather than replaced.
                        internalList.Last().Value += sample.Value;
                        return;
                    }
                }

                Add(sample);
            }
        }

        internal SampleItems Integrate(TimeSpan integrationDuration, ValueType summaryType)
        {
            lock (lockObj)
            {
                var integratedList = new SampleItems(StartTime);

                if (internalList.Count > 0)
                {
                    // The first bin ends one duration after the first sample, aligned down; e.g.
                    // StartTime 0.3 s, first sample 1.0 s and 2 s bins give an end of 2.3 s.
                    DateTime endTime = internalList.First().Time + integrationDuration;
                    endTime = AlignToStartTime(endTime);
                    var bin = new SampleBin(endTime);

                    foreach (Sample sample in internalList)
                    {
                        if (!bin.AddSample(sample))
                        {
                            integratedList.Add(bin.GetBinSample(summaryType));
                            endTime += integrationDuration;

                            // When a gap skips whole bins, the end is recomputed from this sample,
                            // so empty bins produce no output.
                            if (sample.Time >= endTime)
                            {
                                endTime = sample.Time + integrationDuration;
                                endTime = AlignToStartTime(endTime);
                            }

                            bin = new SampleBin(endTime);
                            bin.AddSample(sample);
                        }
                    }

                    if (bin.Count > 0)
                    {
                        integratedList.Add(bin.GetBinSample(summaryType));
                    }
                }

                return integratedList;
            }
        }

        internal List<Sample> ToList()
        {
            lock (lockObj)
            {
                return new List<Sample>(internalList);
            }
        }

        private DateTime AlignToStartTime(DateTime time)
        {
            // Moves the time down to the same sub-second offset as StartTime; e.g. StartTime
            // 10:00:00.3 and 10:00:05.8 give 10:00:05.3.
            return time.AddTicks(-((time.Ticks - StartTime.Ticks) % TimeSpan.TicksPerSecond));
        }
    }
}
