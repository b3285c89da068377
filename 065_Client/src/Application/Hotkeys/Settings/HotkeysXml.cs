/*
 * XML shape of one stored hotkey, used as an item of HotkeyClientSettings.HotkeyList. The function
 * and parameter are held as XML types, while the key pattern is stored as its data object.
 */
using System.Reflection;
using System.Xml.Serialization;
using Client.Configuration.Application.Settings.Acs;

namespace Client.Application.Hotkeys.Settings
{
    [XmlRoot("Hotkey")]
    [Obfuscation(Exclude = true)]
    public class HotkeysXml
    {
        [XmlElement("DeviceType")]
        public HotkeyDeviceType DeviceType { get; set; }

        [XmlElement("DisplayName")]
        public string DisplayName { get; set; }

        [XmlElement("HotkeyFunction")]
        public HotkeyFunctionXml HotkeyFunction { get; set; }

        [XmlElement("KeyPattern")]
        public KeyPatternDO KeyPattern { get; set; }

        [XmlElement("FunctionParameter")]
        public FunctionParameterXml FunctionParameter { get; set; }
    }
}
