/*
 * XML-serializable record of a quality level forced for one view frame on one server.
 */
using System;
using System.Xml.Serialization;
using WindowsClientApi.Streaming.MediaStreaming;

namespace Client.LiveView.Settings
{
    [XmlRoot("ForcedQuality")]
    public class ForcedQuality
    {
        /// <summary>
        /// Serialized under the element name SeverId, so stored XML uses that name.
        /// </summary>
        [XmlElement("SeverId")]
        public Guid ServerId { get; set; }

        /// <summary>
        /// Serialized as ViewFrameId.
        /// </summary>
        [XmlElement("ViewFrameId")]
        public int Id { get; set; }

        [XmlElement("Quality")]
        public QualityLevel QualityLevel { get; set; }
    }
}
