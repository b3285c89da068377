/*
 * Forwards credential checks and root-credential updates to an ICredentialsFacade, checking
 * arguments on most calls before handing them on. The batch methods take a list of request DTOs
 * plus an IRemotePartialResult and convert that partial result with ToRemoteResultUI, so the
 * facade reports per-device responses through the converted object. The single-device methods take
 * a ConnectionInfoDto and return the facade's response task directly, with no partial-result
 * callback.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Contracts;
using CA.Core.Remoting;
using WindowsClientApi.Common;
using WindowsClientApi.DeviceHandling.DeviceCredentials;
using WindowsClientApi.DeviceHandling.DeviceDiscovery;

namespace Client.Configuration.Devices.AddEditDevices.Wizard.DeviceSearch
{
    public class CredentialsFacadeCaller : ICredentialsFacadeCaller
    {
        private readonly ICredentialsFacade credentialsFacade;

        public CredentialsFacadeCaller(ICredentialsFacade credentialsFacade)
        {
            this.credentialsFacade = credentialsFacade;
        }

        public Task VerifyCredentialsAsync(
            IList<DeviceCredentialsRequestDto> devices,
            IRemotePartialResult<DeviceCredentialsResponseDto> partialResult,
            CancellationToken ct = default)
        {
            // The batch path needs a non-null list holding at least one device, so an empty list
            // fails here rather than reaching the facade.
            Parameter.RequiresNotNull(devices, nameof(devices));
            Parameter.Requires(devices.Any(), nameof(devices));
            Parameter.RequiresNotNull(partialResult, nameof(partialResult));

            // The facade gets the converted results object, not the caller's partial result, so
            // per-device responses reach the caller through this wrapper.
            IRemoteResults<DeviceCredentialsResponseDto> remoteResults = partialResult.ToRemoteResultUI();
            return credentialsFacade.VerifyCredentialsAsync(devices, remoteResults, ct);
        }

        public Task<DeviceCredentialsResponseDto> VerifyCredentialsAsync(
            ConnectionInfoDto device,
            CancellationToken ct)
        {
            Parameter.RequiresNotNull(device, nameof(device));

            // The single-device check returns the facade's response task as is, without wrapping
            // it.
            return credentialsFacade.VerifyCredentialAsync(device, ct);
        }

        public Task<DeviceCredentialsResponseDto> VerifyCachedCredentialsAsync(
            ConnectionInfoDto device,
            CancellationToken ct)
        {
            Parameter.RequiresNotNull(device, nameof(device));

            return credentialsFacade.VerifyCachedCredentialsAsync(device, ct);
        }

        /// <summary>
        /// The discoveryId is passed through unchanged; SetCredentialsService calls this with
        /// string.Empty.
        /// </summary>
        public Task<DeviceCredentialsResponseDto> SetRootCredentialsAsync(ConnectionInfoDto device, string discoveryId, CancellationToken ct)
        {
            return credentialsFacade.SetRootCredentialAsync(device, discoveryId, ct);
        }

        public Task SetRootCredentialsAsync(
            IList<DeviceCredentialsRequestDto> devicesToUpdate,
            IRemotePartialResult<DeviceCredentialsResponseDto> partialResult,
            CancellationToken ct)
        {
            Parameter.RequiresNotNull(devicesToUpdate, nameof(devicesToUpdate));
            Parameter.Requires(devicesToUpdate.Any(), nameof(devicesToUpdate));
            Parameter.RequiresNotNull(partialResult, nameof(partialResult));

            // Same conversion as the batch verify call, so the caller's callback receives one
            // DeviceCredentialsResponseDto per updated device.
            IRemoteResults<DeviceCredentialsResponseDto> remoteResults = partialResult.ToRemoteResultUI();
            return credentialsFacade.SetRootCredentialsAsync(devicesToUpdate, remoteResults, ct);
        }
    }
}
