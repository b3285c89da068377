namespace WindowsClientApi.Services.Certificates
{
    using System.Collections.Generic;
    using System.ServiceModel;
    using System.Threading;
    using System.Threading.Tasks;
    using WindowsClientApi.Common.ServerManagement;
    using WindowsClientApi.DeviceHandling.Certificates;

    /// <summary>
    /// The certificate authority of a server: its settings, import or generation of its certificate, and
    /// device certificates issued by it.
    /// </summary>
    [ServiceContract]
    public interface ICertificateAuthorityFacade
    {
        [OperationContract]
        Task<IList<bool>> IsSetAsync(IEnumerable<ServerIdDto> serverIds);

        [OperationContract]
        Task<bool> GetIfPassphraseExistsAsync(ServerIdDto serverId);

        /// <summary>
        /// Stores the passphrase of the certificate authority on each server; one result per server.
        /// </summary>
        Task<IReadOnlyList<CertificateAuthorityPassphraseSetResultDto>> SetPassphraseAsync(IReadOnlyList<ServerIdDto> serverIds, CertificateAuthorityPassphraseSetDto passphrase);

        [OperationContract]
        Task<bool> IsCACertificateUsedByDot1XAsync(ServerIdDto serverId);

        [OperationContract]
        Task<CASettingsGetDto> GetSettingsAsync(ServerIdDto serverId);

        [OperationContract]
        Task<ValidDaysSetResultDto> SetValidDaysAsync(ValidDaysSetDto validDays, CancellationToken ct);

        [OperationContract]
        Task<byte[]> GetCertificateAsync(ServerIdDto serverId);

        [OperationContract]
        Task<CACertificateExportDto> GetCertificateExportAsync(ServerIdDto serverId, bool withPrivateKey, CancellationToken ct);

        [OperationContract]
        Task<ImportCertificateAuthorityResultDto> ImportCertificateAsync(ServerIdDto serverId, CASettingsSetDto settings, CancellationToken ct);

        [OperationContract]
        Task<GenerateCertificateResultDto> GenerateCertificateAsync(ServerIdDto serverId, GenerateCertificateAuthorityRequestDto request, CancellationToken ct);

        [OperationContract]
        Task<IssueCertificateResultDto> IssueDeviceCertificateAsync(IssueCertificateRequestDto request, CancellationToken ct);
    }
}
