/*
 * Contract for verifying and setting device credentials, either in batch or per device. Batch
 * overloads take a list of requests and an IRemotePartialResult for the responses, returning only
 * a Task. Single-device overloads take connection info and return one response. Cached
 * verification, and setting root credentials with a discovery id, are separate calls.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using WindowsClientApi.Common;
using WindowsClientApi.DeviceHandling.DeviceCredentials;
using WindowsClientApi.DeviceHandling.DeviceDiscovery;

namespace Client.Configuration.Devices.AddEditDevices.Wizard.DeviceSearch
{
    public interface ICredentialsFacadeCaller
    {
        Task VerifyCredentialsAsync(
            IList<DeviceCredentialsRequestDto> devices,
            IRemotePartialResult<DeviceCredentialsResponseDto> partialResult,
            CancellationToken ct = default);

        Task<DeviceCredentialsResponseDto> VerifyCredentialsAsync(
            ConnectionInfoDto device,
            CancellationToken ct);

        Task<DeviceCredentialsResponseDto> VerifyCachedCredentialsAsync(
            ConnectionInfoDto device,
            CancellationToken ct);

        Task<DeviceCredentialsResponseDto> SetRootCredentialsAsync(
            ConnectionInfoDto device,
            string discoveryId,
            CancellationToken ct);

        Task SetRootCredentialsAsync(
            IList<DeviceCredentialsRequestDto> devicesToUpdate,
            IRemotePartialResult<DeviceCredentialsResponseDto> partialResult,
            CancellationToken ct = default);
    }
}
