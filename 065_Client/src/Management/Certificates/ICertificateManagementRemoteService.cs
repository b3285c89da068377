namespace Client.Management.Certificates;

using System.Collections.Generic;
using System.Threading.Tasks;
using Telvonex.ClientCommunication.Servers;
using Telvonex.UI.Mvvm;
using WindowsClientApi.DeviceHandling.Certificates;
using Inventory;
using DeviceManagement.List.DeviceList;

/// <summary>
/// Interface for services requiring communication with(Windows services) on server.
/// </summary>
public interface ICertificateManagementRemoteService
{
    /// <summary>
    /// Gets the certificate exists on server.
    /// </summary>
    /// <param name="viewModelHost">The view model host.</param>
    /// <param name="serverId">The server identifier.</param>
    Task<bool> GetCertificateExistsOnServerAsync(IViewModelBase viewModelHost, ServerId serverId);

    /// <summary>
    /// Gets the pass phrase exists on server.
    /// </summary>
    /// <param name="viewModelHost">The view model host.</param>
    /// <param name="serverId">The server identifier.</param>
    Task<bool> GetPassphraseExistsOnServerAsync(IViewModelBase viewModelHost, ServerId serverId);

    /// <summary>
    /// Gets the CA certificate.
    /// </summary>
    /// <param name="viewModelHost">The view model host.</param>
    /// <param name="serverId">The server identifier.</param>
    Task<byte[]> GetCACertificateAsync(IViewModelBase viewModelHost, ServerId serverId);

    /// <summary>
    /// Gets the certificate export.
    /// </summary>
    /// <param name="viewModelHost">The view model host.</param>
    /// <param name="serverId">The server identifier.</param>
    /// <param name="withPrivateKey">if set to <c>true</c> with private key.</param>
    Task<CACertificateExportDto> GetCertificateExportAsync(IViewModelBase viewModelHost, ServerId serverId, bool withPrivateKey);

    /// <summary>
    /// Controls the enabling of 802.1x on the specified devices.
    /// </summary>
    /// <param name="viewModelHost">The view model host.</param>
    /// <param name="devices">the devices.</param>
    /// <param name="certificateAuthorityPassphrase">The certificate authority passphrase</param>
    /// <param name="enable">The enable.</param>
    Task<bool> StartEnableDot1XJobAsync(IViewModelBase viewModelHost, IEnumerable<DeviceViewModel> devices, string certificateAuthorityPassphrase, bool enable);

    /// <summary>
    /// Controls the enabling of HTTPS on the specified devices.
    /// </summary>
    /// <param name="viewModelHost">The view model host.</param>(
    /// <param name="devices">the devices.</param>
    /// <param name="enable">The enable.</param>
    Task<bool> StartEnableOrDisableHttpsJobAsync(IViewModelBase viewModelHost, IEnumerable<DeviceViewModel> devices, bool enable);

    /// <summary>
    /// Controls the enabling of HTTPS on the specified devices, with certificates signed by the
    /// server's CA when a passphrase is given.
    /// </summary>
    Task<bool> StartEnableHttpsJobAsync(IViewModelBase viewModelHost, IEnumerable<DeviceViewModel> devices, bool enable, string certificateAuthorityPassphrase);

    /// <summary>
    /// Enables HTTPS on the specified devices with certificates signed by the server's CA.
    /// </summary>
    Task<bool> StartEnableHttpsJobUsingCAAsync(IViewModelBase viewModelHost, IEnumerable<DeviceViewModel> devices, string certificateAuthorityPassphrase);

    /// <summary>
    /// Enables 802.1x on the specified devices with certificates signed by the server's CA.
    /// </summary>
    Task<bool> StartEnableDot1XJobUsingCACertAsync(IViewModelBase viewModelHost, IEnumerable<DeviceViewModel> devices, string certificateAuthorityPassphrase);

    /// <summary>
    /// Enables HTTPS and then 802.1x on the specified devices with certificates signed by the server's CA.
    /// </summary>
    Task<bool> StartEnableCombinedJobUsingCACertAsync(IViewModelBase viewModelHost, IEnumerable<DeviceViewModel> devices, string certificateAuthorityPassphrase);

    /// <summary>
    /// Disables 802.1x on the specified devices.
    /// </summary>
    Task<bool> StartDisableDot1XJobAsync(IViewModelBase dialogViewModelBase, IEnumerable<DeviceViewModel> devices);

    /// <summary>
    /// Disables HTTPS on the specified devices.
    /// </summary>
    Task<bool> StartDisableHttpsJobAsync(IViewModelBase viewModelHost, IEnumerable<DeviceViewModel> devices);

    /// <summary>
    /// Disables 802.1x and then HTTPS on the specified devices.
    /// </summary>
    Task<bool> StartDisableCombinedJobAsync(IViewModelBase viewModelHost, IEnumerable<DeviceViewModel> devices);

    /// <summary>
    /// Gets the server's 802.1x settings.
    /// </summary>
    Task<Dot1XSettingsDto> GetDot1XSettingsAsync(IViewModelBase viewModelHost, ServerId serverId, System.Threading.CancellationToken ct = default);

    /// <summary>
    /// Gets the server's CA settings.
    /// </summary>
    Task<CASettingsGetDto> GetCASettingsAsync(IViewModelBase viewModelHost, ServerId serverId, System.Threading.CancellationToken ct = default);

    /// <summary>
    /// Gets the server's certificate settings (days of warning before a certificate expires).
    /// </summary>
    Task<CertificateSettingsDto> GetCertificateSettingsAsync(IViewModelBase viewModelHost, ServerId serverId);

    /// <summary>
    /// Stores the server's certificate settings; true when the server took them.
    /// </summary>
    Task<bool> SetCertificateSettingsAsync(IViewModelBase viewModelHost, ServerId serverId, CertificateSettingsDto settings);

    /// <summary>
    /// Gets the server's security settings (CA certificate mode and certificate).
    /// </summary>
    Task<SecuritySettingsDto> GetSecuritySettingsAsync(IViewModelBase viewModelHost, ServerId serverId);

    /// <summary>
    /// Stores the server's security settings; true when the server took them.
    /// </summary>
    Task<bool> SetSecuritySettingsAsync(IViewModelBase viewModelHost, ServerId serverId, SecuritySettingsDto settings);

    /// <summary>
    /// Starts the job that gives the server's devices new 802.1X settings; false when every device has them already.
    /// </summary>
    Task<bool> StartSetDot1XSettingsJobAsync(IViewModelBase viewModelHost, ServerId serverId, Dot1XSettingsDto settings);

    /// <summary>
    /// Try gets the certificates.
    /// </summary>
    /// <param name="viewModelHost">The view model host.</param>(
    /// <param name="devices">the devices.</param>
    /// <returns>List of certificates and removes them from specified <paramref name="devices"/>.</returns>
    Task<IList<CertificateDeviceViewModel>> TryGetCertificatesAsync(IViewModelBase viewModelHost, IReadOnlyList<DeviceViewModel> devices);

    /// <summary>
    /// Gets the active HTTPS certificates.
    /// </summary>
    /// <param name="devices">The devices.</param>
    Task<IList<CertificateManagementResultDto>> GetActiveHttpsCertificatesAsync(IReadOnlyList<DeviceViewModel> devices);

    /// <summary>
    /// Starts job to delete certificates.
    /// </summary>
    /// <param name="deviceCertificates">The device certificates.</param>
    Task<bool> StartDeleteCertificatesJobAsync(IViewModelBase viewModelHost, IList<CertificateDeviceViewModel> deviceCertificates);

    /// <summary>
    /// Starts job to delete the checked certificates from the given devices.
    /// </summary>
    Task<bool> StartDeleteCertificatesJobAsync(IViewModelBase viewModelHost, IList<DeviceViewModel> devices, IList<Delete.CertificateViewModel> certificates);

    /// <summary>
    /// Gets the certificates on the devices, one entry per certificate (same thumbprint) with the copies on each device.
    /// </summary>
    Task<IReadOnlyList<Delete.CertificateViewModel>> TryGetCertificatesToDeleteAsync(IViewModelBase viewModelHost, IReadOnlyList<DeviceViewModel> devices);

    /// <summary>
    /// Gets every certificate of each device, one row per certificate; null when the request failed.
    /// </summary>
    Task<IReadOnlyList<DeviceCertificateViewModel>> TryGetAllCertificatesAsync(IViewModelBase viewModelHost, IReadOnlyList<DeviceViewModel> devices);

    /// <summary>
    /// Starts the job that installs the CA certificates on their target devices.
    /// </summary>
    Task<bool> StartInstallCACertificatesJobAsync(IViewModelBase viewModelHost, IEnumerable<Install.PreInstallCertificateViewModel> certificates);

    /// <summary>
    /// Starts the job that installs the client/server certificates on their target devices.
    /// </summary>
    Task<bool> StartInstallCSCertificatesJobAsync(IViewModelBase viewModelHost, IEnumerable<Install.PreInstallCertificateViewModel> certificates);

    /// <summary>
    /// Installs the uploaded certificates, then enables HTTPS and 802.1X on their target devices.
    /// </summary>
    Task<bool> StartEnableCombinedJobAsync(IViewModelBase viewModelHost, IList<Install.PreInstallCertificateViewModel> certificates);

    /// <summary>
    /// Installs the uploaded combined certificates, then enables HTTPS and 802.1X on their target devices.
    /// </summary>
    Task<bool> StartEnableCombinedJobUsingCombinedCertAsync(IViewModelBase viewModelHost, IList<Install.PreInstallCertificateViewModel> certificates);

    /// <summary>
    /// Installs the uploaded client certificates, then enables 802.1X on their target devices.
    /// </summary>
    Task<bool> StartEnableDot1XJobUsingClientCertAsync(IViewModelBase viewModelHost, IList<Install.PreInstallCertificateViewModel> certificates);

    /// <summary>
    /// Installs the uploaded server certificates, then enables HTTPS on their target devices.
    /// </summary>
    Task<bool> StartEnableHttpsJobUsingServerCertAsync(IViewModelBase viewModelHost, IList<Install.PreInstallCertificateViewModel> certificates);
}
