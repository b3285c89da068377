namespace Client.Management.DeviceConfiguration.Private.FileFormat;
using System.Xml.Linq;

/// <summary>
/// Converts between configuration XML and ConfigurationFile in both directions, so the two methods
/// must agree on the format.
/// </summary>
interface IConfigurationXmlParser
{
    /// <summary>
    /// Parses a XML file and returns a ConfigurationFile type with values.
    /// </summary>
    /// <param name="xmlContent">The XML as a XElement.</param>
    /// <returns>Configuration file type.</returns>
    ConfigurationFile ParseXml(XElement xmlContent);

    /// <summary>
    /// Parses ConfigurationFile.
    /// </summary>
    /// <param name="configurationFile">The XML as a XElement.</param>
    /// <returns>XDocument.</returns>
    XDocument CreateXmlConfiguration(ConfigurationFile configurationFile);
}
