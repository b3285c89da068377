namespace Client.Management.DeviceConfiguration.Private.FileFormat
{
    using System.Xml;
    using System.Xml.Linq;

    /// <summary>
    /// Configuration files on disk. A file that holds no XML is no configuration file.
    /// </summary>
    internal class ConfigurationFileManager : IConfigurationFileManager
    {
        public void SaveConfiguration(XDocument document, string fileName)
        {
            document.Save(fileName);
        }

        public XElement LoadConfiguration(string filePath)
        {
            try
            {
                return XElement.Load(filePath);
            }
            catch (XmlException exception)
            {
                throw new ConfigurationFileParseException("Not a configuration file: " + filePath, exception);
            }
        }
    }
}
