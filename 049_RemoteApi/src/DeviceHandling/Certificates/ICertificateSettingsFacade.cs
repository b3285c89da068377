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
    }
}
