namespace WindowsClientApi.DeviceHandling.Certificate
{
    using System.Runtime.Serialization;
    using System.ServiceModel;
    using WindowsClientApi.Common;

    /// <summary>
    /// Interface responsible for certificate management 
    /// </summary>
    [Acm]
    [ServiceContract]
    public interface ICertificateFacade
    {
        /// <summary>
        /// Sends a request to the device to trust the certificate that was received by the server.
        /// Used to fix 'Unknown certificate' issues.
        /// </summary>
        /// <param name="deviceIdDto">The device id to trust.</param>
        /// <param name="ct">The cancellation token</param>
        /// <returns>Success/failed/canceled</returns>
        System.Threading.Tasks.Task<UpdateCertificateResultDto> TrustCertificateAsync(IdDto deviceIdDto, System.Threading.CancellationToken ct);

        /// <summary>
        /// Starts a job to add a certificate to the device. 
        /// The result can be obtained by calling <see cref="StartCertificateRepairJobWithCredentialsAsync"/> and check <see cref="PerDeviceJobResultDto.JobOperationResult"/>.
        /// </summary>
        /// <param name="deviceId">The device id.</param>
        /// <param name="ct">The cancellation token.</param>
        /// <returns>Ok if the request succeeded, otherwise, an exception.</returns>
        System.Threading.Tasks.Task StartCertificateRepairJobAsync(IdDto deviceId, System.Threading.CancellationToken ct);

        /// <summary>
        /// Starts a job to add a certificate to the device using the provided credentials. Useful when a user has changed the credentials manually.
        /// The result can be obtained by calling <see cref="StartCertificateRepairJobWithCredentialsAsync"/> and check <see cref="PerDeviceJobResultDto.JobOperationResult"/>.
        /// </summary>
        /// <remarks>
        /// If the device is not https capable, it will enable https settings.
        /// <para>
        /// How to set the sync frequency is not implemented.
        /// </para>
        /// </remarks>
        /// <param name="deviceId">The device id.</param>
        /// <param name="userName">The username.</param>
        /// <param name="password">The password.</param>
        /// <param name="ct">The cancellation token.</param>
        /// <returns>Ok if the request succeeded, otherwise, an exception.</returns>
        System.Threading.Tasks.Task StartCertificateRepairJobWithCredentialsAsync(IdDto deviceId, string userName, string password, System.Threading.CancellationToken ct);

        /// <summary>
        /// Gets the unknown certificate. In case the device has been recently added and that the certificate is unknown, calling this will
        /// retrieve the received certificate and that can be render on a client side with certificate rendering library until the user confirmed
        /// to trust it. Afterward, a call to <see cref="TrustCertificateAsync(IdDto, System.Threading.CancellationToken)"/> should do the trick.
        /// </summary>
        /// <param name="deviceIdDto">The device identifier.</param>
        /// <param name="ct">The cancellation token.</param>
        /// <returns>The unknown certificate, or null if there is none.</returns>
        /// <exception cref="System.Exception">if certificate not found.</exception>
        System.Threading.Tasks.Task<CertificateDto> GetUnknownCertificateAsync(IdDto deviceIdDto, System.Threading.CancellationToken ct);

        /// <summary>
        /// Gets the trusted certificate for a device. This is useful in case the manager wants to see / validate a certificate.
        /// </summary>
        /// <param name="deviceIdDto">The device identifier.</param>
        /// <param name="ct">The cancellation token.</param>
        /// <returns>The trusted certificate, or null if there is none.</returns>
        /// <exception cref="System.Exception">if certificate not found.</exception>
        System.Threading.Tasks.Task<CertificateDto> GetCertificateAsync(IdDto deviceIdDto, System.Threading.CancellationToken ct);
    }

    /// <summary>
    /// The type of update operation result.
    /// </summary>
    [DataContract]
    public enum UpdateCertificateResultEnumDto
    {
        /// <summary>
        /// There was no problem with updating the certificates.
        /// </summary>
        [EnumMember]
        Ok = 0,

        /// <summary>
        /// There were problems updating the certificates.
        /// </summary>
        [EnumMember]
        Failed = 1,

        /// <summary>
        /// The certificate operation was canceled by the user.
        /// </summary>
        [EnumMember]
        Canceled = 2,
    }
}
