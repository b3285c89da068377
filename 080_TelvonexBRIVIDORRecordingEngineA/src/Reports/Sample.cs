/*
 * One timestamped value; XML stores its time as seconds since StartTime, which SampleItems.Add
 * sets.
 */
using System;
using System.Xml.Serialization;

namespace Telvonex.Brividor.RecordingEngineAmp.Reports
{
    public class Sample
    {
        public Sample()
        {
        }

        public Sample(double value)
        {
            this.Value = value;
            // Stamped with local time.
            this.Time = DateTime.Now;
        }

        public Sample(DateTime time, double value)
        {
            this.Time = time;
            this.Value = value;
        }

        [XmlIgnore]
        public DateTime StartTime { get; set; }

        [XmlIgnore]
        public DateTime Time { get; set; }

        [XmlAttribute(AttributeName = "time")]
        public double RelativeTime
        {
            get
            {
                // E.g. a StartTime of 10:00:00 and a Time of 10:00:02.5 give 2.5.
                return (Time - StartTime).TotalSeconds;
            }
            set
            {
                // StartTime must already be set, or the result is counted from DateTime.MinValue.
                Time = StartTime + TimeSpan.FromSeconds(value);
            }
        }

        [XmlAttribute(AttributeName = "value")]
        public double Value { get; set; }
    }
}
