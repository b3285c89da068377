/*
 * Shape of the special settings file: one integer NetworkDelay element, which stays 0 when it is
 * missing.
 */
using System.Xml.Serialization;


namespace Client.Configuration.Application.Settings.Acs
{
    [XmlRoot("SpecialSettings")]
    public class SpecialSettingsXml
    {
        [XmlElement("NetworkDelay")]
        public int NetworkDelay { get; set; }
    }
}
