/*
 * Writes device report data as CSV, using the current culture's list separator and resource texts
 * looked up in a culture passed to the constructor. Both public entry points, to a file path or to
 * a string, go through one stream-based Export that drops the Dot1X and HTTPS status types, writes
 * a header row, then writes one row per device. Rows are formatted first and then sorted as whole
 * lines with natural ordering, so the first column mostly decides row order. Status and DHCP
 * values become localized text, other values are written as strings, and cells holding the
 * separator or a double quote are quoted.
 */
using System.Globalization;
using System.IO;
using System.Resources;
using System.Text;
using Client.Properties;
using WindowsClientApi.Common;
using WindowsClientApi.DeviceHandling.Devices;
using WindowsClientApi.Services.DeviceReporting;

namespace Client.Management.DeviceReporting.Private;

internal class CsvFileExporter : ICsvFileExporter
{
    /// <summary>
    /// Taken from CurrentCulture, not from resourceCulture, so an English resource culture can
    /// still produce semicolon-separated output on a machine whose list separator is a semicolon.
    /// </summary>
    private readonly string csvSeparator;
    private readonly CultureInfo resourceCulture;
    private readonly ResourceManager resourceManager;

    public CsvFileExporter(CultureInfo resourceCulture)
    {
        csvSeparator = CultureInfo.CurrentCulture.TextInfo.ListSeparator;
        this.resourceCulture = resourceCulture;
        resourceManager = new ResourceManager("Client.Properties.Resources", typeof(Resources).Assembly);
    }

    public void Export(IList<InformationType> informationTypes, IEnumerable<DeviceReportDataDto> responses, string path)
    {
        // FileMode.Create replaces an existing file's contents.
        using var stream = new FileStream(path, FileMode.Create);
        Export(informationTypes, responses, stream);
    }

    public string ExportAsString(IList<InformationType> informationTypes, IEnumerable<DeviceReportDataDto> responses)
    {
        using var stream = new MemoryStream();
        Export(informationTypes, responses, stream);
        // Rewinds the stream because Export leaves it positioned at the end; StreamReader detects
        // the UTF-8 BOM written by Export and leaves it out of the returned string.
        stream.Position = 0;
        return new StreamReader(stream).ReadToEnd();
    }

    internal void Export(IList<InformationType> informationTypes, IEnumerable<DeviceReportDataDto> responses, Stream stream)
    {
        List<InformationType> filteredInformationTypes = informationTypes.Where(IsValidInformationType).ToList();
        // The writer is flushed but never disposed, so it does not close the caller's stream; the
        // UTF8Encoding(true) argument makes it write a byte order mark first.
        var streamWriter = new StreamWriter(stream, new UTF8Encoding(true));
        streamWriter.WriteLine(FormatColumnHeaders(filteredInformationTypes));

        // Sorting happens after each device is turned into its CSV line, so the comparison covers
        // the whole formatted text, starting with the first selected column.
        IOrderedEnumerable<Client.Common.UI.Controls.NaturalSorting.ComparableName> deviceReports = responses
            .Select(response => FormatDeviceDataToCsv(filteredInformationTypes, response))
            .Select(line => new Client.Common.UI.Controls.NaturalSorting.ComparableName(line))
            .OrderBy(line => line);

        // Rows are joined with Environment.NewLine, so the last row has no trailing line break;
        // with no responses the output is the header line alone.
        streamWriter.Write(string.Join(Environment.NewLine, deviceReports));
        streamWriter.Flush();
    }

    private string FormatColumnHeaders(IList<InformationType> informationTypes)
    {
        var headers = new List<string>();
        foreach (InformationType informationType in informationTypes)
        {
            // Any enum value outside these cases fails through the asserter instead of yielding an
            // empty header.
            string header = informationType switch
            {
                InformationType.Mac => GetResource("MacAddress"),
                InformationType.Status => GetResource("Status"),
                InformationType.Address => GetResource("Address"),
                InformationType.HostName => GetResource("DeviceReporting_HostName"),
                InformationType.Model => GetResource("Model"),
                InformationType.Manufacturer => GetResource("Manufacturer"),
                InformationType.Firmware => GetResource("DeviceReporting_Firmware"),
                InformationType.Dhcp => GetResource("DeviceReporting_DHCP"),
                InformationType.Tags => GetResource("DeviceReporting_Tags"),
                InformationType.UpnpName => GetResource("DeviceReporting_UpnpName"),
                InformationType.Server => GetResource("Server"),
                InformationType.Name => GetResource("Name"),
                InformationType.Dot1XStatus => GetResource("DeviceReporting_Dot1XStatus"),
                InformationType.HttpsStatus => GetResource("DeviceReporting_HttpsStatus"),
                _ => throw Telvonex.Core.Contracts.Asserter.FailException("Trying to export a type that doesn't exist.")
            };
            headers.Add(header);
        }

        return string.Join(csvSeparator, headers);
    }

    /// <summary>
    /// Returns whatever ResourceManager gives for the name in resourceCulture, with the usual
    /// fallback to neutral resources.
    /// </summary>
    private string GetResource(string resourceName)
    {
        return resourceManager.GetString(resourceName, resourceCulture);
    }

    private string FormatDeviceDataToCsv(IList<InformationType> informationTypes, DeviceReportDataDto deviceData)
    {
        var row = new List<string>();
        foreach (InformationType informationType in informationTypes)
        {
            string valueString = string.Empty;
            // Looks up every requested type in the device's data; a null value becomes an empty
            // cell without entering the switch.
            object value = deviceData.Data[informationType];

            if (value != null)
            {
                switch (informationType)
                {
                    case InformationType.Status:
                        var deviceStatus = (DeviceStatusDto) value;
                        valueString = GetStatusText(deviceStatus.NetworkStatus, deviceStatus.MaintenanceStatus);
                        break;
                    case InformationType.Dhcp:
                        valueString = GetDhcpText((bool) value);
                        break;
                    case InformationType.Mac:
                    case InformationType.Address:
                    case InformationType.HostName:
                    case InformationType.Model:
                    case InformationType.Manufacturer:
                    case InformationType.Firmware:
                    case InformationType.Tags:
                    case InformationType.UpnpName:
                    case InformationType.Server:
                    case InformationType.Name:
                    case InformationType.Dot1XStatus:
                    case InformationType.HttpsStatus:
                        // The null-coalescing keeps the cell empty if the value is not present as
                        // a string.
                        valueString = (string) value ?? string.Empty;
                        break;
                    default:
                        throw Telvonex.Core.Contracts.Asserter.FailException("Trying to export a type that doesn't exist.");
                }
            }

            // According to RFC4180, a double quote should be escaped with another double quote
            if (valueString.Contains(csvSeparator, StringComparison.Ordinal) || valueString.Contains('\"', StringComparison.Ordinal))
            {
                // For example, with a comma separator, a"b,c is written as "a""b,c", so the
                // separator and quotes stay inside one cell.
                valueString = $"\"{valueString.Replace("\"", "\"\"", StringComparison.Ordinal)}\"";
            }

            row.Add(valueString);
        }

        return string.Join(csvSeparator, row);
    }

    /// <summary>
    /// These two types are removed before headers and rows are built, so their switch branches are
    /// not reached through Export.
    /// </summary>
    private bool IsValidInformationType(InformationType type)
    {
        return !(
            type is InformationType.Dot1XStatus or
            InformationType.HttpsStatus);
    }

    private string GetDhcpText(bool useDhcp)
    {
        return useDhcp ? GetResource("Yes") : GetResource("No");
    }

    private string GetStatusText(NetworkStatus networkStatus, MaintenanceStatus maintenanceStatus)
    {
        // Maintenance takes precedence: a device in maintenance shows the maintenance text
        // whatever its network status is.
        if (maintenanceStatus == MaintenanceStatus.InMaintenance)
        {
            return GetResource("Device_StatusDescription_InMaintenance");
        }

        // Each network status maps to one resource text; an unlisted value fails through the
        // asserter.
        switch (networkStatus)
        {
            case NetworkStatus.Ok:
                return GetResource("OK");
            case NetworkStatus.CredentialsMismatch:
                return GetResource("Device_StatusDescription_CredentialsMismatch");
            case NetworkStatus.DigestError:
                return GetResource("Device_StatusDescription_DigestError");
            case NetworkStatus.HttpsNotConnectable:
                return GetResource("Device_StatusDescription_NotAccessible");
            case NetworkStatus.HttpFailed:
                return GetResource("Device_StatusDescription_HttpFailed");
            case NetworkStatus.HttpsFailed:
                return GetResource("Device_StatusDescription_HttpsFailed");
            case NetworkStatus.NotConnectableOverSetHostname:
                return GetResource("Device_StatusDescription_NotConnectableOverSetHostname");
            case NetworkStatus.NoHttpNoHttpsConnection:
                return GetResource("Device_StatusDescription_NoHttpNoHttpsConnection");
            case NetworkStatus.NoContactWithServer:
                return GetResource("Device_StatusDescription_NoContactWithServer");
            case NetworkStatus.ExpiredCertificate:
                return GetResource("Device_HttpsCertificateAuthorityExpired");
            case NetworkStatus.IncorrectName:
                return GetResource("Device_HttpsCertificateNameMismatch");
            case NetworkStatus.UnauthorizedClientSideCertificate:
                return GetResource("UntrustedDeviceCertificate_Message");
            case NetworkStatus.BruteForceProtectionTriggered:
                return GetResource("BruteForceProtectionTriggered_Status");
            case NetworkStatus.RequiresRootSetup:
                return GetResource("Device_ExtendedStatusDescription_RequiresRootSetup");
            case NetworkStatus.UnsupportedVideoCodec:
                return GetResource("Device_StatusDescription_UnsupportedVideoCodec");
            case NetworkStatus.UnsupportedAudioCodec:
                return GetResource("Device_StatusDescription_UnsupportedAudioCodec");
            default:
                throw Telvonex.Core.Contracts.Asserter.FailException("Unsupported network status: {0}", networkStatus);
        }
    }
}
