namespace Telvonex.BRIVIDOR.RecordingEngineAMP.Reports
{
    using System.Xml.Serialization;

    /// <summary>
    /// Info class holding information (name-value-pair) about a subject.
    /// </summary>
    public class Info
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Info"/> class.
        /// </summary>
        public Info()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Info"/> class.
        /// </summary>
        /// <param name="name">Info name</param>
        /// <param name="value">Info value</param>
        public Info(string name, string value)
        {
            // Both values are written as XML attributes. A null value omits that attribute.
            this.Name = name;
            this.Value = value;
        }

        /// <summary>
        /// Gets or sets the info name.
        /// </summary>
        [XmlAttribute(AttributeName = "name")]
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the info value.
        /// </summary>
        [XmlAttribute(AttributeName = "value")]
        public string Value { get; set; }
    }
}
