/*
 * One measured quantity for the XML report, built as a single result, a min/max range or a sample
 * series. The sample constructor copies the samples, reduces them to Value by the chosen ValueType
 * and rounds to one decimal. When SampleInterval is positive, it also regroups them into bins
 * through SampleItems.Integrate. It finally flattens the samples into the List string and empties
 * SampleList.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Linq;

namespace Telvonex.Brividor.RecordingEngineAmp.Reports
{
    public class Measurable
    {
        public Measurable()
        {
        }

        public Measurable(string id, string unit, double result)
        {
            this.Type = ObservationType.Result;
            this.Id = id;
            this.Unit = unit;
            this.Value = result;
        }

        /// <summary>
        /// Only Min and Max are set; From and Until stay zero.
        /// </summary>
        public Measurable(string id, string unit, double min, double max)
        {
            this.Type = ObservationType.Range;
            this.Id = id;
            this.Unit = unit;
            this.RangeList = new List<Range>
            {
                new Range(min, max)
            };
        }

        /// <summary>
        /// With a positive SampleInterval, only Max, Min and Average work, because Integrate passes
        /// summaryType to SampleBin, which rejects the others.
        /// </summary>
        internal Measurable(string id, string unit, SampleItems samples, ValueType summaryType)
        {
            this.Type = ObservationType.Sample;
            this.Id = id;
            this.Unit = unit;
            // This is a snapshot taken under the SampleItems lock, so later additions do not
            // affect it.
            this.SampleList = samples.ToList();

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

                this.Value = RoundValue(this.Value);

                // SampleInterval is static and shared by every Measurable; zero or less keeps the
                // raw samples.
                if (SampleInterval > 0)
                {
                    this.SampleList = samples.Integrate(TimeSpan.FromSeconds(SampleInterval), summaryType).ToList();
                }

                foreach (Sample sample in this.SampleList)
                {
                    // Without integration these are the same Sample objects held by the
                    // SampleItems, so rounding changes them there too.
                    sample.Value = RoundValue(sample.Value);
                }
            }

            // An empty series still passes through here and gives an empty List string.
            ConvertToList();
        }

        public static double SampleInterval { get; set; }

        [XmlElement(ElementName = "Sample", Type = typeof(Sample))]
        public List<Sample> SampleList { get; }

        [XmlElement(ElementName = "Range", Type = typeof(Range))]
        public List<Range> RangeList { get; }

        [XmlElement(ElementName = "Result", Type = typeof(Result))]
        public List<Result> ResultList { get; }

        /// <summary>
        /// Has no XML attribute, so XmlSerializer writes it as a child element.
        /// </summary>
        public string List { get; set; }

        [XmlAttribute(AttributeName = "id")]
        public string Id { get; set; }

        [XmlAttribute(AttributeName = "type")]
        public ObservationType Type { get; set; }

        [XmlAttribute(AttributeName = "value")]
        public double Value { get; set; }

        [XmlAttribute(AttributeName = "unit")]
        public string Unit { get; set; }

        private void ConvertToList()
        {
            IList<string> stringList = new List<string>();

            foreach (Sample sample in this.SampleList)
            {
                // Invariant culture keeps '.' as the decimal point; e.g. relative time 2.5 and
                // value 33.3 become "2.5:33.3".
                stringList.Add(string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0}:{1}", sample.RelativeTime, sample.Value));
            }

            this.List = string.Join(",", stringList);
            // Clearing the list means the series appears only in the List string, not as Sample
            // elements.
            this.SampleList.Clear();
        }

        private static double RoundValue(double value)
        {
            // Midpoints round away from zero; e.g. 12.25 becomes 12.3 and -12.25 becomes -12.3.
            return Math.Round(value, 1, MidpointRounding.AwayFromZero);
        }
    }
}
