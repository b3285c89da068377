/*
 * Translates certificate kinds and API modes between the WindowsClientApi device-handling DTO
 * enums and the core enums. Each switch maps a fixed set of values by matching name and throws
 * through Asserter.FailException on any other value, so a value that one method accepts may still
 * fail in another.
 */
using CA.Core.Certificates;
using Telvonex.Core.Contracts;
using Telvonex.Core.Text;

using CertTypeDto = WindowsClientApi.DeviceHandling.Certificates.CertificateTypeDto;
using Telvonex.Net;

namespace Client.Management.Certificates.Private
{
    internal static class Converter
    {
        /// <summary>
        /// Covers only usage kinds; CA, Client, Server and ClientServer fall through to the throw,
        /// and those values go through ToInstallCertificateType instead.
        /// </summary>
        internal static CertificateType ToCertificateType(CertTypeDto dto)
        {
            switch (dto)
            {
                case CertTypeDto.ClientVerification: return CertificateType.ClientVerification;
                case CertTypeDto.CodeSigning: return CertificateType.CodeSigning;
                case CertTypeDto.DocumentSigning: return CertificateType.DocumentSigning;
                case CertTypeDto.EncryptionAndDecryption: return CertificateType.EncryptionAndDecryption;
                case CertTypeDto.NonEncryptionAndDecryption: return CertificateType.NonEncryptionAndDecryption;
                case CertTypeDto.Other: return CertificateType.Other;
                case CertTypeDto.ServerVerification: return CertificateType.ServerVerification;
                case CertTypeDto.TimeStamping: return CertificateType.TimeStamping;
            }
            throw Asserter.FailException(Txt.I($"Unknown certificate type: {dto}"));
        }

        /// <summary>
        /// Accepts only the four install kinds, and ToInstallCertificateType reverses it, so
        /// CACertificate maps to CA and back again.
        /// </summary>
        internal static CertTypeDto ToCertificateTypeDto(CertificateType certificateType)
        {
            switch (certificateType)
            {
                case CertificateType.CACertificate: return CertTypeDto.CA;
                case CertificateType.Client: return CertTypeDto.Client;
                case CertificateType.Server: return CertTypeDto.Server;
                case CertificateType.ClientServer: return CertTypeDto.ClientServer;
            }
            throw Asserter.FailException(Txt.I($"Unknown certificate type: {certificateType}"));
        }

        internal static CertificateType ToInstallCertificateType(CertTypeDto dto)
        {
            switch (dto)
            {
                case CertTypeDto.CA: return CertificateType.CACertificate;
                case CertTypeDto.Client: return CertificateType.Client;
                case CertTypeDto.Server: return CertificateType.Server;
                case CertTypeDto.ClientServer: return CertificateType.ClientServer;
            }
            throw Asserter.FailException(Txt.I($"Unknown certificate type: {dto}"));
        }

        /// <summary>
        /// Converts by underlying number rather than by name: an ApiModeDto whose numeric value is
        /// 2 becomes the ApiMode with value 2, and a number with no matching ApiMode member yields
        /// an undefined value instead of throwing.
        /// </summary>
        internal static ApiMode ToApiMode(this WindowsClientApi.DeviceHandling.Devices.ApiModeDto apiModeDto)
        {
            return (ApiMode)System.Enum.ToObject(typeof(ApiMode), apiModeDto);
        }
    }
}
