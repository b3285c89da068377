namespace WindowsClientApi.DeviceHandling.Certificates
{
    using System.Collections.Generic;
    using System.ServiceModel;
    using System.Threading.Tasks;
    using WindowsClientApi.Common.ServerManagement;

    /// <summary>
    /// The certificate settings of a server: the certificate authorities in its store and the HTTPS, IEEE 802.1X
    /// and CA settings used when it gives devices certificates.
    /// </summary>
    [ServiceContract]
    public interface ICertificateSettingsFacade
    {
        [OperationContract]
        Task<IList<InstalledCertificateAuthorityDto>> GetInstalledCertificateAuthoritiesAsync(ServerIdDto serverId);

        [OperationContract]
        Task RemoveCertificateFromStoreAsync(ServerIdDto serverId, string thumbprint);

        [OperationContract]
        Task<HttpsSettingsDto> GetHttpsSettingsAsync(ServerIdDto serverId);

        [OperationContract]
        Task SetHttpsSettingsAsync(ServerIdDto serverId, HttpsSettingsDto settings);

        [OperationContract]
        Task<Dot1XSettingsDto> GetDot1XSettingsAsync(ServerIdDto serverId);

        [OperationContract]
        Task SetDot1XSettingsAsync(ServerIdDto serverId, Dot1XSettingsDto settings);

        [OperationContract]
        Task SetCASettingsAsync(ServerIdDto serverId, CASettingsSetDto settings);

        /// <summary>Adds an uploaded CA (PFX and passphrase) to the server's certificate store; null when refused.</summary>
        [OperationContract]
        Task<InstalledCertificateAuthorityDto> ImportCertificateToStoreAsync(ServerIdDto serverId, CASettingsSetDto settings);

        /// <summary>Has the server create a self-signed CA in its certificate store; null when it failed.</summary>
        [OperationContract]
        Task<InstalledCertificateAuthorityDto> GenerateCertificateToStoreAsync(ServerIdDto serverId, CreateSelfSignedCaDto request);

        /// <summary>The store certificate with the thumbprint, public and (when asked) with its private key.</summary>
        [OperationContract]
        Task<CACertificateExportDto> GetCertificateFromStoreAsync(ServerIdDto serverId, string thumbprint, bool withPrivateKey);

        /// <summary>Moves a CA kept by an older version into the certificate store; null when there is none.</summary>
        [OperationContract]
        Task<InstalledCertificateAuthorityDto> RecoverMigratedCertificateAuthorityAsync(ServerIdDto serverId);
    }
}
