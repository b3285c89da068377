/*
 * Collects the samples that fall before a fixed end time and reduces them to one sample stamped at
 * that end time. SampleItems.Integrate fills one bin at a time and starts a new bin whenever
 * AddSample returns false.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Telvonex.Core.Contracts;

namespace Telvonex.Brividor.RecordingEngineAmp.Reports.Private
{
    internal class SampleBin
    {
        private readonly DateTime endTime;
        private readonly List<Sample> samples = new List<Sample>();

        public SampleBin(DateTime endTime)
        {
            this.endTime = endTime;
        }

        public int Count
        {
            get { return this.samples.Count; }
        }

        public bool AddSample(Sample sample)
        {
            // The end time is exclusive, so a sample exactly at endTime belongs to the next bin.
            if (sample.Time >= this.endTime)
            {
                return false;
            }

            this.samples.Add(sample);
            return true;
        }

        public Sample GetBinSample(ValueType summaryType)
        {
            // An empty bin fails this check; Integrate calls this method only after at least one
            // sample was added.
            Asserter.Requires(this.samples.Count > 0, "Sampels must be greater than 0");

            switch (summaryType)
            {
                case ValueType.Max:
                    return new Sample(endTime, this.samples.Max(num => num.Value));
                case ValueType.Min:
                    return new Sample(endTime, this.samples.Min(num => num.Value));
                case ValueType.Average:
                    return new Sample(endTime, this.samples.Average(num => num.Value));
                // Sum and Last fall through to this exception.
                default:
                    throw Asserter.FailException(string.Format("summaryType '{0}' not supported", summaryType));
            }
        }
    }
}
