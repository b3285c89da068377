/*
 * Lets a caller upload an encoded certificate, a CA, or a certificate with its private key under
 * an identity, create a certificate for a validity window, and request a CSR. Each operation
 * targets one device through DeviceConnectInfo and can be cancelled.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using DeviceCommunication.DeviceInteraction;

namespace DeviceCommunication.Service.Certificate
{
    /// <summary>
    /// Interface used to handle certificate API interactions with a device.
    /// </summary>
    public interface ICertificateService
    {
        Task<UploadResponseInfo> UploadCertificateAsync(DeviceConnectInfo deviceConnectInfo, string encodedCertificate,
                                                        string identity, CancellationToken ct);

        Task<UploadResponseInfo> UploadCaAsync(DeviceConnectInfo deviceConnectInfo, string encodedCa,
                                               string identity, CancellationToken ct);

        /// <summary>
        /// The validity window is given as DateTimeOffset values, so each bound carries its own UTC
        /// offset.
        /// </summary>
        Task<CreateCertificateResponseInfo> CreateCertificateAsync(DeviceConnectInfo deviceConnectInfo,
                                                                   string subjectName, string identity,
                                                                   DateTimeOffset notBefore, DateTimeOffset notAfter,
                                                                   CancellationToken ct);

        /// <summary>
        /// Identity comes before subjectName here, the reverse of the order in
        /// CreateCertificateAsync.
        /// </summary>
        Task<CreateCsrResponseInfo> GetCsrAsync(DeviceConnectInfo deviceConnectInfo, string identity, string subjectName,
                                                CancellationToken ct);

        /// <summary>
        /// The private key is passed as a separate encoded string after identity, and the result
        /// type matches the other uploads.
        /// </summary>
        Task<UploadResponseInfo> UploadCertificateWithPrivateKeyAsync(DeviceConnectInfo deviceConnectInfo, string encodedCertificate, string identity,
                                                                      string encodedPrivateKey, CancellationToken ct);
    }
}
