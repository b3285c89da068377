namespace WindowsClientApi.DeviceHandling.DeviceCredentials
{
    using System.Collections.Generic;
    using System.ServiceModel;
    using System.Threading.Tasks;
    using WindowsClientApi.Common;
    using WindowsClientApi.DeviceHandling.DeviceDiscovery;

    /// <summary>
    /// Interface for device verifying records
    /// </summary>
    [Acm]
    [ServiceContract]
    public interface ICredentialsVerifierFacade
    {
        /// <summary>        
        /// Test camera connection with certain credentials. If found send a uri
        /// with specified protocol back using the a remote results queue notification.
        /// </summary>
        /// <remarks>
        /// ConnectionInfoDto may have two different formats that will be checked against. The first format
        /// is IP or http address for IP devices, and, the second is serial number for VMD devices.
        /// </remarks>
        /// <param name="verifyDeviceRequestDtos">A list of request objects</param>
        /// <param name="partialResult">Partial results back.</param>
        /// <param name="ct">The cancellation token. </param>
        /// <returns>An asynchronous task.</returns>
        Task VerifyCredentialsAsync(IList<VerifyDeviceRequestDto> verifyDeviceRequestDtos, IRemoteResults<VerifiedDeviceDto> partialResult, System.Threading.CancellationToken ct);

        /// <summary>
        /// Attempts to verify the credentials for a single device.
        /// </summary>
        /// <param name="connectionInfoDto">The connection information.</param>
        /// <param name="ct">The cancellation token.</param>
        /// <returns>The verifying device that looks like what the server knows.</returns>
        Task<VerifiedDeviceDto> VerifyCredentialAsync(ConnectionInfoDto connectionInfoDto, System.Threading.CancellationToken ct);

        /// <summary>
        /// Verifies a device with the credentials the server has cached for it (the given ones are not used).
        /// </summary>
        Task<VerifiedDeviceDto> VerifyCachedCredentialsAsync(ConnectionInfoDto connectionInfoDto, System.Threading.CancellationToken ct);

        /// <summary>
        /// Verifies the credentials.
        /// </summary>
        /// <param name="deviceId">Device identifier.</param>
        /// <param name="ct">The cancellation token.</param>
        /// <returns>The verification result.</returns>
        Task<bool> AreCredentialsValidAsync(IdDto deviceId, System.Threading.CancellationToken ct);
    }
}
