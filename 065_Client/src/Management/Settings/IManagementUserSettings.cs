/*
 * Declares per-user management settings. These hold default directories for firmware,
 * applications, parameter files, reports, certificates and device export or import, plus a flag
 * for whether the simple IP dialog is used.
 */
namespace Client.Management.Settings
{
    public interface IManagementUserSettings
    {
        string DefaultFirmwareFileDirectory { get; set; }

        string DefaultAcapApplicationDirectory { get; set; }

        string DefaultParameterFileDirectory { get; set; }

        string DefaultDeviceReportingDirectory { get; set; }

        string DefaultCertificateImportDirectory { get; set; }

        string DefaultIssuedCustomCertificateSaveDirectory { get; set; }

        string DefaultDeviceExportImportDirectory { get; set; }

        bool UseSimpleIPDialog { get; set; }
    }
}
