/*
 * Turns a pre-install check result, received as a DTO, into the view model shown for a certificate
 * that is waiting to be installed. ToCertificateViewModel copies the DTO's fields, takes the file
 * name from the path, attaches the password the caller supplies, and sends the result code through
 * the private enum mapping.
 */
using Telvonex.Core.Contracts;
using WindowsClientApi.DeviceHandling.Certificate;

namespace Client.Management.Certificate.Install
{
    public static class Converter
    {
        /// <summary>
        /// The password is not part of the DTO and is passed through as given. FileName is the last
        /// segment of CertFilePath, so a path ending in \certs\dev.pfx gives dev.pfx.
        /// </summary>
        public static PreInstallCertificateViewModel ToCertificateViewModel(CertificatePreInstallInfoDto dto, string password)
        {
            return new PreInstallCertificateViewModel
            {
                CertificateType = dto.CertificateType,
                FilePath = dto.CertFilePath,
                FileName = System.IO.Path.GetFileName(dto.CertFilePath),
                IssuedBy = dto.Issuer,
                IssuedTo = dto.Subject,
                ValidTo = dto.ValidTo,
                PreInstallResult = ToCertificatePreInstallResult(dto.PreInstallResult),
                Password = password,
                TargetDevices = dto.TargetDevices
            };
        }

        private static CertificatePreInstallResult ToCertificatePreInstallResult(CertificatePreInstallResultDto dto)
        {
            switch (dto)
            {
                case CertificatePreInstallResultDto.Ok:
                    return CertificatePreInstallResult.Ok;
                case CertificatePreInstallResultDto.InvalidFileFormat:
                    return CertificatePreInstallResult.InvalidFileFormat;
                case CertificatePreInstallResultDto.Unmatchable:
                    return CertificatePreInstallResult.Unmatchable;
                case CertificatePreInstallResultDto.MultiMatch:
                    return CertificatePreInstallResult.MultiMatch;
                case CertificatePreInstallResultDto.WrongPassord:
                    return CertificatePreInstallResult.WrongPassword;
                case CertificatePreInstallResultDto.Expired:
                    return CertificatePreInstallResult.Expired;
                // A DTO value with no case here throws instead of mapping to a default, so each
                // new DTO result value needs its own case.
                default:
                    throw Asserter.FailException("Unknown result: " + dto);
            }
        }
    }
}
