namespace Telvonex.BRIVIDOR.RecordingEngineAMP.Reports.Private
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Linq;


    /// <summary>
    /// SampleBin holds samples within a common bin time.
    /// </summary>
    internal class SampleBin
    {
        /// <summary>
        /// Holds the common end time of samples within the bin.
        /// </summary> 
        private DateTime endTime;

        /// <summary>
        /// Holds the samples with common endtime.
        /// </summary>
        private List<Sample> samples = new List<Sample>();

        /// <summary>
        /// Initializes a new instance of the <see cref="SampleBin"/> class.
        /// </summary>
        public SampleBin(DateTime endTime)
        {
            this.endTime = endTime;
        }

        /// <summary>
        /// Gets the number of samples in the bin.
        /// </summary>
        public int Count
        {
            get
            {
                return samples.Count;
            }
        }
        
        /// <summary>
        /// Add a sample to the bin if its time is within common endtime.
        /// </summary>
        public bool AddSample(Sample sample)
        {
            // The end time is exclusive, so a sample exactly at endTime goes to the next bin.
            if (sample.Time < endTime)
            {
                samples.Add(sample);
                return true;
            }

            return false;        
        }

        /// <summary>
        /// Retrieve the sample aggregated within the bin.
        /// </summary>
        public Sample GetBinSample(Reports.ValueType summaryType)
        {
            // Callers request a bin sample only after at least one sample has been added.
            Debug.Assert(samples.Count > 0);
            
            switch (summaryType)
            {
                case Reports.ValueType.Max:
                    // The summary sample is stamped with the bin end time, not with any sample's
                    // own time.
                    return new Sample(endTime, samples.Max(num => num.Value));
                case Reports.ValueType.Min:
                    return new Sample(endTime, samples.Min(num => num.Value));
                // Average, Sum and Last all fall here, so a bin's value is the mean of its samples
                // for those types.
                default:
                    return new Sample(endTime, samples.Average(num => num.Value));
            }

        }

    }
}
