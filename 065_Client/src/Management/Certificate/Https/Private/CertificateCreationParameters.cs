/*
 * Holds one device IdDto that is given at construction and is not reassigned afterwards.
 */
using WindowsClientApi.Common;

namespace Client.Management.Certificate.Https.Private
{
    internal class CertificateCreationParameters
    {
        public CertificateCreationParameters(IdDto deviceIds)
        {
            this.DeviceIdDto = deviceIds;
        }
        public IdDto DeviceIdDto { get; private set; }
    }
}
