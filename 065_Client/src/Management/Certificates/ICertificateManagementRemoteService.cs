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
}
