namespace Telvonex.BRIVIDOR.RecordingEngineAMP.Reports
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Telvonex.BRIVIDOR.RecordingEngineAMP.Reports.Private;

    /// <summary>
    /// SampleList are used to hold samples that are collected and processed before being stored in a report.
    /// </summary>
    internal class SampleList : List<Sample>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SampleList"/> class.
        /// </summary>
        internal SampleList(DateTime startTime)
        {
            // Every sample added through this list is given this start time.
            this.StartTime = startTime;
        }

        /// <summary>
        /// Add a sample to the list.
        /// The startime of the sample is set to the startime of the sample list.
        /// </summary>
        /// <param name="sample">Sample</param>
        internal new void Add(Sample sample)
        {
            // This Add hides List.Add, so calls made through a List<Sample> reference skip setting
            // the start time.
            sample.StartTime = this.StartTime;
            base.Add(sample);
        }

        /// <summary>
        /// Gets or sets the start time of a test session.
        /// </summary>
        internal DateTime StartTime { get; set; }

        /// <summary>
        /// The last raw reading passed to AddDiff.
        /// </summary>
        private Sample lastRawSample;

        /// <summary>
        /// Add a difference to the existing sample values.
        /// </summary>
        /// <param name="sample">Sample</param>
        internal void AddDiff(Sample sample)
        {
            // Nothing is added while the list is empty.
            if (this.Count > 0)
            {
                Sample previous = this.lastRawSample ?? this.Last();
                Sample diff = new Sample(sample.Time, sample.Value - previous.Value);
                diff.Time = sample.Time;
                diff.Value = sample.Value - previous.Value;
                this.lastRawSample = new Sample(sample.Time, sample.Value);
                this.Add(diff);
            }
        }

        /// <summary>
        /// Accumulate sample values within a given time.
        /// </summary>
        /// <param name="sample">Sample</param>
        internal void Accumulate(Sample sample)
        {
            // Samples that fall in the same absolute whole second are merged into the last sample
            // by summing. For example, 10:00:00.2 and 10:00:00.9 merge, but 10:00:01.0 starts a
            // new sample.
            if ((this.Count > 0) && (sample.Time.Ticks / TimeSpan.TicksPerSecond == this.Last().Time.Ticks / TimeSpan.TicksPerSecond))
            {
                this.Last().Value = this.Last().Value + sample.Value;
            }
            else
            {
                this.Add(sample);
            }
        }

        /// <summary>
        /// Sampling down to a rougher time resolution, i.e. one sample per second.
        /// </summary>
        internal SampleList Integrate(TimeSpan integrationDuration, ValueType summaryType)
        {
            SampleList integratedSampleList = new SampleList(this.StartTime);

            if (this.Count > 0)
            {
                // The first bin ends one duration after the first sample and is then aligned to
                // the start time's sub-second offset.
                DateTime integrationEnd = this.First().Time + integrationDuration;            
                integrationEnd = AlignToStartTime(integrationEnd);
                SampleBin currentBin = new SampleBin(integrationEnd);

                foreach (var sample in this)
                {
                    // This assumes samples arrive in ascending time order. A sample that does not
                    // fit closes the current bin.
                    if (!currentBin.AddSample(sample))
                    {
                        integratedSampleList.Add(currentBin.GetBinSample(summaryType));

                        integrationEnd += integrationDuration;

                        // If there is a gap longer than a bin, empty bins are skipped. The next
                        // bin is then placed relative to this sample rather than the previous bin
                        // end.
                        if (sample.Time > integrationEnd)
                        {
                            integrationEnd = sample.Time + integrationDuration;
                            integrationEnd = AlignToStartTime(integrationEnd);
                        }

                        currentBin = new SampleBin(integrationEnd);

                        currentBin.AddSample(sample);
                    }
                }

                // Make sure the last samples are added as a sample.
                if (currentBin.Count > 0)
                {
                    integratedSampleList.Add(currentBin.GetBinSample(summaryType));
                }
            }

            return integratedSampleList;
        }

        /// <summary>
        /// Round time to start time.
        /// </summary>
        /// <param name="time">Time to align</param>
        private DateTime AlignToStartTime(DateTime time)
        {
            // Moves time back so that its sub-second part matches StartTime. For example, with a
            // start at hh:mm:00.300, a time of 12:00:05.800 becomes 12:00:05.300.
            return time.AddTicks(-((time.Ticks - this.StartTime.Ticks) % TimeSpan.TicksPerSecond));
        }
    }
}
