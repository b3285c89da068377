/*
 * One reported item, identified by type and id, with its info entries, errors and measurables as
 * repeated XML elements.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Telvonex.Brividor.RecordingEngineAmp.Reports
{
    public class Subject
    {
        /// <summary>
        /// Used by XmlSerializer; it leaves all three lists null.
        /// </summary>
        public Subject()
        {
        }

        /// <summary>
        /// All three lists start empty, so callers can add items to them directly.
        /// </summary>
        public Subject(string type, string id)
        {
            this.Type = type;
            this.Id = id;
            this.InfoList = new List<Info>();
            this.ErrorList = new List<Error>();
            this.MeasurableList = new List<Measurable>();
        }

        [XmlElement(ElementName = "Info", Type = typeof(Info))]
        public List<Info> InfoList { get; }

        [XmlElement(ElementName = "Error", Type = typeof(Error))]
        public List<Error> ErrorList { get; }

        [XmlElement(ElementName = "Measurable", Type = typeof(Measurable))]
        public List<Measurable> MeasurableList { get; }

        [XmlAttribute(AttributeName = "id")]
        public string Id { get; set; }

        [XmlAttribute(AttributeName = "type")]
        public string Type { get; set; }
    }
}
