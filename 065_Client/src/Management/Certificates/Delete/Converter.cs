namespace Client.Management.Certificates.Delete
{
    using Telvonex.Core.Contracts;

    using WindowsClientApi.DeviceHandling.Certificates;

    public static class Converter
    {
        /// <summary>
        /// Maps the remote certificate type to the matching local type one to one; any other value
        /// throws.
        /// </summary>
        public static CertificateType ToCertificateType(CertificateTypeDto dto)
        {
            switch (dto)
            {
                case CertificateTypeDto.Client:
                    return CertificateType.Client;

                case CertificateTypeDto.Server:
                    return CertificateType.Server;

                case CertificateTypeDto.ExternallyInstalledCS:
                    return CertificateType.ExternallyInstalledCS;

                case CertificateTypeDto.CA:
                    return CertificateType.CA;

                case CertificateTypeDto.ExternallyInstalledCA:
                    return CertificateType.ExternallyInstalledCA;

                default:
                    // Catches values added to the remote type that have no local match.
                    throw Asserter.FailException("Invalid certificate type: " + dto);
            }
        }
    }
}
