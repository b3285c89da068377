/*
 * Maps the contract certificate type enum onto the client's CertificateType value by value for the
 * five known members; any other value, such as an unnamed number cast to the enum, throws via
 * Asserter.FailException instead of being passed through.
 */
using Telvonex.Core.Contracts;
using WindowsClientApi.DeviceHandling.Certificate;

namespace Client.Management.Certificate.Delete
{
    public static class Converter
    {
        public static CertificateType ToCertificateType(CertificateTypeDto dto)
        {
            switch (dto)
            {
                case CertificateTypeDto.Client:
                    return CertificateType.Client;
                case CertificateTypeDto.Server:
                    return CertificateType.Server;
                case CertificateTypeDto.Unknown:
                    return CertificateType.Unknown;
                case CertificateTypeDto.CA:
                    return CertificateType.CA;
                case CertificateTypeDto.UnknownCA:
                    return CertificateType.UnknownCA;
                default:
                    throw Asserter.FailException("Invalid certificate type: " + dto);
            }
        }
    }
}
