namespace Telvonex.BRIVIDOR.RecordingEngineAMP.Reports
{
    using System.Xml.Serialization;

    /// <summary>
    /// Error class holding error information.
    /// </summary>
    public class Error
    {
        /// <summary>
        /// Error class constructor.
        /// </summary>
        public Error()
        {
        }

        /// <summary>
        /// Error class constructor.
        /// </summary>
        /// <param name="description">Error description</param>
        public Error(string description)
        {
            // The single-argument form always stores code 1, the same number as ErrorCode.Fail.
            this.Code = 1;
            this.Description = description;
        }

        /// <summary>
        /// Error class constructor.
        /// </summary>
        /// <param name="code">Error code</param>
        /// <param name="description">Error description</param>
        public Error(ErrorCode code, string description)
        {
            // Stored as an int, so the XML carries the numeric code rather than the enum name.
            this.Code = (int)code;
            this.Description = description;
        }

        /// <summary>
        /// Gets or sets the error code.
        /// </summary>
        [XmlAttribute(AttributeName = "errorCode")]
        public int Code { get; set; }

        /// <summary>
        /// Gets or sets the description of the error.
        /// </summary>
        [XmlAttribute(AttributeName = "description")]
        public string Description { get; set; }
    }
}
