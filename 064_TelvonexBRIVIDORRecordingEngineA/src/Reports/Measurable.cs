namespace Telvonex.BRIVIDOR.RecordingEngineAMP.Reports
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Xml.Serialization;

    /// <summary>
    /// Measurable class holding a measurement of the monitored subject.
    /// </summary>
    public class Measurable
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Measurable"/> class.
        /// </summary>
        public Measurable()
        {
        }

        /// <summary>
        /// Gets or sets the sample interval in seconds.
        /// </summary>
        public static double SampleInterval { get; set; }


        /// <summary>
        /// Initializes a new instance of the <see cref="Measurable"/> class using a single measurement result.
        /// </summary>
        /// <param name="id">Measurement identification</param>
        /// <param name="unit">Measurement unit</param>
        /// <param name="result">Measurement result</param>
        public Measurable(string id, string unit, double result)
        {
            // Result-type measurements carry their number only in Value. RangeList and ResultList
            // stay null.
            this.Type = ObservationType.Result;
            this.Id = id;
            this.Unit = unit;
            this.Value = result;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Measurable"/> class using a range of values.
        /// </summary>
        /// <param name="id">Measurement identification</param>
        /// <param name="unit">Measurement unit</param>
        /// <param name="min">Measurement min value</param>
        /// <param name="max">Measurement max value</param>
        public Measurable(string id, string unit, double min, double max)
        {
            // A range measurement starts with exactly one Range, and its from/until times remain
            // 0.
            this.Type = ObservationType.Range;
            this.Id = id;
            this.Unit = unit;
            this.RangeList = new List<Range>();
            this.RangeList.Add(new Range(min, max));
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Measurable"/> class using sample values.
        /// </summary>
        /// <param name="id">Measurement identification</param>
        /// <param name="unit">Measurement unit</param>
        /// <param name="sampleList">Sample list</param>
        /// <param name="summaryType">Summary type</param>
        internal Measurable(string id, string unit, SampleList sampleList, ValueType summaryType)
        {
            // SampleInterval is static, so it applies to every Measurable built after it is set.
            this.Type = ObservationType.Sample;
            this.Id = id;
            this.Unit = unit;
            this.SampleList = sampleList;
            // With no samples, Value stays 0 and no summary is computed. This guard also protects
            // Last(), which would throw on an empty list.
            if (this.SampleList.Count > 0)
            {
                switch (summaryType)
                {
                    case ValueType.Average:
                        this.Value = RoundValue(this.SampleList.Average(num => num.Value));
                        break;
                    case ValueType.Sum:
                        this.Value = RoundValue(this.SampleList.Sum(num => num.Value));
                        break;
                    case ValueType.Last:
                        this.Value = RoundValue(this.SampleList.Last().Value);
                        break;
                    case ValueType.Max:
                        this.Value = RoundValue(this.SampleList.Max(num => num.Value));
                        break;
                    case ValueType.Min:
                        this.Value = RoundValue(this.SampleList.Min(num => num.Value));
                        break;
                }

                // Rounds to one decimal, away from zero: 2.25 becomes 2.3 and -2.25 becomes -2.3.
                this.Value = RoundValue(this.Value);
          
                // An interval of 0 or less keeps the original samples without binning.
                if ( SampleInterval > 0)
                {
                    // This replaces the caller's list with a new binned list. The summary Value
                    // above was still computed from the raw samples.
                    this.SampleList = sampleList.Integrate(TimeSpan.FromSeconds(SampleInterval), summaryType);
                }

                // Rounding happens after binning, so each bin summary is rounded once.
                foreach(Sample s in this.SampleList)
                {
                    s.Value = RoundValue(s.Value);
                }
            }

            // Runs even when the list is empty, which leaves List as an empty string.
            ConvertToList();
        }

        /// <summary>
        /// Gets or sets the sample values when measurement is of type sample.
        /// </summary>
        [XmlElement(ElementName = "Sample", Type = typeof(Sample))]
        public List<Sample> SampleList { get; set; }

        /// <summary>
        /// Gets or sets the range values when measurement is of type range.
        /// </summary>
        [XmlElement(ElementName = "Range", Type = typeof(Range))]
        public List<Range> RangeList { get; set; }

        /// <summary>
        /// Gets or sets the result values when measurement is of type result.
        /// </summary>
        [XmlElement(ElementName = "Result", Type = typeof(Result))]
        public List<Result> ResultList { get; set; }

        /// <summary>
        /// Gets or sets the list of sample times and sample values.
        /// </summary>
        public string List { get; set; }
        
        /// <summary>
        /// Gets or sets the measurement identification.
        /// </summary>
        [XmlAttribute(AttributeName = "id")]
        public string Id { get; set; }

        /// <summary>
        /// Gets or sets the measurement type.
        /// </summary>
        [XmlAttribute(AttributeName = "type")]
        public ObservationType Type { get; set; }

        /// <summary>
        /// Gets or sets the measurement value.
        /// </summary>
        [XmlAttribute(AttributeName = "value")]
        public double Value { get; set; }

        /// <summary>
        /// Gets or sets the measurement unit.
        /// </summary>
        [XmlAttribute(AttributeName = "unit")]
        public string Unit { get; set; }

        /// <summary>
        /// Converts the sample values to a comma separated list of values.
        /// </summary>
        private void ConvertToList()
        {
            // Each sample becomes "relativeTime:value" with invariant formatting. For example, two
            // samples give "1:2.3,2:4".
            IList<string> strList = new List<string>();
            foreach (Sample sample in this.SampleList)
            {
                strList.Add(string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0}:{1}", sample.RelativeTime, sample.Value));
            }

            List = string.Join(",", strList);
            // Once cleared, the XML carries the samples only through List and writes no Sample
            // elements.
            this.SampleList.Clear();
        }

        /// <summary>
        /// Round the value
        /// </summary>
        private double RoundValue(double value)
        {
            return Math.Round(value, 1, MidpointRounding.AwayFromZero);
        }
    }
}
