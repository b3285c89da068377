/*
 * Translates certificate expiration-status and certificate-type enum values from the
 * device-handling API's DTO enums into the client's own enums. Each method is a switch that pairs
 * every listed DTO member with its same-named counterpart.
 */
namespace Client.Management.Certificate
{
    using System;
    using System.ComponentModel;
    using WindowsClientApi.DeviceHandling.Certificate;

    internal static class Converter
    {
        /// <summary>
        /// Declared as an extension method, so callers can write
        /// dto.ToCertificateExpirationStatus().
        /// </summary>
        internal static CertificateExpirationStatus ToCertificateExpirationStatus(this CertificateExpirationStatusDto dto)
        {
            switch (dto)
            {
                case CertificateExpirationStatusDto.Ok:
                    return CertificateExpirationStatus.Ok;
                case CertificateExpirationStatusDto.AboutToExpire:
                    return CertificateExpirationStatus.AboutToExpire;
                case CertificateExpirationStatusDto.Expired:
                    return CertificateExpirationStatus.Expired;

                default:
                    // Any value matching no case, for example (CertificateExpirationStatusDto)7,
                    // throws here, reporting parameter "dto" and the raw integer 7.
                    throw new InvalidEnumArgumentException("dto", (int)dto, typeof(CertificateExpirationStatusDto));
            }
        }

        /// <summary>
        /// Unlike the method above this is not an extension, so it is called as
        /// Converter.ToCertificateType(dto).
        /// </summary>
        internal static Inventory.CertificateType ToCertificateType(CertificateTypeDto dto)
        {
            switch (dto)
            {
                case CertificateTypeDto.Client:
                    return Inventory.CertificateType.Client;
                case CertificateTypeDto.Server:
                    return Inventory.CertificateType.Server;
                case CertificateTypeDto.Unknown:
                    return Inventory.CertificateType.Unknown;
                case CertificateTypeDto.CA:
                    return Inventory.CertificateType.CA;
                case CertificateTypeDto.UnknownCA:
                    return Inventory.CertificateType.UnknownCA;

                // Unlisted DTO values throw the same way as above.
                default:
                    throw new InvalidEnumArgumentException("dto", (int)dto, typeof(CertificateTypeDto));
            }
        }
    }
}
