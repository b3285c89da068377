namespace Telvonex.BRIVIDOR.RecordingEngineAMP.Reports
{
    using System.Xml.Serialization;

    /// <summary>
    /// Range represents a range of numeric values.
    /// </summary>
    public class Range
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Range"/> class.
        /// </summary>
        public Range()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Range"/> class.
        /// </summary>
        /// <param name="min">Min value in range</param>
        /// <param name="max">Max value in range</param>
        public Range(double min, double max)
        {
            // From and Until are not set here and stay 0.
            this.Min = min;
            this.Max = max;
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
        /// Gets or sets the minimum value in the range.
        /// </summary>
        [XmlAttribute(AttributeName = "min")]
        public double Min { get; set; }

        /// <summary>
        /// Gets or sets the maximum value in the range.
        /// </summary>
        [XmlAttribute(AttributeName = "max")]
        public double Max { get; set; }
    }
}
