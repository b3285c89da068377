namespace Client.Management.DeviceConfiguration.Private.FileFormat;

using System.Xml.Linq;

/// <summary>
/// Handles saving and loading of configuration files.
/// </summary>
interface IConfigurationFileManager
{
    /// <summary>
    /// Saves a xml file with the given name.
    /// </summary>
    /// <param name="document">XML data.</param>
    /// <param name="fileName">Name of the file to be saved.</param>
    void SaveConfiguration(XDocument document, string fileName);

    /// <summary>
    ///  Loads a xml file with the given name.
    /// </summary>
    /// <param name="filePath">Path to the file to be loaded.</param>
    /// <returns>XML data.</returns>
    XElement LoadConfiguration(string filePath);
}
