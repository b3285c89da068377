/*
 * Carries the device id for a certificate creation request, set once by the constructor.
 */
namespace Client.Configuration.Devices.Certificate.Private
{
    using global::WindowsClientApi.Common;

    internal class CertificateCreationParameters
    {
        public CertificateCreationParameters(IdDto deviceIds)
        {
            this.DeviceIdDto = deviceIds;
        }

        public IdDto DeviceIdDto { get; private set; }
    }
}
