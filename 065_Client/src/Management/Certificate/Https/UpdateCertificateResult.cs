/*
 * Pairs a device id with a client-side status translated from the DTO result enum. Ok, Failed and
 * Canceled map one to one onto the matching status. Any other value throws the exception built by
 * Asserter.FailException, so an instance never holds an unmapped status. Both properties are set
 * only in the constructor.
 */
using Telvonex.Core.Contracts;
using WindowsClientApi.Common;
using WindowsClientApi.DeviceHandling.Certificate.Https;

namespace Client.Management.Certificate.Https
{
    public class UpdateCertificateResult
    {
        public UpdateCertificateResult(IdDto deviceId, UpdateCertificateResultEnumDto updateCertificateResultEnumDto)
        {
            this.DeviceId = deviceId;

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
                // Covers values outside the three known members, such as a member added to the DTO
                // enum later or an undefined cast integer.
                default:
                    throw Asserter.FailException(nameof(updateCertificateResultEnumDto));
            }
        }

        public IdDto DeviceId { get; private set; }
        public UpdateCertificateResultStatus UpdateCertificateResultStatus { get; private set; }
    }
}
