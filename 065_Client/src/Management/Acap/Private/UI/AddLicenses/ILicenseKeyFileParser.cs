namespace Client.Management.Acap.Private.UI.AddLicenses;

using System.Xml.Linq;

/// <summary>
/// Turns a license key file into structured info. The overload that takes parsed XML lets callers
/// that already loaded the document skip a second read, while the path is still passed for
/// reporting.
/// </summary>
interface ILicenseKeyFileParser
{
    /// <summary>
    /// Parses the license key file from specified file path.
    /// </summary>
    /// <param name="filePath">The file path.</param>
    /// <returns>License key information about the file content.</returns>
    LicenseKeyFileInfo Parse(string filePath);

    /// <summary>
    /// Parses the license key file from specified file path.
    /// </summary>
    /// <param name="filePath">The file path.</param>
    /// <param name="xmlContent">The content of file as an Xml object.</param>
    /// <returns>License key information about the file content.</returns>
    LicenseKeyFileInfo Parse(string filePath, XElement xmlContent);
}
