namespace Telvonex.BRIVIDOR.RecordingEngineAMP.Reports
{
    using System;
    using System.Linq;
    using System.Xml.Serialization;

    /// <summary>
    /// Sample class holding a measurement sample with time and value.
    /// </summary>
    public class Sample
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Sample"/> class.
        /// </summary>
        public Sample()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Sample"/> class using a value and current time.
        /// </summary>
        /// <param name="value">Sample value</param>
        public Sample(double value)
        {
            this.Value = value;
            // Stamped with local time. StartTime must be on the same clock for RelativeTime to
            // make sense.
            this.Time = DateTime.Now;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Sample"/> class using a time and value.
        /// </summary>
        /// <param name="time">Sample time</param>
        /// <param name="value">Sample value</param>
        public Sample(DateTime time, double value)
        {
            this.Time = time;
            this.Value = value;
        }

        /// <summary>
        /// Gets or sets the start time of a test session of a recording engine monitor.
        /// </summary>
        [XmlIgnore]
        public DateTime StartTime { get; set; }

        /// <summary>
        /// Gets or sets the time for the measurement.
        /// </summary>
        [XmlIgnore]
        public DateTime Time { get; set; }

        /// <summary>
        /// Gets or sets the relative time in seconds from start of a test session of a recording engine monitor.
        /// </summary>
        [XmlAttribute(AttributeName = "time")]
        public double RelativeTime
        {
            // Depends on StartTime. If StartTime was never set, it is DateTime.MinValue and the
            // result is a very large number of seconds.
            get { return (this.Time - StartTime).TotalSeconds; }
            // Converts seconds back to an absolute time, so StartTime must be assigned before this
            // setter runs.
            set { this.Time = StartTime + TimeSpan.FromSeconds(value); }
        }

        /// <summary>
        /// Gets or sets the measurement value.
        /// </summary>
        [XmlAttribute(AttributeName = "value")]
        public double Value { get; set; }
    }
}
