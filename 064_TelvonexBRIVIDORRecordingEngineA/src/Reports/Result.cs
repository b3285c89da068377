namespace Telvonex.BRIVIDOR.RecordingEngineAMP.Reports
{
    using System.Xml.Serialization;

    /// <summary>
    /// Result class holding a result as a single value or a time-value range.
    /// </summary>
    public class Result
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Result"/> class.
        /// </summary>
        public Result()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Result"/> class.
        /// </summary>
        /// <param name="value">Result value</param>
        public Result(double value)
        {
            // From and Until are not set here and stay 0.
            this.Value = value;
        }

        /// <summary>
        /// Gets or sets from time in seconds from start of a test session.
        /// </summary>
        [XmlAttribute(AttributeName = "from")]
        public double From { get; set; }

        /// <summary>
        /// Gets or sets until time in seconds from start of a test session.
        /// </summary>
        [XmlAttribute(AttributeName = "until")]
        public double Until { get; set; }

        /// <summary>
        /// Gets or sets the value.
        /// </summary>
        [XmlAttribute(AttributeName = "value")]
        public double Value { get; set; }
    }
}
