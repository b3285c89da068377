using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using WindowsClientApi.Common;
using WindowsClientApi.DeviceHandling.DeviceCredentials;
using WindowsClientApi.DeviceHandling.DeviceDiscovery;

namespace Client.Configuration.Devices.AddEditDevices.Wizard.DeviceSearch
{
    /// <summary>
    /// Checks the credentials of discovered devices on the server.
    /// </summary>
    public interface ICredentialsVerifierFacadeCaller
    {
        /// <summary>
        /// Each device's result is reported as it arrives.
        /// </summary>
        Task VerifyCredentialsAsync(IList<VerifyDeviceRequestDto> devices, IRemotePartialResult<VerifiedDeviceDto> partialResult, CancellationToken ct = default(CancellationToken));

        Task<VerifiedDeviceDto> VerifyCredentialsAsync(ConnectionInfoDto device, CancellationToken ct);

        /// <summary>
        /// Checks the device with the credentials the server has cached for it.
        /// </summary>
        Task<VerifiedDeviceDto> VerifyCachedCredentialsAsync(ConnectionInfoDto device, CancellationToken ct);
    }
}
