/*
 * Maps one XML Setting element: XmlSerializer fills the four properties from the From, To,
 * Strategy and UseBackgroundThread attributes. The class only holds the values and checks none of
 * them, including whether From is at most To.
 */
using System.Diagnostics.CodeAnalysis;
using System.Reflection;
using System.Xml.Serialization;
using LantaRia;

namespace Client.Configuration.Application.Settings.Acs
{
    [XmlRoot("Setting")]
    [Obfuscation(Exclude = true)]
    public class RenderSettingElement
    {
        [XmlAttribute(AttributeName = "From")]
        public int MinCameras { get; set; }

        [XmlAttribute(AttributeName = "To")]
        public int MaxCameras { get; set; }

        /// <summary>
        /// XmlSerializer writes and reads enum attributes by member name, so renaming a
        /// RenderHardwareStrategy member changes the text stored in the file.
        /// </summary>
        [XmlAttribute(AttributeName = "Strategy")]
        public RenderHardwareStrategy Strategy { get; set; }

        [XmlAttribute(AttributeName = "UseBackgroundThread")]
        public bool UseBackgroundThread { get; set; }
    }
}
