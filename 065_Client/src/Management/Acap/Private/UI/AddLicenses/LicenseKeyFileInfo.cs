/*
 * Holds what the parser extracts from a license key file: the path, the uppercased device MAC
 * address and the application ID, set only in the constructor.
 */
namespace Client.Management.Acap.Private.UI.AddLicenses;

internal class LicenseKeyFileInfo
{
    public LicenseKeyFileInfo(string filePath, string deviceMacAddress, string applicationId)
    {
        FilePath = filePath;
        DeviceMacAddress = deviceMacAddress;
        ApplicationId = applicationId;
    }

    public string FilePath { get; private set; }

    public string DeviceMacAddress { get; private set; }

    public string ApplicationId { get; private set; }
}
