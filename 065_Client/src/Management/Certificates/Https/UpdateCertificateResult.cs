/*
 * Pairs a device ID with the outcome of a certificate update. At construction, the API's DTO enum
 * is translated into the client's own status enum.
 */
namespace Client.Management.Certificates.Https
{
    using Telvonex.Core.Contracts;

    using WindowsClientApi.Common;
    using WindowsClientApi.DeviceHandling.Certificates.Https;

    public class UpdateCertificateResult
    {
        public UpdateCertificateResult(IdDto deviceId, UpdateCertificateResultEnumDto updateCertificateResultEnumDto)
        {
            DeviceId = deviceId;
            // Each known DTO value maps to the status of the same name; for example, Canceled
            // becomes UpdateCertificateResultStatus.Canceled.
            switch (updateCertificateResultEnumDto)
            {
                case UpdateCertificateResultEnumDto.Ok:
                    this.UpdateCertificateResultStatus = UpdateCertificateResultStatus.Ok;
                    break;
                case UpdateCertificateResultEnumDto.Failed:
                    this.UpdateCertificateResultStatus = UpdateCertificateResultStatus.Failed;
                    break;
                case UpdateCertificateResultEnumDto.Canceled:
                    this.UpdateCertificateResultStatus = UpdateCertificateResultStatus.Canceled;
                    break;
                // Any value outside these three cases throws, so no instance is created with an
                // unmapped status.
                default:
                    throw Asserter.FailException(nameof(updateCertificateResultEnumDto));
            }
        }

        public IdDto DeviceId { get; private set; }

        public UpdateCertificateResultStatus UpdateCertificateResultStatus { get; private set; }
    }
}
