/*
 * Carries the device ID DTO for certificate creation; it is set once in the constructor and cannot
 * be changed afterwards.
 */
namespace Client.Management.Certificates.Https.Private
{
    using WindowsClientApi.Common;

    /// <summary>
    /// Certificate creation parameters
    /// </summary>
    internal class CertificateCreationParameters
    {
        public CertificateCreationParameters(IdDto deviceIds)
        {
            this.DeviceIdDto = deviceIds;
        }

        public IdDto DeviceIdDto { get; private set; }
    }
}
