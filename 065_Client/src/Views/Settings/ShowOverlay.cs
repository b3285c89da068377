using System;
using System.Xml.Serialization;

namespace Client.Views.Settings
{
    /// <summary>
    /// Setting to show or hide the overlay in the LiveView
    /// </summary>
    [XmlRoot("ShowOverlay")]
    public class ShowOverlay
    {
        /// <summary>
        /// These element names are the stored file format. Changing them would drop the values from
        /// existing files.
        /// </summary>
        [XmlElement("SeverId")]
        public Guid ServerId { get; set; }

        [XmlElement("ViewFrameId")]
        public int Id { get; set; }

        [XmlElement("ShowOverlay")]
        public bool Enabled { get; set; }
    }
}
