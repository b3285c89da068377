/*
 * Reads a license key XML file and extracts its device ID and application ID. The path overload
 * loads the file and hands the root element to the second overload, which checks the root name and
 * both required children; failures surface as LicenseKeyParseException.
 */
using System;
using System.Globalization;
using System.IO;
using System.Xml;
using System.Xml.Linq;

namespace Client.Management.Acap.Private.UI.AddLicenses;

internal class LicenseKeyFileParser : ILicenseKeyFileParser
{
    private const string LicenseKeyElement = "LicenseKey";
    private const string DeviceMacAddressElement = "DeviceID";
    private const string ApplicationIdElement = "ApplicationID";

    public LicenseKeyFileInfo Parse(string filePath)
    {
        try
        {
            // Load, access and XML errors are wrapped with one message, keeping the cause as inner
            // exception; other exception types pass through unchanged.
            return Parse(filePath, XElement.Load(filePath));
        }
        catch (IOException ex)
        {
            throw new LicenseKeyParseException("Could not open license key file", ex);
        }
        catch (UnauthorizedAccessException ex)
        {
            throw new LicenseKeyParseException("Could not open license key file", ex);
        }
        catch (XmlException ex)
        {
            throw new LicenseKeyParseException("Could not open license key file", ex);
        }
    }

    public LicenseKeyFileInfo Parse(string filePath, XElement xmlContent)
    {
        // The string constant converts to a namespace-less XName, so a root element in an XML
        // namespace fails this check.
        if (xmlContent.Name != LicenseKeyElement)
        {
            throw new LicenseKeyParseException(string.Format(CultureInfo.InvariantCulture, "Invalid root element {0}, expected: {1}", xmlContent.Name, LicenseKeyElement));
        }

        var deviceElement = xmlContent.Element(DeviceMacAddressElement);
        // A missing element and a blank or whitespace-only value are treated alike.
        if (deviceElement == null || string.IsNullOrWhiteSpace(deviceElement.Value))
        {
            throw new LicenseKeyParseException("The license file does not contain a device ID");
        }

        var applicationElement = xmlContent.Element(ApplicationIdElement);
        if (applicationElement == null || string.IsNullOrWhiteSpace(applicationElement.Value))
        {
            throw new LicenseKeyParseException("The license file does not contain app ID");
        }

        // Only the device ID is normalized, e.g. 00ab12 becomes 00AB12; the application ID is kept
        // as read.
        var deviceMacAddress = deviceElement.Value.ToUpperInvariant();
        return new LicenseKeyFileInfo(filePath, deviceMacAddress, applicationElement.Value);
    }
}
