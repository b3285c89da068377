using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace Client.Common.Settings.Private
{
    /// <summary>
    /// Reads one settings file; each settings group is the root's child named by its element name.
    /// A missing or empty file reads as no stored values.
    /// </summary>
    internal class SettingsLoader : ISettingsLoader
    {
        public SettingsLoader(string filePath)
        {
            RootElement = File.Exists(filePath) && new FileInfo(filePath).Length > 0 ? XElement.Load(filePath) : new XElement("Settings");
        }

        public XElement RootElement { get; }

        public XElement ReadElement(ISettings setting)
        {
            return RootElement.Elements(setting.ElementName).FirstOrDefault();
        }
    }
}
