namespace Client.Management.Certificates.Install;

using System.IO;
using System.Security.Cryptography.X509Certificates;
using Telvonex.Core.Extensions;

/// <summary>
/// Service for installing certificates on server
/// </summary>
public interface IPreInstallService
{
    /// <summary>
    /// Obtains information about a certificate from the content of a file.
    /// </summary>
    /// <param name="certificateRawData">Raw bytes containing the certificate.</param>
    /// <param name="password">Optional password.</param>
    /// <returns>Result depending on certificate type, status and localization text. Includes a byte[] with the contents of the file.</returns>
    PreInstallCertificateViewModel GetPreInstallInfoCA(byte[] certificateRawData, string password = "");

    /// <summary>
    /// Obtains information about a certificate from file.
    /// </summary>
    /// <param name="filePath">Path to file containing the certificate.</param>
    /// <param name="password">Optional password.</param>
    /// <returns>Result depending on certificate type, status and localization text. Includes a byte[] with the contents of the file.</returns>
    PreInstallCertificateViewModel GetPreInstallInfoCA(string filePath, string password = "");

    PreInstallCertificateViewModel GetPreInstallInfoCA(System.Collections.Generic.IReadOnlyList<DeviceManagement.List.DeviceList.DeviceViewModel> devices, CA.Core.Certificates.CertificateToBeInstalled file);

    System.Threading.Tasks.Task<System.Collections.Generic.IReadOnlyList<PreInstallCertificateViewModel>> GetPreInstallInfoCSAsync(System.Collections.Generic.IReadOnlyList<DeviceManagement.List.DeviceList.DeviceViewModel> devices, System.Collections.Generic.IEnumerable<CA.Core.Certificates.CertificateToBeInstalled> files, System.Threading.CancellationToken ct);
}
