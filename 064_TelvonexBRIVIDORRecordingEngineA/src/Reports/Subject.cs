namespace Telvonex.BRIVIDOR.RecordingEngineAMP.Reports
{
    using System.Collections.Generic;
    using System.Xml.Serialization;

    /// <summary>
    /// Subject class represents the subject being tested.
    /// </summary>
    public class Subject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Subject"/> class.
        /// </summary>
        public Subject()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Subject"/> class using a subject type and id.
        /// </summary>
        /// <param name="type">Subject type</param>
        /// <param name="id">Subject id</param>
        public Subject(string type, string id)
        {
            // All three lists start empty. Only the parameterless constructor used by
            // XmlSerializer leaves them null.
            this.Type = type;
            this.Id = id;
            this.InfoList = new List<Info>();
            this.ErrorList = new List<Error>();
            this.MeasurableList = new List<Measurable>();
        }

        /// <summary>
        /// Gets or sets the info list.
        /// </summary>
        [XmlElement(ElementName = "Info", Type = typeof(Info))]
        public List<Info> InfoList { get; set; }

        /// <summary>
        /// Gets or sets the error list.
        /// </summary>
        [XmlElement(ElementName = "Error", Type = typeof(Error))]
        public List<Error> ErrorList { get; set; }

        /// <summary>
        /// Gets or sets the measurable list.
        /// </summary>
        [XmlElement(ElementName = "Measurable", Type = typeof(Measurable))]
        public List<Measurable> MeasurableList { get; set; }

        /// <summary>
        /// Gets or sets the subject id.
        /// </summary>
        [XmlAttribute(AttributeName = "id")]
        public string Id { get; set; }

        /// <summary>
        /// Gets or sets the subject type.
        /// </summary>
        [XmlAttribute(AttributeName = "type")]
        public string Type { get; set; }
    }
}
