/*
 * A thin adapter over ICredentialsVerifierFacade. It checks the arguments and converts the
 * caller's partial-result sink into the facade's remote-results type. It offers three calls: a
 * streaming batch verification, a single-device verification, and a verification using cached
 * credentials.
 */
using Client.Configuration.Devices.Certificate.Private;
using Telvonex.Core.Logging;
using CA.Core.Remoting;
using WindowsClientApi.Common;
using WindowsClientApi.DeviceHandling.DeviceCredentials;
using WindowsClientApi.DeviceHandling.DeviceDiscovery;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Contracts;

namespace Client.Configuration.Devices.AddEditDevices.Wizard.DeviceSearch
{
    public class CredentialsVerifierFacadeCaller : ICredentialsVerifierFacadeCaller
    {
        private readonly ICredentialsVerifierFacade credentialsVerifierFacade;

        public CredentialsVerifierFacadeCaller(ICredentialsVerifierFacade credentialsVerifierFacade)
        {
            this.credentialsVerifierFacade = credentialsVerifierFacade;
        }

        /// <summary>
        /// The batch form requires a non-empty list. Results are not returned from the task; they
        /// arrive through partialResult via the ToRemoteResultUI conversion as the facade produces
        /// them.
        /// </summary>
        public Task VerifyCredentialsAsync(IList<VerifyDeviceRequestDto> devices, IRemotePartialResult<VerifiedDeviceDto> partialResult, CancellationToken ct = default(CancellationToken))
        {
            Parameter.RequiresNotNull(devices);
            Parameter.Requires(devices.Any());
            Parameter.RequiresNotNull(partialResult);

            IRemoteResults<VerifiedDeviceDto> remoteResults = partialResult.ToRemoteResultUI();
           
            return credentialsVerifierFacade.VerifyCredentialsAsync(devices, remoteResults, ct);
        }

        /// <summary>
        /// Single-device overload. It returns the verified device directly instead of streaming it.
        /// </summary>
        public Task<VerifiedDeviceDto> VerifyCredentialsAsync(ConnectionInfoDto device, CancellationToken ct)
        {
            Parameter.RequiresNotNull(device);

            return credentialsVerifierFacade.VerifyCredentialAsync(device, ct);
        }

        /// <summary>
        /// Unlike the other two methods, this one does no argument check, so a null device is
        /// passed straight to the facade.
        /// </summary>
        public Task<VerifiedDeviceDto> VerifyCachedCredentialsAsync(ConnectionInfoDto device, CancellationToken ct)
        {
            return credentialsVerifierFacade.VerifyCachedCredentialsAsync(device, ct);
        }
    }
}
