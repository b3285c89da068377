using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using WindowsClientApi.DeviceHandling.DeviceCredentials;
using WindowsClientApi.DeviceHandling.DeviceDiscovery;

namespace Client.Configuration.Devices.AddEditDevices.Wizard.DeviceSearch
{
    /// <summary>
    /// Verifies credentials on discovered devices and stores them on the device view models that accept them.
    /// </summary>
    public interface ICredentialsVerifier
    {
        Task<VerifiedDeviceDto> VerifyCredentialsAsync(ConnectionInfoDto connectionInfo, CancellationToken ct);

        Task<VerifiedDeviceDto> VerifyCachedCredentialsAsync(ConnectionInfoDto connectionInfo, CancellationToken ct);

        Task<ErrorStatusDto> VerifyAndUpdateCredentialsAsync(IDiscoveredDeviceViewModel deviceViewModel, string userName, string password, bool useDigest, CancellationToken ct);

        Task UpdateCredentialsAsync(IEnumerable<IDiscoveredDeviceViewModel> devices, string userName, string password, bool useDigest, CancellationToken ct);
    }
}
