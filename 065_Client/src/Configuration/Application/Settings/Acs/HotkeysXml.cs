/*
 * XML form of one hotkey under a Hotkey root: its device type, display name, key pattern, the
 * function it runs and that function's parameter, each written as a child element.
 */
using System.Reflection;
using System.Xml.Serialization;
using Client.Application.Hotkeys;

namespace Client.Configuration.Application.Settings.Acs
{
    [Obfuscation(Exclude = true)]
    [XmlRoot("Hotkey")]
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
