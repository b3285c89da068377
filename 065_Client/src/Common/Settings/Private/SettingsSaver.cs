using System.IO;
using System.Xml.Linq;

namespace Client.Common.Settings.Private
{
    /// <summary>
    /// Collects the saved settings groups into the file's root, replacing their old elements and keeping
    /// the others, and writes the file when disposed.
    /// </summary>
    internal class SettingsSaver : ISettingsSaver
    {
        private readonly string filePath;

        private readonly XElement rootElement;

        public SettingsSaver(string filePath)
        {
            this.filePath = filePath;
            rootElement = new SettingsLoader(filePath).RootElement;
        }

        public void Save(ISettings settings)
        {
            rootElement.Element(settings.ElementName)?.Remove();
            rootElement.Add(settings.Save());
        }

        public void Dispose()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(filePath));
            rootElement.Save(filePath);
        }
    }
}
