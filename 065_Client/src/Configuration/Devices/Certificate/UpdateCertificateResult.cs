/*
 * Wraps a certificate update result from the service for one device. The constructor translates
 * the service enum into the client's UpdateCertificateResultStatus and keeps the device id beside
 * it.
 */
namespace Client.Configuration.Devices.Certificate
{
    using global::WindowsClientApi.Common;
    using global::WindowsClientApi.DeviceHandling.Certificate;

    using global::Telvonex.Core.Contracts;

    public class UpdateCertificateResult
    {
        public UpdateCertificateResult(
            IdDto deviceId,
            UpdateCertificateResultEnumDto updateCertificateResultEnumDto)
        {
            this.DeviceId = deviceId;

            // Ok, Failed and Canceled map one to one. Any other value, including one added to the
            // service enum later, throws the exception built by Asserter.FailException, so no
            // object exists with an unmapped status.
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
                default:
                    throw Asserter.FailException(nameof(updateCertificateResultEnumDto));
            }
        }

        public IdDto DeviceId { get; private set; }

        public UpdateCertificateResultStatus UpdateCertificateResultStatus { get; private set; }
    }
}
