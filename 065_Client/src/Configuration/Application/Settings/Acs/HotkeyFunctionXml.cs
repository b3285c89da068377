/*
 * XML form of a hotkey's function, written as an Id element and a Workspace element.
 */
using System.Reflection;
using System.Xml.Serialization;

namespace Client.Configuration.Application.Settings.Acs
{
    [Obfuscation(Exclude = true)]
    [XmlRoot("HotkeyFunction")]
    public class HotkeyFunctionXml
    {
        [XmlElement("Id")]
        public int Id { get; set; }

        [XmlElement("Workspace")]
        public string Workspace { get; set; }
    }
}
